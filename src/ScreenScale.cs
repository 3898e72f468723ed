/*
 * Lowers the fullscreen resolution at start so its height is at most maxHeight, keeping the aspect
 * ratio. 2048x1536 with maxHeight 1024 becomes 1365x1024.
 */
using UnityEngine;

public class ScreenScale : MonoBehaviour
{
	public int maxHeight = 1024;
	void Start()
	{
		float scale = (float)maxHeight / Screen.height;
		if(scale > 1.0f)
		{
			scale = 1.0f;
		}
		int nWidth = (int)(Screen.width * scale);
		int nHeight = (int)(Screen.height * scale);
		if(Screen.height != nHeight)
		{
			Screen.SetResolution(nWidth, nHeight, true, 15);
		}
	}
}

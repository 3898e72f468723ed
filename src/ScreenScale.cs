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
		int nWidth = (int)((float)Screen.width * scale);
		int nHeight = (int)((float)Screen.height * scale);
		if(Screen.height != nHeight)
		{
			Screen.SetResolution(nWidth, nHeight, true, 15);
		}
	}
}

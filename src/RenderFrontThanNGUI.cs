/*
 * On Start puts this renderer's material and each direct child's into render queue rQueue, default
 * 4000; each direct child must have a Renderer.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour
{
    [SerializeField]
    private int rQueue = 4000;
    
	private void Start()
	{
		GetComponent<Renderer>().material.renderQueue = rQueue;
		
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild (i).gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
		}
	}
	
}

/*
 * On Start sets the render queue of this renderer's material and of each direct child's to rQueue;
 * every direct child needs a Renderer.
 */
using UnityEngine;

public class EffectForward : MonoBehaviour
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

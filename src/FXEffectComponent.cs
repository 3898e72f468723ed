/*
 * Enabling turns on an NcAttachPrefab in this object's hierarchy; each frame, once _InstanceObject
 * is found by name, its direct children are put on layer 11.
 */
using UnityEngine;

public class FXEffectComponent : MonoBehaviour {

	void OnEnable () 
	{
	
		gameObject.transform.GetComponentInChildren<NcAttachPrefab>().enabled = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(obj == null)
		{
			obj = GameObject.Find("_InstanceObject");
		}
		else
		{
			Transform tr = obj.transform;

			foreach ( Transform child in tr)
			{
				child.gameObject.layer = 11;
			}
		}
	}

	GameObject obj;
}

/*
 * Keeps its game object inactive by switching it off in Awake and again on every enable.
 */
using UnityEngine;


public class NcDontActive : NcEffectBehaviour {
	void Awake()
	{
		gameObject.active = false;
	}

	void OnEnable ()
	{
		gameObject.active = false;
	}
}

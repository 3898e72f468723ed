/*
 * Keeps a single instance of this object alive across scene loads. A later copy destroys its own
 * GameObject in Awake, and the first one is marked to persist.
 */
using UnityEngine;

//========================================================================
//========================================================================
public class Cover : Singleton<Cover> {

	//====================================================================
	// start	
	//====================================================================
	// Use this for initialization
	void Awake () 
	{
		if (this != Instance) 
		{
			// 2個目が来たらこいつは排除
			Destroy(gameObject);
			return;
		}

		// シーン遷移したら消えちゃうので設定
		DontDestroyOnLoad (gameObject);
		
		// The base Awake runs only for the surviving instance.
		base.Awake();
			
	}

	
	//====================================================================
	// update
	//====================================================================
	void Update () 
	{
	}
} //====================================================================

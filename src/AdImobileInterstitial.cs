/*
 * Registers one full-screen ad spot with the ad plugin at start, marks it loaded when the plugin
 * reports that spot ready, and shows it on request only after that. Start has to run first,
 * because isloaded is set only by the readiness callback.
 */
using UnityEngine;
using System;

public class AdImobileInterstitial : Singleton<AdImobileInterstitial> {

	public static readonly string IMOBILE_INTERSTITIAL_PID = "YOUR_IMOBILE_PUBLISHER_ID";
	public static readonly string IMOBILE_INTERSTITIAL_MID = "YOUR_IMOBILE_MEDIA_ID";
	public static readonly string IMOBILE_INTERSTITIAL_SID = "YOUR_IMOBILE_INTERSTITIAL_SPOT_ID";
	/// <summary>
	/// Static, so the loaded state outlives scene loads; in this class it is set only by
	/// imobileSdkAdsSpotDidReady and is never set back to false.
	/// </summary>
	static bool isloaded = false;
	
	void Awake()
	{
		if (this != Singleton<AdImobileInterstitial>.Instance)
        {

            // If already created by other object, destroy the object
            Destroy(gameObject);
            return;
        }
        
        // Make self objects destoroy is blocked.
        DontDestroyOnLoad(gameObject);
        base.Awake();
	}
	
	
	// Use this for initialization
	void Start () {

		Debug.Log("start IMOBILE_INTERSTITIAL_PID : " + IMOBILE_INTERSTITIAL_PID);
		if (IMOBILE_INTERSTITIAL_PID != string.Empty) {
			
			// The observer is added before registering, so the readiness callback below already
			// has a named receiver.
			IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
			
		
			IMobileSdkAdsUnityPlugin.registerFullScreen(
				IMOBILE_INTERSTITIAL_PID, 
				IMOBILE_INTERSTITIAL_MID,
				IMOBILE_INTERSTITIAL_SID
	        );
			
			IMobileSdkAdsUnityPlugin.start(
				IMOBILE_INTERSTITIAL_SID
			);
		}
		
	}

	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

	void imobileSdkAdsSpotDidReady(String value)
    {
		// Ready reports for any other spot ID are ignored.
		if(value == IMOBILE_INTERSTITIAL_SID)
		{
			Debug.Log("complete imobile interstitial");
			isloaded = true;
		}
    }

	
	public void ShowInterStitial()
	{
		if (IMOBILE_INTERSTITIAL_PID != string.Empty) {
			// While the spot is not ready, the request is only logged and dropped, not queued for
			// later.
			if(isloaded)
			{
				Debug.Log("show imobile interstitial");
				IMobileSdkAdsUnityPlugin.show(IMOBILE_INTERSTITIAL_SID);
			}
			else
			{
				Debug.Log("nowloaded show imobile interstitial");
			}
		}
	}
}

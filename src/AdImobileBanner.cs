using UnityEngine;

public class AdImobileBanner : Singleton<AdImobileBanner> {
	
	public static readonly string IMOBILE_BANNER_PID = "YOUR_IMOBILE_PUBLISHER_ID";
	public static readonly string IMOBILE_BANNER_MID = "YOUR_IMOBILE_MEDIA_ID";
	public static readonly string IMOBILE_BANNER_SID = "YOUR_IMOBILE_BANNER_SPOT_ID";
	
	
	/// <summary>
	/// Only the first instance survives. Duplicates are destroyed before DontDestroyOnLoad, so
	/// scene loads never leave two banners.
	/// </summary>
	void Awake()
	{
		if (this != Singleton<AdImobileBanner>.Instance)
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
		
		// The spot is registered, started and then shown at top centre, in that order. Nothing
		// runs when the publisher id is empty.
		if (IMOBILE_BANNER_PID != string.Empty) {
			
			IMobileSdkAdsUnityPlugin.registerInline(
				IMOBILE_BANNER_PID, 
				IMOBILE_BANNER_MID,
				IMOBILE_BANNER_SID
			);
			
			IMobileSdkAdsUnityPlugin.start(
				IMOBILE_BANNER_SID
			);
			IMobileSdkAdsUnityPlugin.show(
				IMOBILE_BANNER_SID,
				IMobileSdkAdsUnityPlugin.AdType.Banner,
				IMobileSdkAdsUnityPlugin.AdAlignPosition.Center, IMobileSdkAdsUnityPlugin.AdValignPosition.Top);
			
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

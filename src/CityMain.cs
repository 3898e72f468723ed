using UnityEngine;

/// <summary>
/// City screen: sets up the shared header and footer, and shows the fire event once its timer has
/// run out.
/// </summary>
public class CityMain : MonoBehaviour
{
	#region Member

	/// <summary>火事イベント、イベント情報保存オブジェクト </summary>
	public	GameObject				fireEventObject;	

	/// <summary>火事イベント発生間隔（秒） </summary>
	public readonly int				FIRE_TIME = 1800;

	/// <summary>イベントオブジェクトの親 </summary>
	public	Transform				eventObjectParent;	

	/// <summary>ヘッダーコントローラー </summary>
	private	GameObject				header_obj;				

	#endregion //	Member

	#region Unity_Function

	/// <summary> 起動時処理 </summary>
	/// <returns> void </returns>
	void Awake()
	{
		//-------
		//reference
		//-------

		header_obj = GameObject.Find( "Header_Footre_UIRoot" );
		
		// Header_Footre_UIRoot must already exist when this scene wakes; Find returns null
		// otherwise and these calls throw.
		header_obj.GetComponent<Header_Footre>().DeleteBelt();
		header_obj.GetComponent<Header_Footre>().SetHeaderBackGround(1);
		header_obj.GetComponent<Header_Footre>().SetFooterActive(true);

	}


	/// <summary> 起動時処理 </summary>
	/// <returns> void </returns>
	void Start()
	{
		CheckFireEvent();
	} 

    /// <summary>
    /// 火事イベントが起こるかどうかチェック
    /// </summary>
	private	void	CheckFireEvent()
	{
		//-------
		//reference
		//-------
		TimeMan				timeMan = Singleton<TimeMan>.Instance;

	    //---------------
        //火事イベントタイマー
        //ボス戦終了時に、過去時間調整で失敗させないように、先読みにしてます
        //---------------
		timeMan.CreateTimer(
				TimeMan.TIMER_KEY.FIREEVENT_TIMER,
                FIRE_TIME, 1, "0", false);

		// Any finished count above zero shows the event once; extra elapsed periods are not
		// carried over.
		int	count = timeMan.GetTimerFinishCount(
			TimeMan.TIMER_KEY.FIREEVENT_TIMER, "0", false);

		if (count > 0)
		{
			fireEventObject.SetActive( true );

			
			//タイマー初期化
			timeMan.DeleteKey(TimeMan.TIMER_KEY.FIREEVENT_TIMER, "0");


			timeMan.CreateTimer(
				TimeMan.TIMER_KEY.FIREEVENT_TIMER,
                FIRE_TIME, 1, "0", false);
		}
	}

	/// <summary> 毎フレーム毎の処理 </summary>
	/// <returns> void </returns>
	void Update()
	{
		bool		buttonFlag = false;
		if( fireEventObject != null )
		{
			// Header buttons stay locked while the fire event is shown and come back once it is
			// hidden or destroyed.
			buttonFlag = !fireEventObject.activeSelf;
		}
		else
		{
			buttonFlag = true;
		}

		header_obj.GetComponent<Header_Footre>().SetButtonFlag( buttonFlag );
	}

	/// <summary> シーン遷移時に呼び出されるメソッド </summary>
	/// <returns> void </returns>
	void OnDestroy()
	{
		//-------
		//reference
		//-------
		GameObject	hfUiObj = GameObject.Find("Header_Footre_UIRoot");
	}

	#endregion //	Unity_Function

	#region Button_Event

	/// <summary> [Button_Event]戻るボタンを押したとき </summary>
	/// <returns> void </returns>
	public void OnButtonCityBack()
	{
		//フェード中なら操作不能
		if(Singleton<FadeMan>.Instance.isFading){
			return;
		}

		// Scene 0 is the same target as the friend list's back button.
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
	}

	#endregion  //	Button_Event
}

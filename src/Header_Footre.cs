/*
 * Drives the shared header and footer UI each frame. Update reads the player data and turns
 * gathered EXP into parameter levels. When the last entry rises, it plays a level-up flash, which
 * may switch the player character and run a chained tween sequence through PlayAnim. LateUpdate
 * then pushes the same playerData into the gauges, labels and digit displays, so it depends on
 * Update having fetched it first. An event check toggles the header buttons and the city object,
 * sharing its result through the static isEventing. StopParam and PlayParam pause both loops, the
 * button handlers switch scenes, open dialogs and open share links, and playerData is saved on
 * destroy, on pause and on quit.
 */
using UnityEngine;


public class Header_Footre : MonoBehaviour
{
    /// <summary>
    /// Flash names passed to CommonN.PlayFlash: the plain level-up one, and the one played when the
    /// character also changes.
    /// </summary>
    public static string FLASH_LEVEL_UP = "levelup";
    public static string FLASH_LEVEL_UP_CHANGE = "levelupchange";

    public bool levelupHoryuFlag;
	/// <summary>
	/// The last isEventing value UpdateEventSetting saw; a change restarts the guest generator
	/// timer and toggles cityMain once.
	/// </summary>
	public bool oldIsEventing;

	CharacterMaster characterMaster;

  public UILabel NameLabel;
	public UILabel LevelLabel;
	public UILabel CoinLabel;
	public UILabel DeathCountLabel;

	PlayerData playerData;

	public Sprite[] HeaderBackGroundSprites;
  	public UI2DSprite HeaderBackGround;
	
	public GameObject HeaderBackGroundObject;
	public GameObject FooterBackGroundObject;
  	public PlayerController playerControler;
	
	public GameObject levelBeltScroll;
	public GameObject destroyHistory;
	public GameObject cityMain;
	public GameObject helpPop;
	public GameObject resetObject;
	
	public Transform HeaderEffect;
	bool paramUpTriger;
	/// <summary>
	/// Set when the last level entry rises in Update and cleared within the same frame when the
	/// flash is handled.
	/// </summary>
	bool levelUpTriger;
	/// <summary>
	/// Cached once found by path; until then UpdateEventSetting searches again every frame and
	/// skips the event check.
	/// </summary>
	Transform eventParent;
	/// <summary>
	/// The GameMainUIRoot transform, found in Start or lazily in AddTeckerText and used to collect
	/// MemberController children.
	/// </summary>
	Transform trans;
	/// <summary>
	/// One gauge per level entry; LateUpdate indexes lvs and exps by this array's length, so the
	/// player's arrays need at least that many entries.
	/// </summary>
	public HeaderParam[] param = new HeaderParam[6];
	public static readonly Vector3[] HEAD_PARAM_VEC = new Vector3[]{

			new Vector3(-186, 460, 1),
			new Vector3(0, 460, 1),
			new Vector3(186, 460, 1),
			new Vector3(-186, 400, 1),
			new Vector3(0, 400, 1),
			
			new Vector3(0, 530, 1),
			new Vector3(220, 530, 1),
	};

	/// <summary>
	/// When true, Update does only the button refresh and LateUpdate draws nothing; StopParam and
	/// PlayParam toggle it.
	/// </summary>
	bool stopParamater = false;

	/// <summary>
	/// Static, so every instance and other classes share it; true while any child under the events
	/// parent is unfinished or has no IEventObject.
	/// </summary>
	public static bool isEventing = false;
	
	public DigitsAction MilDigits;
	public DigitsAction MilMaxDigits;

	public SearchMain searchMain;

	public GameObject endSettingMark;
	
	
	private bool changeCharacterFlag = true;

	Color defaultColor = new Color(1, 1, 1);
	Color eventColor = new Color(1, 0.4f,0.4f);

	/// <summary>
	/// charaX1/Y1 and charaX2/Y2 feed step 2 of PlayAnim, charaX3/Y3 feed step 4, and charaTime1 to
	/// charaTime4 are the durations of steps 1 to 4.
	/// </summary>
	public int charaX1;
	public int charaY1;
	
	public int charaX2;
	public int charaY2;
	
	public int charaX3;
	public int charaY3;
	public float charaTime1 = 1.0f;
	public float charaTime2 = 1.0f;
	public float charaTime3 = 1.0f;
	public float charaTime4 = 1.0f;

	/// <summary>
	/// The last state UpdateButton applied; it starts false, so the first Update enables the header
	/// buttons once.
	/// </summary>
	bool old;
	// Use this for initialization
	void Awake()
	{
	}

	/// <summary>
	/// Caches the UI root transform and the character master; characterMaster must be set before
	/// Update handles a level-up or LateUpdate reads a type.
	/// </summary>
	void Start()
	{
		GameObject menuUI = GameObject.Find("GameMainUIRoot");
		if (menuUI != null) {
			trans = menuUI.transform;
		}
		
		characterMaster = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
	}

	void Update()
	{
		
		// Runs even while parameters are stopped.
		UpdateButton();
		
		if(stopParamater){
			return;
		}

		UpdateEventSetting();

		// Fetched fresh each frame into the field, so LateUpdate and Save work on the same object
		// Update changed.
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		if(playerData == null) return;
		
		// The two arrays are parallel: entry i holds a level and the EXP gathered toward the next
		// one.
		int[] lvs = playerData.GetLevelsToArray();
		double[] exps = playerData.GetEXPsToArray();
		for(int i=0; i<lvs.Length; i++){
		
			// The EXP needed grows with the level. With EXP_LV_RATE 10, level 3 needs 30, and 45
			// EXP becomes level 4 with 15 left. At most one level per entry is gained per frame,
			// and any surplus waits for the next frame.
			int nextExp = lvs[i] * Singleton<GameDataManagerN>.Instance.EXP_LV_RATE;
			
			// At level 99 nothing rises, so EXP is kept and no level-up plays.
			if(nextExp <= exps[i] && lvs[i] < PlayerData.PARAMS_MAX){
				exps[i] -= nextExp;
				lvs[i] ++;
				// Levels stay within 1 to 99.
				lvs[i] = Mathf.Clamp(lvs[i], 1, PlayerData.PARAMS_MAX);
				
				paramUpTriger = true;
				
				// Only the last entry counts as the overall level-up that plays the flash; other
				// entries rise without it.
				if(i == lvs.Length - 1){
				     
					levelUpTriger = true;
				}
			}
		}
		// The arrays are written back every frame, even when nothing changed.
		playerData.UpParamsLevelToArray(lvs);
		playerData.UpParamsEXPToArray(exps);

		// パラメータが上がったフラグ
		if(levelUpTriger) {
            levelUpTriger = false;
			// Buttons are disabled here and re-enabled by FinishLevelUpAnim; UpdateEventSetting
			// also sets them every frame while the events parent exists.
			SetButtonFlag(false);
            Singleton<SoundMan>.Instance.PlaySE("LEVELUP", 1.0f);
			
			int type = characterMaster.SarchCharacterChange(playerData);
			// && binds tighter than ||, so this reads as (a type was found and the id is NOMIN_ID)
			// or (the current id is below type).
			if(type != -1 && playerData.id == PlayerData.NOMIN_ID || playerData.id < type){
				//表示を変更
				playerData.startChara = false;
				playerData.id = type;
				
				// Saved at once so the new id persists; the on-field sprite is swapped one second
				// later by ChangeCharacterInvoke.
				playerData.Save();

				changeCharacterFlag = true;
				Invoke("ChangeCharacterInvoke", 1.0f);
				
				bool play = CommonN.PlayFlash(FLASH_LEVEL_UP_CHANGE, FinishLevelUpAnim, false, true);
				// Only if the change flash starts is the controller shown with the new sprite, and
				// PlayAnim(1) then begins the tween chain.
				if(play){
					playerControler.gameObject.SetActive(true);
					
					playerControler.SetCharacterSprite(playerData.id, true);
					PlayAnim(1);
				}
			}else{
				CommonN.PlayFlash(FLASH_LEVEL_UP, FinishLevelUpAnim, false, false);
			}
        }
		
		// Stores the updated object back under the same tag.
		Singleton<GameDataManagerN>.Instance.SetData<PlayerData>(playerData, GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
	}

	//イベント中かを設定する・
	void UpdateEventSetting(){

		// While the events parent is missing, isEventing, cityMain and the buttons are all left
		// untouched.
		if(eventParent == null){
			GameObject eventP = GameObject.Find("Scroll View/Parent/Events");
			if(eventP != null){
				eventParent = eventP.transform;
			}
		}

		if(eventParent != null){
			
			if(eventParent.childCount == 0){
				isEventing = false;
			}else{
				
				bool eventRunning = false;
				for(int i=0; i<eventParent.childCount; i++){
					
					Transform tr = eventParent.GetChild(i);
					

					IEventObject iobj =  tr.GetComponent(typeof(IEventObject)) as IEventObject;

					// A child without IEventObject counts as running, so it keeps isEventing true
					// for as long as it stays under the parent.
					if(iobj == null){
						eventRunning = true;
						break;
					}else{
						if(iobj.isEndEvent() == false){
							eventRunning = true;
							break;
						}
					}
				}

				isEventing = eventRunning;
			}

			// Acts only on a change: it restarts the guest generator timer and hides cityMain
			// while events run.
			if(oldIsEventing != isEventing){
				Logger.Log("--------------------------------/./");
				oldIsEventing = isEventing;
				//ジェネレーターの再スタート
				Generator generator = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
				generator.RestartGeneratorTimer(Generator.GeneRateType.GUEAST_NORMAL);
				cityMain.SetActive(!isEventing);
			}

			// Applied every frame, so a button state set elsewhere is overwritten on the next
			// frame while the events parent exists.
			if(!isEventing){
				SetButtonFlag(true);
			}else{
				SetButtonFlag(false);
			}
		}

	}

    public void FinishLevelUpComplete()
    {
    }

	void LateUpdate(){
		if(stopParamater){
			 return;
		}
		
		// playerData stays null until Update has fetched a non-null value.
		if(playerData == null){
			return;
		}

		 int[] lvs = playerData.GetLevelsToArray();
		double[] exps = playerData.GetEXPsToArray();

		for(int i=0; i<param.Length; i++){
			
			// The gauge percent is EXP over the next level's requirement: 15 of 30 gives 50. The
			// clamp keeps the value within 0 to 100 when EXP runs ahead of the level-up in Update.
			int par = Mathf.FloorToInt(((float)exps[i] / ((float)lvs[i] * Singleton<GameDataManagerN>.Instance.EXP_LV_RATE)) * 100);
			par = Mathf.Clamp(par, 0, 100);
			param[i].ChangeParam(par, lvs[i]);
		}
		

		string type = "文官";

		// startChara takes priority. Otherwise type 2 in the master entry at index id-1 picks the
		// second label, so ids are 1-based in this lookup.
		if(playerData.startChara){
			type = "村人";
		}else if(characterMaster.character_data[playerData.id-1].type == 2){
			type = "武官";
		}

		NameLabel.text = type + "タイプ";
		LevelLabel.text = "" + playerData.lv;

		CoinLabel.text = "" + playerData.coin;
		DeathCountLabel.text = "" + playerData.death + "";

		MilDigits.ChangeDigits(playerData.mil);
		MilMaxDigits.ChangeDigits(playerData.MilMax);

	}

	public void SetButtonFlag(bool _flg){
		
		// Searches for the camera child on every call; GetComponentsInChildren without arguments
		// skips inactive objects, so hidden buttons keep their state.
		UIButton[] buttons = transform.Find("Header_Footre_Camera").GetComponentsInChildren<UIButton>();
		for(int i=0; i<buttons.Length; i++){
		  	buttons[i].isEnabled = _flg;
		}
  	}

	/// <summary>
	/// Maps the pressed footer button to a scene by its GameObject name. Button 3 stores
	/// friend-list data with TypeFlg 0 before opening the shop scene. Button 5 starts a search in
	/// place instead of changing scene.
	/// </summary>
	public void OnButton_Footre()
    {
    	if(Singleton<FadeMan>.Instance.isFading) return;

        Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

        int index = -1;
        
        if(UIButton.current.name == "Footre_Button1")
        {
          // 編成
          index = (int)SeenSelectSysN.SEEN_DATA.MAINPAGE;
        }
        else if (UIButton.current.name == "Footre_Button2")
        {
          // 物資
          index = (int)SeenSelectSysN.SEEN_DATA.WORLDMAP_DIALOG;
        }
        else if (UIButton.current.name == "Footre_Button3")
        {
          // 話す
          FriendListDiarog.FriendListData friendData = new FriendListDiarog.FriendListData();
          friendData.TypeFlg = 0;

          Singleton<GameDataManagerN>.Instance.SetData<FriendListDiarog.FriendListData>(friendData, GameDataManagerN.GAME_DATA_TAG.FRIENDDATA);
         
          index = (int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM;
        }
        else if (UIButton.current.name == "Footre_Button4")
        {
            // 仲間
            index = (int)SeenSelectSysN.SEEN_DATA.FRIEND_LIST;
        }
		else if (UIButton.current.name == "Footre_Button5")
        {
            // 捜索
            searchMain.Search();
        }
		
        // -1 means no scene change, as for button 5 or an unrecognised name.
        if(index != -1)
            Singleton<SeenSelectSysN>.Instance.SelectSeen(index);
		
    }

	/// <summary>
	/// index picks the sprite; only 0 and 1 change the background object's visibility, and other
	/// valid indices leave it as it is.
	/// </summary>
	public void SetHeaderBackGround(int index = 0){
		
		HeaderBackGround.sprite2D = HeaderBackGroundSprites[index];
		CommonN.SetDimensions(HeaderBackGround, 1.0f);

		if(index == 0){
			HeaderBackGroundObject.SetActive(true);
		}else if(index == 1){
			HeaderBackGroundObject.SetActive(false);
		}
	}

	public void SetFooterActive(bool _active){
		FooterBackGroundObject.SetActive(_active);
	}

	private void ShowBattleResultDialog(string _text) {
		
		PopUP.PopUPData popupData = new PopUP.PopUPData();
		popupData.TypeFlg = 1;

		popupData.Ok = null;
		popupData.Ng = null;

		popupData.title = "レベルアップ";
		popupData.text = _text;

		CommonN.ShowDialog(popupData);
	    }
	    private void OnDestroy(){
    	
    		Save();
    	
    }

    private void OnApplicationQuit(){
		Save();
	}

    /// <summary>
    /// Saves when the app is sent to the background; resuming does not save.
    /// </summary>
    private void OnApplicationPause(bool pause){
    	if(pause){
    		Save();
    	}
    }

	private void Save(){
		
		// playerData is set only once Update has run; before that there is nothing to save.
		if(Singleton<SaveDataN>.Instance != null && playerData != null){
			playerData.Save();
		}
	}

	//レベルアップ処理終了時の演出.
	public void FinishLevelUpAnim(int state){
		
		//切り替え完了
		SetButtonFlag(true);

		// Called back by PlayFlash with a state it does not read. It forces one item generation
		// from playerData.dust, so playerData must already be set.
		GameObject menuUI = GameObject.Find("GameMainUIRoot");
		if(menuUI != null){
			Generator generator = menuUI.GetComponent<Generator>();
			Generator.GeneratorData gd = generator.GetGeneraterData(Generator.GeneRateType.ITEM_NORMAL);
			//強制ジェネレート♪
			generator.ForcedGenerate(gd, playerData.dust, 0);
		}
	}

	/// <summary>
	/// Each PlayITween names PlayAnim on this object with the next step id, so steps 1 to 5 run in
	/// sequence. Steps 1 and 3 target the controller's current position.
	/// </summary>
	void PlayAnim(int id){
		switch(id){
		case 1:
			
			// BGM stops for the sequence; step 5 restarts the main BGM and hides the controller.
			Singleton<SoundMan>.Instance.StopBGM();
			CommonN.PlayITween(playerControler, playerControler.transform.localPosition, (int)playerControler.transform.localPosition.x, (int)playerControler.transform.localPosition.y, charaTime1, "PlayAnim", gameObject, 2);
			break;
		case 2:
			CommonN.PlayITween(playerControler, new Vector3(charaX1, charaY1, 0), charaX2, charaY2, charaTime2, "PlayAnim", gameObject, 3);
			break;
		case 3:
			CommonN.PlayITween(playerControler, playerControler.transform.localPosition, (int)playerControler.transform.localPosition.x, (int)playerControler.transform.localPosition.y, charaTime3, "PlayAnim", gameObject, 4);
			break;
		case 4:
			CommonN.PlayITween(playerControler, playerControler.transform.localPosition, charaX3, charaY3, charaTime4, "PlayAnim", gameObject, 5);
			break;
		case 5:
			
			Logger.Log(" CompleteAnimatin ");
			Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN", 1.0f);
			playerControler.gameObject.SetActive(false);
			break;
			
		}
	}

	//ヘルプを開く
	public void OnHelpButton(){
		Singleton<DialogN>.Instance.SetDialogWindow("Help", "Help_UI_Root", "Help_Panel");
	}

	public void OnHistoryButton(){

		if(Singleton<FadeMan>.Instance.isFading) return;
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.HISTORY);
		Logger.Log("OnHistoryButton");
	}

	public void OnCityButton(){

		if(Singleton<FadeMan>.Instance.isFading) return;
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.CITY_MAIN);
		Logger.Log("OnHistoryButton");
	}

	public void OnAchieveButton(){

		if(Singleton<FadeMan>.Instance.isFading) return;
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		Logger.Log("OnAchieveButton");
		Singleton<UtilityRanking>.Instance.ShowAchivementUI();
	}

	/// <summary>
	/// Runs one second after a character change via Invoke; it finds the on-field player by name
	/// and does nothing if there is none.
	/// </summary>
	void ChangeCharacterInvoke(){
		
		GameObject playerObject = GameObject.Find("Player");
		if(playerObject != null){
			PlayerController player = playerObject.GetComponent<PlayerController>();
			player.SetCharacterSprite(playerData.id, true);
		}
	}

	/// <summary>
	/// Builds the ticker text. If the fire timer has finished at least once, it returns a fire
	/// message. Otherwise it joins the names of the characters behind each member's active skill
	/// and appends a report suffix.
	/// </summary>
	public string AddTeckerText(){

		string text = string.Empty;
	
		int count = Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.FIREEVENT_TIMER, "0", false);
		
		if(count > 0){
			text = "街で火災が発生しました。";
		}else{

			// The first call that finds the root only caches it and returns a single space; member
			// names appear from the next call onward.
			if(trans == null){
				GameObject menuUI = GameObject.Find("GameMainUIRoot");
				if(menuUI == null){
					return string.Empty;
				}
				trans = menuUI.transform;
				//とりあえず箱だけはっとく
				return " ";
			}
			MemberController[] members = trans.GetComponentsInChildren<MemberController>();
			
			if(members == null){
				
				return " ";
			}

			CharacterMaster chara = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
			for(int i=0; i<members.Length; i++){

				
				int id = members[i].GetUsingSkill();
				CharacterData data = chara.GetByID(id);
				// Members whose skill id has no master entry, or whose name is empty, are skipped;
				// each name after the first gets a joining prefix.
				if(data != null){
					string charaName = data.name;
					if(charaName != string.Empty){
						
						if(text != string.Empty){
							charaName = "と" + charaName;
						}

						text += charaName;
					}
				}
			}

			bool flagEnd = false;

			if(text != string.Empty){
				text += "から報告があるようです。";
				flagEnd = true;
			}
			
			// The end mark shows only when at least one name was added; the fire branch leaves it
			// unchanged.
			endSettingMark.SetActive(flagEnd);
		}
		
		return text;
	}

	/// <summary>
	/// Pauses the per-frame level and display work; the button refresh in Update keeps running.
	/// </summary>
	public void StopParam(){
		stopParamater = true;
	}

	public void PlayParam(){
		stopParamater = false;
	}

	/// <summary>
	/// Shows each assigned object. resetObject appears only once the clear stage reaches the world
	/// count, while DeleteBelt hides all five unconditionally.
	/// </summary>
	public void ShowBelt(){
		if(levelBeltScroll != null){
			levelBeltScroll.SetActive(true);
		}

		if(destroyHistory != null){
			destroyHistory.SetActive(true);
		}

		if(cityMain != null){
			cityMain.SetActive(true);
		}

		if(helpPop != null){
			helpPop.SetActive(true);
		}

		if(resetObject != null){

			// Reads the current player data into the field; it must be non-null here.
			playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
			if(playerData.GetClearStage() >= playerData.world.Length ){
				resetObject.SetActive(true);
			}
		}
	}

	public void DeleteBelt(){
		if(levelBeltScroll != null){
			levelBeltScroll.SetActive(false);
		}
		
		if(destroyHistory != null){
			destroyHistory.SetActive(false);
		}

		if(cityMain != null){
			cityMain.SetActive(false);
		}

		if(helpPop != null){
			helpPop.SetActive(false);
		}

		if(resetObject != null){
			resetObject.SetActive(false);
		}
	}


  /// <summary>
  /// now is always true, so after the first call old matches and the buttons are never touched
  /// again from here.
  /// </summary>
  public void UpdateButton(){
	bool now = true;
	if(old != now){
	  SetButtonFlag(now);
	}
	old = now;
  }


  public void CompleteHandler(GameObject _obj){
	  _obj.SetActive(false);
  }

  /// <summary>
  /// Stores popup data with TypeFlg 2 and two share callbacks under POPUPDATA, then opens the
  /// social popup window.
  /// </summary>
  public void ShowChangeCharacterDialog(){

	PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

	CharacterMaster charaMaster = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
	string name = charaMaster.GetByID(playerData.id).name;
	
	PopUP.PopUPData popupData = new PopUP.PopUPData();
	popupData.TypeFlg = 2;
	
	popupData.title = "キャラクター成長";
	popupData.text = name + "タイプに成長しました。";
	
	popupData.Ng = null;

	// Both share callbacks rebuild the message from the current id, so the text follows any later
	// change.
	popupData.Sp = new PopUP.CallNGButton(this.ActionTwitter);
	popupData.Sp2 = new PopUP.CallNGButton(this.ActionLine);
	
	Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(popupData, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);

	Singleton<DialogN>.Instance.SetDialogWindow("PopUPSocial", "PopUP_UI_Root", "PopUP_Panel");
  }


  //Twitter送信
  public void ActionTwitter()
  {

	PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

	CharacterMaster charaMaster = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
	string name = charaMaster.GetByID(playerData.id).name;

	// Opens a prefilled post URL; the type name, app URL and tag are escaped together as one
	// string.
	Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL( name + "タイプに成長した！\n" + Singleton<GameDataManagerN>.Instance.APP_URL + "\n#三国志タップ"));
  }

  //LINE投稿
  public void ActionLine()
  {

	PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

	CharacterMaster charaMaster = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
	string name = charaMaster.GetByID(playerData.id).name;
	  
    // Same message built for the second share target, escaped with UTF-8 given explicitly.
    Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(name + "タイプに成長した！\n" + Singleton<GameDataManagerN>.Instance.APP_URL + "\n三国志タップ！", System.Text.Encoding.UTF8));
  }

  /// <summary>
  /// Asks for confirmation first; only OK reaches CallResetOK, and Ng is left null.
  /// </summary>
  public void OnButtonReset(){
	
	PopUP.PopUPData popupData = new PopUP.PopUPData();

	popupData.TypeFlg = 0;

	popupData.title = "リスタート";
	popupData.text = "コイン,仲間以外のすべてのデータがリセットされ、敵がパワーアップします。\n本当によろしいですか？";
	popupData.Ok = CallResetOK;
	popupData.Ng = null;

	CommonN.ShowDialog(popupData);
  }

  public void CallResetOK(){
	  
	PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
	
	// The clear count is raised before GameReset. The notice that follows reloads GameMain
	// whichever of its two buttons is pressed.
	playerData.gameClearCount++;
	playerData.GameReset();

	//リスタート開始
	//ニューゲームに自動的に進める。
	
	PopUP.PopUPData popupData = new PopUP.PopUPData();

	popupData.TypeFlg = 1;

	popupData.title = "データリセット";
	popupData.text = "データをリセットしました。";
	popupData.Ok = OnButtonNewGame;
	popupData.Ng = OnButtonNewGame;
	
	CommonN.ShowDialog(popupData);
	
  }

  public void OnButtonNewGame(){
	// Reloads the GameMain scene through FadeMan with a 0.5 fade time.
	Singleton<FadeMan>.Instance.LoadLevel("GameMain" , 0.5f);
  }

  //仲間が捜索を終えているか
  public void ShowSearchEndFlag(bool _flg){

	// Lookup by full path; if the hierarchy differs, the mark is left as it is.
	Transform tr = transform.Find("Header_Footre_Camera/Header_Footre_Panel/Header_Footre_F/Footre_Button5/SearchEndFlag");
	if(tr != null){
		tr.gameObject.SetActive(_flg);
	}
  }

  //終わっているか確認する。
  public void CheckSerachFinish(){
	
	// Consumes the flag by setting it back to false before FinishSearch, so a finished search is
	// handled once.
	bool flag = Singleton<GameDataManagerN>.Instance.GetData<bool>(GameDataManagerN.GAME_DATA_TAG.SEARCH_DATA);

	if(flag){
		Singleton<GameDataManagerN>.Instance.SetData<bool>(false, GameDataManagerN.GAME_DATA_TAG.SEARCH_DATA);
		searchMain.FinishSearch();
		
	}
   }
}

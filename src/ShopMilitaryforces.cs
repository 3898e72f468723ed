/*
 * Lists military-force packs that still fit under the player's force cap, confirms a purchase
 * through a shared popup, and on confirmation spends coins and raises the force count. Start
 * fetches the shop master and player data from the data manager and builds the list. Each row's
 * buy button calls OnButton_Back, which stores the clicked index in BuyNo, puts a popup
 * description into the data manager and opens the dialog. CallOK later reads BuyNo, updates and
 * saves player data, and rebuilds the whole list.
 */
using UnityEngine;

public class ShopMilitaryforces : MonoBehaviour {
	public GameObject I_MassegeButton;

	public GameObject I_PrefButton;
	public GameObject I_GridObj;
	public UIGrid I_Grid;
	
	ShopMilMaster shop_mil_master;
	PlayerData playerData;

	/// <summary>
	/// Index of the row whose buy button was last pressed. CallOK reads it, so OnButton_Back must
	/// set it before the popup can call back; it stays -1 until the first click.
	/// </summary>
	int BuyNo = -1;
	
	// Use this for initialization
	void Start () {
		shop_mil_master = Singleton<GameDataManagerN>.Instance.GetData<ShopMilMaster> (GameDataManagerN.GAME_DATA_TAG.SHOP_MIL_MASTER); 
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA); 
		SetList();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//ボタン処理
	public void OnButton_Back()
	{	
		Logger.Log ("!!");
		//フェード中は処理しない
		if (Singleton<FadeMan>.Instance.isFading == true) {
			return;
		}

		Singleton<SoundMan>.Instance.PlaySE ("OK", 1.0f);
		
		// One handler serves both the back button and every buy button, and tells them apart only
		// by GameObject name.
		if(UIButton.current.name =="BackButton") {
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
		} else {
			// SetListItem names each buy button with its master-list index, so the name parses
			// back to that index; any other non-numeric name makes int.Parse throw.
			int id = int.Parse(UIButton.current.name);
			BuyNo = id;
			
			// para02 is used as the coin price, and CallOK adds para01 to the force count. For
			// example, a price of 500 with 320 coins goes to the shortage popup, which reports 180
			// missing.
			int sale = shop_mil_master.shop_mil_data [id].para02;
			
			//コインが足りている
			if (playerData.coin >= sale) {
				//ポップアップ設定初期化
				PopUP.PopUPData data = new PopUP.PopUPData ();

				//タイプ設定
				data.TypeFlg = 0;

				//タイトル設定
				data.title = "購入";
				//テキスト設定
				data.text = "" + sale + "コインで「" + shop_mil_master.shop_mil_data[id].name + "」を\n購入しますか？";
				
				//OKボタン設定
				data.Ok = new PopUP.CallOKButton (CallOK);
				
				//NOボタン設定
				data.Ng = new PopUP.CallNGButton (CallNG);

				//情報更新
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData> (data, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				
				//ポップアップ処理開始
				Singleton<DialogN>.Instance.SetDialogWindow ("PopUP", "PopUP_UI_Root", "PopUP_Panel");


			} 
			//コインが足りない
			else {
				//ポップアップ設定初期化
				PopUP.PopUPData data = new PopUP.PopUPData ();
				
				//タイプ設定(NOボタンなし)
				data.TypeFlg = 1;
				
				//タイトル設定
				data.title = "コイン不足";
				//テキスト設定
				data.text = "" + (sale - playerData.coin) + "枚コイン不足しています。";
				
				//OKボタン設定
				// The shortage popup also wires CallOK, so confirming it runs the purchase path
				// with BuyNo set just above.
				data.Ok = new PopUP.CallOKButton (CallOK);
				data.Ng = null;

				//情報更新
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData> (data, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				
				//ポップアップ処理開始
				Singleton<DialogN>.Instance.SetDialogWindow ("PopUP", "PopUP_UI_Root", "PopUP_Panel");
			}

		}
	}
	
	//OKボタンをおしたときの処理
	void CallOK ()
	{
		// The entry is taken from the index stored at click time; the popup passes nothing back.
		int sale = shop_mil_master.shop_mil_data [BuyNo].para02;
		int mil = shop_mil_master.shop_mil_data [BuyNo].para01;

		Logger.Log ("購入::" + sale + "::" + mil);
		
		// There is no coin check here, because the check happened when the popup type was chosen.
		playerData.coin -= sale;
		playerData.Mil += mil;
		
		playerData.Save();
		
		// Removes the generated rows but leaves any child named ShopItemList_Button.
		foreach (Transform child in I_GridObj.transform) {
			
			if (child.name != "ShopItemList_Button") {
				
				Destroy (child.gameObject);
				
			}
		}
		// Destroy only takes effect at the end of the frame. Detaching removes every child from
		// the grid now, so SetList rebuilds onto an empty grid.
		I_GridObj.transform.DetachChildren ();
		SetList ();
		Logger.Log ("OK");
	}
	
	//NOボタンを押したときの処理
	void CallNG() {  
		Logger.Log("NG");
	}
	
	//兵力リスト取得
	void SetList ()
	{
		int cnt = 0;

		int num = shop_mil_master.shop_mil_data.Count;
		// Walks the master list from back to front, so rows are added from the highest index down.
		for (int i = num - 1; i >= 0; --i) {
			
			ShopMilData dat = shop_mil_master.shop_mil_data[i];
			Logger.Log("playerData.MilMax::"+playerData.MilMax);
			// A pack is shown only if it fits the remaining room MilMax - mil. With MilMax 100 and
			// mil 80, a pack of 20 appears and a pack of 30 does not.
			if(playerData.MilMax - playerData.mil >= dat.para01) {
				cnt++;
				
				SetListItem(
					"■" + dat.name + "■", 
					dat.text, 
					"" + dat.para02, i, true);
			}
		}
		//何も増やせない
		if (cnt == 0) {
			// The message row appears only when no pack fits. Its label is replaced only when the
			// room is zero or negative; otherwise it keeps the prefab's text.
			I_MassegeButton.SetActive(true);
			if(playerData.MilMax - playerData.mil <= 0) {
				I_MassegeButton.transform.FindChild("name_Label").GetComponent<UILabel>().text = "兵力が最大です";
			}
		}
		
		// Logs every master entry; this has no effect on the list.
		foreach (ShopMilData dat in shop_mil_master.shop_mil_data) {
			Logger.Log("dat.id : " + dat.id);
			Logger.Log("dat.id : " + dat.name);
			Logger.Log("dat.id : " + dat.text);
			Logger.Log("dat.id : " + dat.para01);
			Logger.Log("dat.id : " + dat.para02);
		}
		// Lays out the rows once they are all parented under the grid.
		I_Grid.Reposition ();
	}
	
	//リスト項目
	void SetListItem (string name, string text, string coin, int id, bool type) {
		GameObject NewPrefabObj = GameObject.Instantiate (I_PrefButton) as GameObject;
		
		NewPrefabObj.SetActive (true);
		// Assigning parent keeps the world position, so the local position and scale are reset
		// afterwards to put the row at the grid origin with unit scale.
		NewPrefabObj.transform.parent = I_GridObj.transform;
		NewPrefabObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		NewPrefabObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		GameObject obj = NewPrefabObj.transform.FindChild ("BayButton").gameObject;
		obj.SetActive (true);
		
		//名前
		NewPrefabObj.transform.FindChild ("name_Label").GetComponent<UILabel>().text = name;
		//詳細テキスト
		NewPrefabObj.transform.FindChild ("text_Label").GetComponent<UILabel>().text = text;
		
		//買ったときのイベント
		EventDelegate clickEvent = new EventDelegate (this, "OnButton_Back"); 
		// Binds OnButton_Back by method name. When NGUI fires the click, UIButton.current is this
		// button, which is how the handler reads the index.
		obj.GetComponent<UIButton>().onClick.Add(clickEvent);
		
		// SetList here always passes true, so every listed button is enabled.
		if (type == false) {
			obj.GetComponent<UIButton>().isEnabled = false;
		} else {
			obj.GetComponent<UIButton>().isEnabled = true;
		}
	
		obj.name = "" + id;
		
		obj.transform.FindChild ("BuyLabel").GetComponent<UILabel>().text = coin;
	}
}

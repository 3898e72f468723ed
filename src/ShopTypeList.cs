/*
 * Lists every item with a nonzero price, disables the rows for items the player already owns, and
 * sells an item through the shared confirmation popup. Start loads item, skill and player data and
 * builds the list. Each buy button calls OnButton_Back, which stores the clicked index in BuyNo
 * and opens the popup. CallOK uses that index to spend coins, mark the item owned, save and
 * rebuild the list. One index i addresses item_data, playerData.item and Item.itemDetails, so the
 * three must line up entry for entry.
 */
using UnityEngine;

public class ShopTypeList : MonoBehaviour {
	public GameObject I_PrefButton;
	public GameObject I_GridObj;
	public UIGrid I_Grid;
	
	ItemMaster itemdata;
	SkillMaster skilldata;
	PlayerData playerData;

	/// <summary>
	/// Atlas path passed to SpriteMan whenever an item icon is loaded.
	/// </summary>
	public static string ItemPath = "Item/IconItemAtlas";

	
	// Use this for initialization
	void Start () {
		itemdata = Singleton<GameDataManagerN>.Instance.GetData<ItemMaster> (GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER); 
		skilldata = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster> (GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA); 
		SetList();
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	//販売アイテムリスト取得
	void SetList ()
	{
		int num = itemdata.item_data.Count ;
		for(int i = 0 ;i < num ;++i)
		{
			// A sale of 0 keeps the item out of the shop entirely.
			if(itemdata.item_data[i].sale != 0) {
				bool type = true;
				// An item value of 1 marks it owned, and its row is built with a disabled buy
				// button.
				if(playerData.item[i] == 1) {
					type = false;
				}
				// Builds the skill line that is appended after the base-experience line in the row
				// text.
				string skilltext = skilldata.GetSkillText2 (itemdata.item_data[i].skill_type, itemdata.item_data[i].skill_add, 0);
				Logger.Log("SetList::" + skilltext);
				SetListItem(itemdata.item_data[i].name,
				            "基本経験値 "+ itemdata.item_data[i].exp +"上昇\n" + skilltext, 
				            "" + itemdata.item_data[i].sale, i ,type);
			}
		}
		I_Grid.Reposition ();
	}


	//ボタン処理
	public void OnButton_Back()
	{	
		//フェード中は処理しない
		if (Singleton<FadeMan>.Instance.isFading == true) {
			return;
		}

		Singleton<SoundMan>.Instance.PlaySE ("OK", 1.0f);

		if(UIButton.current.name =="BackButton") {
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
		} else {
			// Buttons are named with their item index in SetListItem, and the name is parsed back
			// here.
			int id = int.Parse(UIButton.current.name);
			BuyNo = id;
			
			int sale = itemdata.item_data [id].sale;
			
			//コインが足りている
			if (playerData.coin >= sale) {
				//ポップアップ設定初期化
				PopUP.PopUPData data = new PopUP.PopUPData ();
				
				//タイプ設定
				data.TypeFlg = 0;
				
				//タイトル設定
				data.title = "購入";
				//テキスト設定
				data.text = "" + sale + "コインで" + itemdata.item_data[id].name + "を\n購入しますか？";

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
				// The shortage popup wires CallOK too, so its OK button runs the purchase for
				// BuyNo.
				data.Ok = new PopUP.CallOKButton (CallOK);
				data.Ng = null;
				
				//情報更新
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData> (data, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				
				//ポップアップ処理開始
				Singleton<DialogN>.Instance.SetDialogWindow ("PopUP", "PopUP_UI_Root", "PopUP_Panel");
			}
		}
	}
	
	
	//-------------------------------------
	
	int BuyNo;
	
	//OKボタンをおしたときの処理
	void CallOK ()
	{
		// The price comes from the index stored when the button was clicked; no coin check repeats
		// here.
		int sale = itemdata.item_data [BuyNo].sale;
		
		Logger.Log("購入::" + sale);
		
		playerData.coin -= sale;
		// Marking the item owned makes the rebuilt list show its row disabled, so the list can't
		// sell it twice.
		playerData.item [BuyNo] = 1;
		
		playerData.Save ();
		
		foreach (Transform child in I_GridObj.transform) {
			
			// The kept child name here differs from the one used in the military shop.
			if (child.name != "ShopTypeList__Button") {
				
				Destroy (child.gameObject);
				
			}
		}
		// Destroy is deferred to the end of the frame, so detaching clears the grid immediately
		// before SetList rebuilds it.
		I_GridObj.transform.DetachChildren ();
		SetList ();
		Logger.Log ("OK");
		// The sound plays only after the list has been rebuilt.
		Singleton<SoundMan>.Instance.PlaySE ("OK", 1.0f);
	}
	
	//NOボタンを押したときの処理
	void CallNG() {  
		Logger.Log("NG"); 
		Singleton<SoundMan>.Instance.PlaySE ("OK", 1.0f);
	}
	
	//リスト項目
	void SetListItem (string name, string text, string coin, int id, bool type) {
		GameObject NewPrefabObj = GameObject.Instantiate (I_PrefButton) as GameObject;
		
		NewPrefabObj.SetActive (true);
		NewPrefabObj.transform.parent = I_GridObj.transform;
		NewPrefabObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		NewPrefabObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		GameObject obj = NewPrefabObj.transform.FindChild ("BayButton").gameObject;
		obj.SetActive (true);
		
		//アイテム名
		NewPrefabObj.transform.FindChild ("name_Label").GetComponent<UILabel>().text = name;
		//詳細テキスト
		NewPrefabObj.transform.FindChild ("text_Label").GetComponent<UILabel>().text = text;
		
		//買ったときのイベント
		EventDelegate clickEvent = new EventDelegate (this, "OnButton_Back"); 
		obj.GetComponent<UIButton>().onClick.Add(clickEvent);
		
		if (type == false) {
			obj.GetComponent<UIButton>().isEnabled = false;
		} else {
			obj.GetComponent<UIButton>().isEnabled = true;
			// Limit01Sprite is hidden only on buyable rows, so owned rows keep it visible.
			NewPrefabObj.transform.FindChild ("Limit01Sprite").gameObject.SetActive(false);
		}
		
		obj.name = "" + id;
		
		obj.transform.FindChild ("BuyLabel").GetComponent<UILabel>().text = coin;
		
		UI2DSprite itemIcon = NewPrefabObj.transform.FindChild ("Image2_2DSprite").GetComponent<UI2DSprite>();
		// The icon is looked up by the same index, which must also be valid in Item.itemDetails.
		itemIcon.sprite2D = GetItemSprite(id);

	}

	Sprite GetItemSprite(int _id) {
		
		string itemName = "icon_";
		
		// An ItemSpriteCount of 0 means the item has a single fixed icon name.
		int itemSpriteCount = Item.itemDetails [_id].ItemSpriteCount;
		
		//アイコン画像がランダムの場合処理まとめる
		if (itemSpriteCount == 0) {
			itemName += Item.itemDetails [_id].ItemNameList;
		} else {
			// The integer Random.Range excludes its maximum. With a count of 3, numberRand is 1 to
			// 3, and a name containing _01 becomes _01, _02 or _03. The icon is picked again on
			// each rebuild.
			int numberRand = UnityEngine.Random.Range (0, itemSpriteCount) + 1;
			itemName += Item.itemDetails [_id].ItemNameList.Replace ("_01", "_0" + numberRand);
		}
		
		return Singleton<SpriteMan>.Instance.GetSprite (ItemPath, itemName, true);
	}
}

/*
 * Builds a list of the player's companions and lets the player spend coins to raise a companion's
 * level. Start loads the masters and player data from the shared data manager and calls SetList.
 * SetList makes one row per shown character from a template and names each row's level button
 * after the character id. Pressing that button routes through OnButton_Back, which stores the
 * pending id and cost and opens a popup. The popup's OK callback applies the level up, saves and
 * rebuilds the list; after the flash, it shows a before-and-after stats dialog.
 */
using UnityEngine;

//========================================================================
//========================================================================
//
//========================================================================
//========================================================================
public class FriendListDiarog : MonoBehaviour 
{
	//==================================================
	//データ渡す用
	//==================================================
	public class FriendListData
	{
		//とりあえず0でお願いします
		public int TypeFlg=0;
		//今見てるアトラスNo
		public int SetNo=0;
	}

	//FriendListData.TypeFlg
	public static class FRIEND_TYPE_FLG
	{
		public const int MEMBER = 1;	//メンバー設定
	}

	//==================================================
	//各ボタン
	//==================================================
	public GameObject	I_PrefButton;
	public GameObject	I_GridObj;
	public UIGrid		I_Grid;
	
	//キャラテーブル
	private Sprite[]	I_Sdata;


	//購入の時に使うものもろもろ
	private int BuyNo;
	/// <summary>
	/// Together with BuyNo (the cost), holds the character id of the pending level up between the
	/// button press and the popup's OK callback.
	/// </summary>
	private int Buyid;
	
	
	private FriendListData data;
	private PlayerData	playerData;
	CharacterMaster		Cdata;
	SkillMaster			skilldata;
	ComboMaster			comboMaster;



	//====================================================================
	//====================================================================
	//
	//====================================================================
	//====================================================================

		void Start ()
		{
			GameObject hf = GameObject.Find("Header_Footre_UIRoot");
			hf.GetComponent<Header_Footre>().SetHeaderBackGround(1);
			hf.GetComponent<Header_Footre>().DeleteBelt();
			Cdata = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
			skilldata = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
			playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
	
			I_Sdata	= Singleton<GameDataManagerN>.Instance.GetData<System.Collections.Generic.List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();
			data = Singleton<GameDataManagerN>.Instance.GetData<FriendListData>(GameDataManagerN.GAME_DATA_TAG.FRIENDDATA);
			comboMaster = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
			// SetList must run after every fetch above, since it reads the character master,
			// player data, icon sprites and combo master.
			SetList();
			
		}

		/// <summary>
		/// Linear search over the character master that returns the last entry with the given id,
		/// or null if none matches.
		/// </summary>
		CharacterData Chardata(int id)
		{
			CharacterData ret=null;
			for(int cnt=0; cnt<Cdata.character_data.Count; cnt++)
			{
				if(Cdata.character_data[cnt].id == id)
				{
					ret = Cdata.character_data[cnt];
				}
			}
			return ret;
		}
	
	//==================================================================
	//==================================================================
	//
	//==================================================================
	//==================================================================
	void Update () 
	{	
	}
	
	//==================================================================
	//==================================================================
	//
	//==================================================================
	//==================================================================
	public void OnButton_Back()
	{
		//フェード中なら操作不能
		if(Singleton<FadeMan>.Instance.isFading){
			return;
		}
		
		Singleton<SoundMan>.Instance.PlaySE("OK",1f);
		// The same handler serves the back button and every row's level button. A level button is
		// told apart by its name, which SetListFriend set to the character id, so it parses as an
		// int.
		if(UIButton.current.name == "BackButton") {
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
		}
		else {
			Logger.Log("OnButton_Back");
			int id = int.Parse(UIButton.current.name);
			// Player arrays are indexed by id minus 1, so id 5 reads slot 4.
			int cost = LevelUpCost(id, playerData.friend[id-1]);
			BuyNo = cost;
			Buyid=id;
			// Checks run in order: maximum level, no spare count, then enough coins. Only the coin
			// case opens a two-button popup (TypeFlg 0); the others open an OK-only one (TypeFlg
			// 1).
			if(playerData.friend[id-1] >= PlayerData.FRIEND_MAX_LEVEL)
			{
				PopUP.PopUPData src = new PopUP.PopUPData();
				src.TypeFlg = 1;
				src.title = "";
				src.text = "最大レベルに達しています";
				src.Ok = new PopUP.CallOKButton(CallOK);
				src.Ng = null;
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(src,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
			}
			else if(playerData.friendInvate[id-1] <= 0)
			{
				PopUP.PopUPData src = new PopUP.PopUPData();
				src.TypeFlg = 1;
				src.title = "";
				src.text = "所持数が2以上の時にレベルを上げることが出来ます";
				src.Ok = new PopUP.CallOKButton(CallOK);
				src.Ng = null;
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(src,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
			}
			else if(playerData.coin >= cost)
			{
				PopUP.PopUPData src = new PopUP.PopUPData();
				src.TypeFlg = 0;
				src.title = "";
				src.text = cost+"コインでレベルを上げますか？";
				src.Ok = new PopUP.CallOKButton(CallOK);
				src.Ng = new PopUP.CallNGButton(CallNG);
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(src,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
			}
			else
			{
				PopUP.PopUPData src = new PopUP.PopUPData();
				src.TypeFlg = 1;
				src.title = "";
				// Shows the shortfall, e.g. a cost of 364 with 300 coins reads 64.
				src.text = (cost-playerData.coin)+"コイン不足しています。";
				src.Ok = new PopUP.CallOKButton(CallOK);
				src.Ng = null;
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(src,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
			}
		}
	}

	void SetList(){

		SkillMaster skilldata = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		int index=0;
		for(int i=0;i<Cdata.character_data.Count;i++)
		{
			//降順になるように
			index = (Cdata.character_data.Count-1) - i;
			//リスト作成
			string color = "[-][ffffff]";
			// Only characters whose level reaches the first entry of FRIENDS_USE_SKILLS get a row.
			if(playerData.friend[index] >= Singleton<GameDataManagerN>.Instance.FRIENDS_USE_SKILLS[0])
			{
				int lv = playerData.friend[index];
				int skillEffect = skilldata.GetSkillEfffect(Cdata.character_data[index].skill_type,lv,Cdata.character_data[index].skill_effect);
				int skillEffect2 = skilldata.GetSkillEfffect(Cdata.character_data[index].skill_type2,lv,Cdata.character_data[index].skill_effect2);
				string skill1 = color  + skilldata.GetSkillText2(Cdata.character_data[index].skill_type,skillEffect,Cdata.character_data[index].skill_time);
				string skill2 = color  + skilldata.GetSkillText2(Cdata.character_data[index].skill_type2,skillEffect2,Cdata.character_data[index].skill_time2);
				int atk = LevelUpCost(index+1, playerData.friend[index]);
				// The owned count adds 1 once the character has any level, so level 3 with 2
				// spares shows 3. The combo icons come from combo master row combo minus 1.
				SetListFriend(Cdata.character_data[index].name, skill1+"\n"+skill2+"\n", "" + atk, Cdata.character_data[index].id, playerData.friend[index] , "" + (playerData.friendInvate[index] + Mathf.Clamp(playerData.friend[index], 0, 1)) ,"" + Cdata.GetBattleMilitary( index+1 , playerData.friend[index]),"" + Cdata.GetBattleAttack( index+1,  playerData.friend[index]),"" +  Cdata.GetBattleSpeed( index+1,  playerData.friend[index]),Cdata.character_data[index].element,Cdata.character_data[index].lazer,comboMaster.combo_data[Cdata.character_data[index].combo-1].ToArray(),Cdata.character_data[index].rarity);
			}
		}
		// The grid layout is recalculated once, after all rows are added.
		I_Grid.Reposition();
	}

	void CallOK()
	{
		// The purchase is applied only while the character still has a spare count. It then costs
		// BuyNo coins, raises the level by one and uses up one spare.
		if(playerData.friendInvate[Buyid-1] >0)
		{
			playerData.coin -= BuyNo;
			playerData.friend[Buyid-1]++;
			playerData.friendInvate[Buyid-1]--;
			CommonN.PlayFlash(Header_Footre.FLASH_LEVEL_UP, 
				FinishLevelUpAnim, false, false);
			// Saved right after the change; the flash callback later opens the stats dialog.
			playerData.Save();

			foreach (Transform item in I_GridObj.transform) {
            	// Every row but the template object is destroyed before the list is rebuilt.
            	if(item.name!="ShopItemList_Button")
            	{
            		Destroy(item.gameObject);
            	}
       		}
        
			// Children destroyed this frame remain until its end; detaching them keeps the grid
			// from laying them out beside the new rows. The kept row goes back into the grid.
			Transform keep = I_GridObj.transform.FindChild("ShopItemList_Button");
			I_GridObj.transform.DetachChildren();
			if(keep != null) keep.parent = I_GridObj.transform;
			SetList();
			Logger.Log("OK");
		}
	}
	/// <summary>
	/// Called when the level-up flash ends; shows the stats change for the character just raised.
	/// </summary>
	void FinishLevelUpAnim(int _state)
	{
		Logger.Log("Owari");
		UpParamPopUp(Buyid);
	}
	void CallNG()
	{
		Logger.Log("NG");
	}

	void SetListFriend(string name,  string skill_text,string coin ,int id,int lv,string have_text , string mil_text, string attack_text , string speed_text,int element , int lazer , int[] combo , int rality)
	{
		
		// Each row is a copy of the template, set active under the grid object with local position
		// zero and scale one.
		GameObject newList = Instantiate(I_PrefButton) as GameObject;
		newList.SetActive(true);
		newList.transform.parent = I_GridObj.transform;
		newList.transform.localPosition = new Vector3(0f, 0f, 0f);
		newList.transform.localScale = new Vector3(1f, 1f, 1f);

		// いろいろ画像とか入れていく。
		newList.transform.FindChild("name_Label").GetComponent<UILabel>().text = name +" Lv." + lv;
		newList.transform.FindChild("skill_Label").GetComponent<UILabel>().fontSize = 20;
		newList.transform.FindChild("skill_Label").GetComponent<UILabel>().text = skill_text;
		newList.transform.FindChild("have_Label").GetComponent<UILabel>().text = have_text;
		newList.transform.FindChild("mil_Label").GetComponent<UILabel>().text = mil_text;
		newList.transform.FindChild("attack_Label").GetComponent<UILabel>().text = attack_text;
		newList.transform.FindChild("speed_Label").GetComponent<UILabel>().text = speed_text;

		// element and lazer are 1-based indices into these three-entry name tables within the
		// UIAtlas2 atlas.
		string[] elementString = new string[]{"icon_element_gi","icon_element_go","icon_element_shoku"};
		string[] lazerMoveString = new string[] { "icon_attack_word_01", "icon_attack_word_02", "icon_attack_word_03" };
		Sprite elementSprite = Singleton<SpriteMan>.Instance.GetSprite( "UI/UIAtlas2" , elementString[element-1] , true );
		Sprite lazerMoveSprite = Singleton<SpriteMan>.Instance.GetSprite( "UI/UIAtlas2" , lazerMoveString[lazer - 1] , true );
                
		newList.transform.FindChild("Element").GetComponent<UI2DSprite>().sprite2D = elementSprite;
		newList.transform.FindChild("BomboParent/Center").GetComponent<UI2DSprite>().sprite2D = lazerMoveSprite;
		// Each combo entry above zero shows the matching numbered child under BomboParent; entries
		// without such a child are skipped.
		for(int i=0; i<combo.Length; i++)
		{
			bool active = false;
			if(combo[i] > 0 ) active = true;
			Transform src = newList.transform.FindChild("BomboParent/"+(i+1));
			if(src != null )
			{
				src.gameObject.SetActive(active);
			}
				
		}
		
		// The icon table is indexed by the id itself, not id minus 1.
		UI2DSprite icon = newList.transform.FindChild("Image2_2DSprite").gameObject.GetComponent<UI2DSprite>();
		
		//キャラスプライトセット
		icon.sprite2D = I_Sdata[id];
		
		//ボタン
		GameObject button = newList.transform.FindChild("LevelButton").gameObject;
		button.SetActive(true);
		EventDelegate delegateObject = new EventDelegate(this, "OnButton_Back");
		button.GetComponent<UIButton>().onClick.Add(delegateObject);
		// The button's name becomes the id, which OnButton_Back parses to know which character was
		// pressed.
		button.name= "" + (id);
		// そのキャラのレベルアップ費用。
		button.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = coin;
		// At maximum level the button is disabled and its cost label shows MAX.
		if(lv>=PlayerData.FRIEND_MAX_LEVEL)
		{
			button.GetComponent<UIButton>().isEnabled=false;
			button.transform.FindChild("LevelLabel").GetComponent<UILabel>().text =  "MAX";

		}

		//レアリティ
		string rarityStr = "";
		// Draws three rarity marks, filled up to the rarity value: 2 gives ★★☆.
		for( int i=0;i<3;i++)
		{
			if(rality >= i+1) rarityStr += "★";
			else rarityStr  += "☆";
		}
		newList.transform.FindChild("level_label").GetComponent<UILabel>().text = rarityStr;
	}

	
	/// <summary>
	/// Cost starts at 80 plus 4 per id and is multiplied by 1.1025 per current level, then scaled
	/// by rarity and capped. For example, id 5 at level 2 gives 121.55, so 121 at one star, 364 at
	/// two (cap 6000) and 607 at three (cap 9999). A rarity outside 1 to 3 keeps the unscaled value
	/// with no cap.
	/// </summary>
	int LevelUpCost(int id , int lv){

		float value = 80;
		value += id * 4; //より一層可能にする。　総ダメージあげる。
		for(int i=0;i<lv;i++)
		{
	
			value = value *1.05f *1.05f;
		}
		if(Cdata.GetByID(id).rarity == 1) { // ★1;
			value = Mathf.Clamp(value,0,3000);
		}
		if(Cdata.GetByID(id).rarity == 2) { // ★2;
			value*=3.0f ;
			value = Mathf.Clamp(value,0,6000);
		}
		if(Cdata.GetByID(id).rarity == 3) { // ★3;
			value*=5.0f ;
			value = Mathf.Clamp(value,0,9999);
		}
		return Mathf.FloorToInt(value);
	}
	//ダイアログの呼び出し。
	
	public void UpParamPopUp(int _id)
	{
		// Runs after CallOK has raised the level, so level minus 1 gives the before values and the
		// current level the after values for military, attack and speed. The skill texts passed on
		// are the after-level ones.
		PopUpLevelUp.PopUPData src = new PopUpLevelUp.PopUPData();
		src.mil1 =""+ Cdata.GetBattleMilitary(_id , playerData.friend[_id-1] - 1);
		src.mil2 =""+ Cdata.GetBattleMilitary(_id, playerData.friend[_id-1]);
		src.attack1 = "" + Cdata.GetBattleAttack(_id, playerData.friend[_id-1] - 1);
		src.attack2 = "" + Cdata.GetBattleAttack(_id, playerData.friend[_id-1]);
		src.spd1 = "" + Cdata.GetBattleSpeed(_id, playerData.friend[_id-1] - 1);
		src.spd2 = "" + Cdata.GetBattleSpeed(_id, playerData.friend[_id-1] );
		int lv= playerData.friend[_id-1] ;
		string skill1 = skilldata.GetSkillText2(
			Cdata.character_data[_id-1].skill_type,
			skilldata.GetSkillEfffect(Cdata.character_data[_id-1].skill_type,lv-1,Cdata.character_data[_id-1].skill_effect),
			Cdata.character_data[_id-1].skill_time);
		string skill1_2 = skilldata.GetSkillText2(
			Cdata.character_data[_id-1].skill_type,
			skilldata.GetSkillEfffect(Cdata.character_data[_id-1].skill_type,lv,Cdata.character_data[_id-1].skill_effect),
			Cdata.character_data[_id-1].skill_time);
		string skill2 = skilldata.GetSkillText2(
			Cdata.character_data[_id-1].skill_type2,
			skilldata.GetSkillEfffect(Cdata.character_data[_id-1].skill_type2,lv-1,Cdata.character_data[_id-1].skill_effect2),
			Cdata.character_data[_id-1].skill_time2);
		string skill2_2 = skilldata.GetSkillText2(
			Cdata.character_data[_id-1].skill_type2,
			skilldata.GetSkillEfffect(Cdata.character_data[_id-1].skill_type2,lv,Cdata.character_data[_id-1].skill_effect2),
			Cdata.character_data[_id-1].skill_time2);
		src.skill1 = skill1_2;
		src.skill2 = skill2_2;
		// The popup data is stored before the dialog window is opened.
		Singleton<GameDataManagerN>.Instance.SetData<PopUpLevelUp.PopUPData>( src, GameDataManagerN.GAME_DATA_TAG.LEVELUP_DATA);
		Singleton<DialogN>.Instance.SetDialogWindow("PopUPLevelUp","PopUP_UI_Root","PopUP_Panel");
	}
}

/*
 * Switches between UI scenes: a request starts an additive load through FadeMan, and Update then
 * waits for the new scene's root object to appear before destroying the previous scene's root.
 * SelectSeenNo holds the current scene and OldSelectSeenNo the one to drop, both as rows of
 * SeenData, and Select marks a switch that is still in progress.
 */
using UnityEngine;

public class SeenSelectSysN : Singleton<SeenSelectSysN>
{

	public enum SEEN_DATA{
		MAINPAGE,
		SHOP_ITEM,
		SHOP_ITEMLIST,
		FRIEND_LIST,
		SHOP_BUY_COIN_LIST,
		SHOP_TYPELIST,
		FRIEND_LIST_SET,
		WORLDMAP_DIALOG,
		BATTLE,
		GAMEOVER,
		HISTORY,
		BATTLE_FRIEND_LIST,
		BATTLE_MAIN,
		CITY_MAIN,
		SHOP_MILITARY,
	}

	/// <summary>
	/// Aliases onto SEEN_DATA values, so they index the same rows: BATTLE is row 11 and STAGE_CLEAR
	/// row 9.
	/// </summary>
	public enum SEEN_TYPE{
		BATTLE = SEEN_DATA.BATTLE_FRIEND_LIST,
		STAGE_CLEAR = SEEN_DATA.GAMEOVER,
	}

	/// <summary>
	/// Rows follow SEEN_DATA order; column 0 is the scene to load, column 1 the name of its root
	/// GameObject, used to find it and to destroy it.
	/// </summary>
	string[,] SeenData = new string[15,2]{
		{"GameMain","GameMainUIRoot"},
		{"ShopItem", "ShopItem_UI_Root"},
		{"ShopItemListDiarog", "ShopItemList_UI_Root"},
		{"FriendListDiarog", "FriendList_UI_Root"},
		{"ShopBuyCoinList", "ShopBuyCoinList_UI_Root"},
		{"ShopTypeList", "ShopTypeList_UI_Root"},
		{"FriendListSet", "SetFriendList_UI_Root"},
		{"WorldMapDialog", "WorldMapDialog_UI_Root"},
		{"Battle", "Battle_UI_Root"},
		{"GameOver", "GameOver_UI_Root"},
		{"History", "History_UI_Root"},
		{"BattleFriendList", "BattleFriendList_UI_Root"},
		{"BattleTest", "BattleMain"},
		{"CityMain", "CityMainUIRoot"},
		{"ShopMilitaryforces", "ShopMilitaryforces_Root"},
	};


	string rootname = string.Empty;

	void Awake()
	{
		if (this != Instance)
		{
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		base.Awake ();
	}

	bool Select = false;
	int SelectSeenNo = 0;
	int OldSelectSeenNo = 0;

	void Update () {
		// Polled every frame because the additive load completes later; the old root is removed
		// only after the new one is found, so the old UI stays until its replacement exists.
		if(Select){
			//辞めるUIあるか
			GameObject obj = GameObject.Find(SeenData[SelectSeenNo,1]);
			
			//新規出ているなら削除
			if(obj != null){
				Logger.Log("生成されている" + SeenData[OldSelectSeenNo,1]);
				//前のやつ削除
				Destroy(GameObject.Find(SeenData[OldSelectSeenNo,1]));

				Select = false;
			}
		}
	}


	public void SelectSeen(int SeenNo){
		// A request for the scene already current, or one made while a switch is still pending, is
		// ignored.
		if(SelectSeenNo != SeenNo){
			if(!Select){
				OldSelectSeenNo = SelectSeenNo;
				SelectSeenNo = SeenNo;
				Select = true;
				Singleton<FadeMan>.Instance.LoadLevelAdditive( SeenData[SelectSeenNo,0], 0.5f );
			}
		}
	}

	/// <summary>
	/// This skips both guards of SelectSeen, so it can reload the current scene or override a
	/// pending switch; the scene shown before a pending switch stays the one to drop.
	/// </summary>
	public void ForcingSelectSeen(int SeenNo){
		if(!Select) OldSelectSeenNo = SelectSeenNo;
		SelectSeenNo = SeenNo;
		Select = true;

		Singleton<FadeMan>.Instance.LoadLevelAdditive( SeenData[SelectSeenNo,0], 0.5f );
	}

	/// <summary>
	/// Records the current scene without loading anything, so the next switch knows which root to
	/// destroy.
	/// </summary>
	public void InitSelectSeen(int SeenNo)
	{
		SelectSeenNo = SeenNo;
	}

	public int GetNowSeenNum(){
		return SelectSeenNo;
	}

}

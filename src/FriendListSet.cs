/*
 * Builds a list of the characters whose friendship value has reached the first skill threshold,
 * and lets the player put one of them into the party slot being edited or take it out. Start loads
 * the master tables, player data, friend-list data and icon sprites from the game data manager,
 * then calls SetList. SetList walks the characters from last to first and calls SetListFriend once
 * per qualifying character to create a row. Each row's set button is renamed to its character id
 * and calls OnButton_Back, which updates the slot, saves, clears the grid and builds it again. The
 * back button uses the same handler and is told apart by its name.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListSet : MonoBehaviour
{
	public GameObject I_PrefButton;
	public GameObject I_GridObj;
	public UIGrid I_Grid;

	/// <summary>
	/// Icon sprites, indexed directly by character id in SetListFriend.
	/// </summary>
	Sprite[] I_Sdata;

	PlayerData playerData;
	CharacterMaster Cdata;
	SkillMaster skilldata;
	ComboMaster comboMaster;
	/// <summary>
	/// Holds SetNo, the index of the party slot being edited; it is compared with the positions in
	/// playerData.member.
	/// </summary>
	FriendListDiarog.FriendListData data;

	//=========================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//=========================================================
	void Start () 
	{
		GameObject header = GameObject.Find("Header_Footre_UIRoot");
		header.GetComponent<Header_Footre>().SetHeaderBackGround(1);
		header.GetComponent<Header_Footre>().DeleteBelt();
		
		Cdata = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		skilldata = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		data = Singleton<GameDataManagerN>.Instance.GetData<FriendListDiarog.FriendListData>(GameDataManagerN.GAME_DATA_TAG.FRIENDDATA);
		// The sprite list is copied to an array once, and every row reads from it.
		I_Sdata = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();
        comboMaster = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);

        Logger.Log("-------------------------------------------------------");
        for (int i = 0; i < playerData.member.Length; i++)
        {
            Logger.Log("セットしているユニット:::"+i + "::::"+playerData.member[i]);
        }
        Logger.Log("-------------------------------------------------------");
		// SetList needs every field above already loaded.
		SetList();
	}

	//=========================================================
	/// <summary>
	/// フレームごとに更新
	/// </summary>
	//=========================================================
	void Update () 
	{
	
	}
	
	//=========================================================
	/// <summary>
	/// セットしているかどうかをチェック
	/// </summary>
	/// <param name="id">Identifier.</param>
	//=========================================================
	private int ChUnitData(int id)
	{	
        // Scans every slot and keeps the index of the last one holding id, or -1 when none does;
        // for example, member {3,0,7} with id 7 returns 2.
        int setnum = -1;
		for(int i = 0;i < playerData.member.Length;i++)
		{	
			if(playerData.member[i] == id)
			{
                setnum = i;
			}
		}
        return setnum;
    }
		
	//=========================================================
	/// <summary>
	/// 戻るボタンが押された時
	/// </summary>
	//=========================================================
    public void OnButton_Back()
    {
        // Presses during a scene fade are ignored.
        if (Singleton<FadeMan>.Instance.isFading) {
            return;
        }

		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

        Logger.Log("来てる");
		
		// The back button shares this handler, so it leaves for the city screen before its name
		// would be parsed as a number.
		if(UIButton.current.name == "BackButton")
		{
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.CITY_MAIN);
			return;
		}

        Logger.Log("OnButton_Back");
		
        // Set buttons are named with their character id in SetListFriend, so parsing the name
        // gives the id, and slot is where that character sits now.
        int slot = ChUnitData(int.Parse(UIButton.current.name));
        // Rows whose character sits in another slot have their button disabled, so here slot is
        // normally -1 or SetNo: pressing in the edited slot clears it to 0, and otherwise the
        // character is placed there and marked as new.
        if (slot == data.SetNo)
        {
			playerData.member[data.SetNo] = 0;
        }else{
            playerData.member[data.SetNo] = int.Parse(UIButton.current.name);
			playerData.newMember[data.SetNo] = true;
        }
		// Saved before the grid is rebuilt, so the rebuilt rows and the stored data agree.
		playerData.Save();

        foreach (Transform ui in I_GridObj.transform)
        {
			// The child named ShopItemList_Button stays; every other child is destroyed.
			if(ui.name != "ShopItemList_Button")
			{
            	Object.Destroy(ui.gameObject);
			}
        }

        // Destroy only takes effect at the end of the frame, so children are detached now;
        // otherwise UIGrid.Reposition would still lay out the old rows. The kept row goes back.
        Transform keep = I_GridObj.transform.FindChild("ShopItemList_Button");
        I_GridObj.transform.DetachChildren();
        if(keep != null) keep.parent = I_GridObj.transform;

        // Building the list again recomputes every row's set/unset flag from the changed member
        // array.
        SetList();
	}
	
	//=========================================================
	/// <summary>
	/// グリッドに友達リストを張り付ける処理
	/// </summary>
	//=========================================================
	private void SetList()
	{
		// This is the same SKILL_MASTER entry as skilldata; effect values come from this reference
		// and skill texts come from skilldata.
		SkillMaster skillMaster = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		
		int j = 0;
		for(int i = 0;i < Cdata.character_data.Count;i++)
		{
            // The index runs in reverse: with 5 characters, i 0..4 gives j 4..0, so the last
            // character's row is created first.
            j = Cdata.character_data.Count -1 - i; 
            // NGUI colour markup: [-] ends any earlier colour and [ffffff] makes the following
            // text white.
            string unit_col = "[-][ffffff]";
			// playerData.friend is indexed like character_data, and only characters at or above
			// FRIENDS_USE_SKILLS[0] get a row.
			if(playerData.friend[j] >= Singleton<GameDataManagerN>.Instance.FRIENDS_USE_SKILLS[0])
			{
                // スキルレベルの取得はそのキャラクターの友好度で取得する(other等をもらうと変化するため)
				int skill_lv = playerData.friend[j];
				// The friendship value is used as the skill level, combined with the base effect
				// of each of the two skills.
				int effect1 = skillMaster.GetSkillEfffect(Cdata.character_data[j].skill_type,skill_lv,Cdata.character_data[j].skill_effect); 
				int effect2 = skillMaster.GetSkillEfffect(Cdata.character_data[j].skill_type2,skill_lv,Cdata.character_data[j].skill_effect2);
				string skill_text = unit_col + "" + skilldata.GetSkillText2(Cdata.character_data[j].skill_type,effect1,Cdata.character_data[j].skill_time);
				string skill_text2 = unit_col + "" + skilldata.GetSkillText2(Cdata.character_data[j].skill_type2,effect2,Cdata.character_data[j].skill_time2);
            	//セットしているかのチェック
				int flag = 0;
				// flag 0 means not in any slot, 1 means in the edited slot and -1 means in another
				// slot; SetListFriend uses it to set the button and the marker sprite.
				int setnum = ChUnitData(Cdata.character_data[j].id);
            	if (setnum == -1)
            	{//そもそもセットしていない 			
               		flag = 0;
            	}else if(setnum == data.SetNo){
               		flag = 1;
            	}else{//違うところにセットしている
               		flag = -1;
            	}
                
				// have_text adds Clamp(friend,0,1), so any friendship of 1 or more adds one;
				// invites 2 with friend 5 shows "3". The stat getters take j+1 as a 1-based
				// character number, and combo-1 turns the 1-based combo number into a combo_data
				// index.
				SetListFriend(
				Cdata.character_data[j].name,
				 skill_text + "\n" + skill_text2 + "\n",
				"",
				Cdata.character_data[j].id,
				playerData.friend[j],
				//一緒にいれる人は、強制１
				"" + (playerData.friendInvate[j] + Mathf.Clamp(playerData.friend[j],0,1)),
				"" + Cdata.GetBattleMilitary(j+1,playerData.friend[j]),
				"" + Cdata.GetBattleAttack(j+1,playerData.friend[j]),
				"" + Cdata.GetBattleSpeed(j+1,playerData.friend[j]),
				Cdata.character_data[j].element,
				Cdata.character_data[j].lazer,
				comboMaster.combo_data[Cdata.character_data[j].combo -1].ToArray(),
                flag,
				Cdata.character_data[j].rarity
                );
			}
		}
		// Lays out all the rows once they have been added.
		I_Grid.Reposition();
	}
	
	//=========================================================
	/// <summary>
	/// グリッドに友達を張り付ける
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="skill_text">Skill_text.</param>
	/// <param name="coin">Coin.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="lv">Lv.</param>
	/// <param name="have_text">Have_text.</param>
	/// <param name="mil_text">Mil_text.</param>
	/// <param name="attack_text">Attack_text.</param>
	/// <param name="speed_text">Speed_text.</param>
	private void SetListFriend(string name,
		string skill_text,
		string coin,
		int id,
		int lv,
		string have_text,
		string mil_text,
		string attack_text,
		string speed_text,
		int element,
		int lazer,
		int[] combo,
        int showflg,
		int rality)
	{
		// Each call clones the row template and activates the clone, so it shows even if the
		// template is inactive.
		GameObject prefab = Object.Instantiate(I_PrefButton) as GameObject;
        prefab.SetActive(true);
		//親子付け
		prefab.transform.parent = I_GridObj.transform;
        // Position and scale are reset after parenting, so the grid alone decides the layout.
        prefab.transform.localPosition = new Vector3(0,0,0);
        prefab.transform.localScale = new Vector3(1f,1f,1f); 
		//名前の張り付け
		prefab.transform.FindChild("name_Label").GetComponent<UILabel>().text = name + " Lv." + lv ;
		prefab.transform.FindChild("skill_Label").GetComponent<UILabel>().fontSize = 20;
		prefab.transform.FindChild("skill_Label").GetComponent<UILabel>().text = skill_text;
		prefab.transform.FindChild("have_Label").GetComponent<UILabel>().text = have_text;
		prefab.transform.FindChild("mil_Label").GetComponent<UILabel>().text = mil_text;
		prefab.transform.FindChild("attack_Label").GetComponent<UILabel>().text = attack_text;
		prefab.transform.FindChild("speed_Label").GetComponent<UILabel>().text = speed_text;
		
		// element and lazer are 1-based and must be 1 to 3: element 2 picks "icon_element_go".
		string[] elementName = {"icon_element_gi","icon_element_go","icon_element_shoku"};
		string[] lazerName = {"icon_attack_word_01","icon_attack_word_02","icon_attack_word_03"};
		
		Sprite elementSprite = Singleton<SpriteMan>.Instance.GetSprite("UI/UIAtlas2",elementName[element - 1],true);
		Sprite spLaser = Singleton<SpriteMan>.Instance.GetSprite("UI/UIAtlas2",lazerName[lazer - 1],true);
		
		prefab.transform.FindChild("Element").GetComponent<UI2DSprite>().sprite2D = elementSprite;
		prefab.transform.FindChild("BomboParent/Center").GetComponent<UI2DSprite>().sprite2D = spLaser;
		
		//かかるかどうかをチェック
		for(int i = 0;i < combo.Length;i++)
		{	
			bool active = false;
			// A combo entry above 0 shows slot BomboParent/(i+1); a slot missing from the prefab
			// is skipped, so combo may hold more entries than there are slots.
			if(combo[i] > 0)
			{
				active = true;
			}
			Transform comboSlot = prefab.transform.FindChild("BomboParent/" + (i+1));
			if(comboSlot != null)
			{
				comboSlot.gameObject.SetActive(active);
			}
		}
		
		//画像の張り付け
		UI2DSprite ui2d = prefab.transform.FindChild("Image2_2DSprite").gameObject.GetComponent<UI2DSprite>();
		// id is used directly as the sprite index, so every listed id must be below the sprite
		// count.
		ui2d.sprite2D = I_Sdata[id];
		 //選択ボタンの張り付け
		GameObject button = prefab.transform.FindChild("SetButton").gameObject;
		// The handler is bound by method name, and the button takes the id as its name so that
		// OnButton_Back can parse it.
		EventDelegate clickEvent = new EventDelegate(this,"OnButton_Back");
		button.GetComponent<UIButton>().onClick.Add (clickEvent);
		button.name = "" + id;
		//まだいれれるかどうか

        if(showflg == 1)
        {
            button.GetComponent<UIButton>().isEnabled = true;
			prefab.transform.FindChild("Limit01Sprite").gameObject.SetActive(true);
        }else if(showflg == 0)
        {
            button.GetComponent<UIButton>().isEnabled = true;
			prefab.transform.FindChild("Limit01Sprite").gameObject.SetActive(false);
        }else if(showflg == -1)
        {
            button.GetComponent<UIButton>().isEnabled = false;
			prefab.transform.FindChild("Limit01Sprite").gameObject.SetActive(false);
        }

        //レアリティの張り付け
        string rare = "";
        // Rarity is drawn as three stars, filled up to the rarity: rality 2 gives ★★☆, and
        // anything above 3 gives three filled stars.
        for(int i = 0; i < 3 ; i++){
            if(rality >= i + 1){
                rare += "★";
            }else{
                rare += "☆"; 
            }
        }
        prefab.transform.FindChild("level_label").GetComponent<UILabel>().text = rare; 
    }
}

/*
 * Runs the sortie screen, where the player picks up to three characters, assigns each a troop
 * count and launches the battle. Start loads master and player data from the GameDataManagerN
 * singleton and builds the card list. Every card's button and the back button call OnButton_Back,
 * which either leaves the screen or toggles a selection. A new pick opens a troop popup, and its
 * OK callback CallSetMilFinish adds the pick to selectList. After each change, useMil is
 * recomputed and the list is rebuilt, so card states match the remaining troops. OnButtonStart
 * turns selectList and the stage's enemy table into BattleData, deducts the troops, saves and
 * switches scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleFriendList : MonoBehaviour
{
	/// <summary>
	/// 使用できる最低の兵力の値
	/// </summary>
	public static int MIN_MIL = 10;

	/// <summary>
	/// 選択できるキャラ最大数
	/// </summary>
	public static int CHARA_SELECT_MAX = 3;

	
	//キャラクターテンプレート
	public GameObject I_PrefButton;
	public GameObject I_GridObj;
	public UIGrid I_Grid;

	//画像
	public Sprite[] I_Sdata;

	//文字列の用意
	public UILabel I_HaveMilitary;
	public UILabel I_UseMilitary;

	//スクロール用
	public UIScrollView scroll_view;

	private PlayerData playerData;
	private CharacterMaster Cdata;
	private SkillMaster skilldata;
	private ComboMaster comboMaster;

	// 選択されたキャラのリスト
	private List<SelectCharacter> selectList = new List<SelectCharacter>();
	// 使用されてるミルの総数
	private int useMil = 0;

	// Use this for initialization
	void Start()
	{
		GameObject uiRoot = GameObject.Find("Header_Footre_UIRoot");
		uiRoot.GetComponent<Header_Footre>().SetHeaderBackGround(1);
		uiRoot.GetComponent<Header_Footre>().DeleteBelt();

		// キャラクター全般のデータ
		Cdata = Singleton<GameDataManagerN>.Instance.GetData< CharacterMaster >(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		// スキルのデータ
		skilldata = Singleton<GameDataManagerN>.Instance.GetData< SkillMaster >(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		// プレイヤーのデータ
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		
		// キャラクターの画像
		I_Sdata = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();

		// コンボ
		comboMaster = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
		
		//兵力数
		I_HaveMilitary.text = "所持兵力数:"+ playerData.Mil;
		I_UseMilitary.text = "使用兵力数:" + 0;
		
		Logger.Log ("-------------------------------------------------------");
		for(int i = 0; i < playerData.member.Length; i++){
			Logger.Log ("セットしているユニット:::" + i + "::::" + playerData.member[ i ]);
		}
		Logger.Log ("-------------------------------------------------------");
		
		SetList ();
	}
	
	// Update is called once per frame
	void Update()
	{

	}



	//編成中ユニットかどうかチェック
	int ChUnitData(int id){

		// Returns the slot index of id in playerData.member, or -1 if it is absent. With duplicate
		// ids the last matching slot wins, because the loop does not stop early.
		int ret = -1;

		for(int i =0; i < playerData.member.Length;i++){
			if(playerData.member[i] == id){
				ret = i;
			}
		}

		return ret;
	}

	
	//************************************************************
	//ボタンイベント
	//************************************************************
	//バックボタン
	public void OnButton_Back()
	{
		// Taps during a fade do nothing, so input is ignored while a scene transition runs.
		if (Singleton<FadeMan>.Instance.isFading) return;

		Singleton<SoundMan>.Instance.PlaySE("OK", 1f);

		Logger.Log ("来てる");
		// One handler serves both the back button and every card button. SetListFriend names each
		// card button with its character id, so any other button name must parse as an integer or
		// int.Parse throws.
		if(UIButton.current.name == "BackButton") {
			//城返る
			Singleton<SeenSelectSysN>.Instance.SelectSeen ((int)SeenSelectSysN.SEEN_DATA.WORLDMAP_DIALOG);
		} else {		
			Logger.Log ("OnButton_Back");
			// ユニットNoを取得
			int id = int.Parse( UIButton.current.name );

			bool isNew = true;
			// 同一キャラIDだった場合は配列の値を初期化（選択解除）
			foreach(SelectCharacter character in selectList){
				// A second tap on a selected card removes it. The break ends the loop right after
				// Remove, so the foreach does not continue over the changed list.
				if( character.id == id && selectList.Contains(character) ){
					selectList.Remove(character);
					isNew = false;
					break;
				}
			}
			// A new pick opens the popup only while fewer than CHARA_SELECT_MAX are chosen.
			// Otherwise, as after a deselect, the handler just refreshes the totals and the list.
			if( isNew && selectList.Count < CHARA_SELECT_MAX )
			{
				// キャラの配置に必要なミル
				CharacterMaster cMaster = Singleton<GameDataManagerN>.Instance.GetData< CharacterMaster >( GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER );

				int restMil = playerData.Mil - useMil; // 残りのミルの量
				// The popup's upper limit is the character's troop cap at its current level, cut
				// down to the remaining troops. With 100 owned, 70 in use and a cap of 50, restMil
				// is 30 and mil is 30. A negative remainder clamps to 0. friend is indexed by id -
				// 1.
				int mil = Mathf.Clamp(restMil, 0, cMaster.GetBattleMilitary(id, playerData.friend[id-1])); // 選択できるミルの上限 

				Debug.Log("-------------------------------------------------------------");
				Debug.Log(" restMil : " + restMil);
				Debug.Log(" mil : " + mil);
				Debug.Log(" playerData.friend[id] : " + playerData.friend[id-1]);
				Debug.Log(" 現在レベルのキャラの最大兵力 : " + cMaster.GetBattleMilitary(id, playerData.friend[id-1]));
				Debug.Log("-------------------------------------------------------------");

				// ミル選択ポップアップのデータを作る
				PopUpSetMil.SetMilData popData = new PopUpSetMil.SetMilData();
				popData.id = id; // キャラのID
				popData.mil = MIN_MIL; // 最低ミル量
				popData.milMax = mil; // 最大ミル量
				// CallSetMilFinish later reads this same MIL_DATA entry to get the id and the
				// chosen amount.
				Singleton<GameDataManagerN>.Instance.SetData<PopUpSetMil.SetMilData>( popData, GameDataManagerN.GAME_DATA_TAG.MIL_DATA );

				// ミル選択ポップアップを開く
				PopUP.PopUPData uiData = new PopUP.PopUPData();
				uiData.TypeFlg = 2;//ボタン有り
				uiData.title = "兵力選択";
				uiData.text = " ";
				// Only OK has a callback, so a character joins selectList only through
				// CallSetMilFinish.
				uiData.Ok = new PopUP.CallOKButton(CallSetMilFinish);
				uiData.Ng = null;
				Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(uiData, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
				
				//共通ダイアログを表示
				Singleton<DialogN>.Instance.SetDialogWindow("PopUpSetMil", "PopUpSetMil_UI_Root", "PopUpSetMil_Panel");
			}
			else
			{
				SetHeadParam();
				ResetList();
			}
		}
	}

	// 配置キャラの登録
	private void CallSetMilFinish()
	{
		PopUpSetMil.SetMilData popData = Singleton<GameDataManagerN>.Instance.GetData<PopUpSetMil.SetMilData>(GameDataManagerN.GAME_DATA_TAG.MIL_DATA);
		int id = popData.id; // キャラのID
		// No range check happens here; the amount goes into selectList exactly as read from
		// MIL_DATA.
		int mil = popData.mil; // 設定したミル量

		// リストに登録
		selectList.Add( new SelectCharacter(id, mil) );

		SetHeadParam();
		ResetList ();
	}

	void ResetList(){
		// Destroy takes effect only at the end of the frame, so DetachChildren pulls the old cards
		// out of the grid before SetList adds new ones and Reposition lays them out.
		foreach(Transform child in I_GridObj.transform){
			if(child.name != "ShopItemList_Button"){
				Destroy(child.gameObject);
			}

		}

		I_GridObj.transform.DetachChildren();

		SetList ();
	}

	private void SetHeadParam()
	{
		// useMil is rebuilt from scratch as the sum over selectList, so it stays correct after
		// both adds and removes.
		int mil = 0; // 使用してるミル
		foreach( SelectCharacter character in selectList )
		{
			mil += character.mil;
		}
		useMil = mil;
		I_UseMilitary.text = "使用兵力数:" + useMil;
	}

	void SetList(){


		int[] skills = Singleton< GameDataManagerN >.Instance.FRIENDS_USE_SKILLS;		
		SkillMaster skillMaster = Singleton<GameDataManagerN>.Instance.GetData< SkillMaster >(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		CharacterMaster charaMaster = Singleton<GameDataManagerN>.Instance.GetData< CharacterMaster >(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);


		int index = 0;
		// Cards are built from the last character to the first. playerData.friend holds each
		// character's level in the same order as character_data.
		for(int i = 0; i < Cdata.character_data.Count ;i++){
			//値反転
			index = Cdata.character_data.Count -1 -i;
			//仮宣言

			bool isLimit = false;
			// Each skill line is prefixed with NGUI color markup that closes any open color and
			// switches to white.
			string add = "[-][ffffff]";

			// Only characters whose level is at least skills[0] appear in the list.
			if(playerData.friend[index] >= skills[0]){
				// すでに編成されたキャラかどうか
				int retFlg = ChUnitData(Cdata.character_data[index].id);
				// Characters already in playerData.member are left out entirely, so retFlg is
				// always -1 past this point.
				if(retFlg != -1){
					continue;
				}

				int level = playerData.friend[index];
				//変数に情報を格納していく
				int skilleffect = skillMaster.GetSkillEfffect(Cdata.character_data[index].skill_type, level, Cdata.character_data[index].skill_effect);
				int skilleffect2 = skillMaster.GetSkillEfffect(Cdata.character_data[index].skill_type2, level, Cdata.character_data[index].skill_effect2);
				
				//表示する特殊文
				string skill1 = add + "" + skilldata.GetSkillText2(Cdata.character_data[index].skill_type, skilleffect, Cdata.character_data[index].skill_time);
				string skill2 = add + "" + skilldata.GetSkillText2(Cdata.character_data[index].skill_type2, skilleffect2, Cdata.character_data[index].skill_time2);


				//被り防止
				int chVal = 0;
				bool isNew = true;
				foreach(var chk in selectList)
				{
					if(Cdata.character_data[index].id == chk.id)
					{
						isNew = false;
					}
				}

				//含まれていなかったら
				if(retFlg == -1){
					// 使用するミルが規定以下だったらメッセージを表示させない						
					int mil = playerData.Mil - useMil; // 残りのミルの量
					if(isNew)
					{
						if(mil < MIN_MIL){
							chVal = 3;
						}else{
							chVal = 0;
						}
					}
					else
					{
						chVal = 1;
					}					
				}


				Debug.Log("retflg : " + retFlg);
				// The owned count adds 1 when the level is above 0 (Clamp to 0..1). Battle stats
				// are looked up by index + 1, matching the id - 1 indexing used elsewhere. The
				// combo row is combo - 1, since combo ids start at 1.
				SetListFriend(Cdata.character_data[index].name,
				              skill1 + "\n" + skill2 + "",
				              "",
				              Cdata.character_data[index].id,
				              playerData.friend[index],
				              "" + (playerData.friendInvate[index] + Mathf.Clamp(playerData.friend[index],0,1)),
				              "" + Cdata.GetBattleMilitary(index + 1,playerData.friend[index]),
				              "" + Cdata.GetBattleAttack(index + 1, playerData.friend[index]),
				              "" + Cdata.GetBattleSpeed(index + 1, playerData.friend[index]),
				              Cdata.character_data[index].element,
				              Cdata.character_data[index].lazer,
				              comboMaster.combo_data[Cdata.character_data[index].combo - 1].ToArray(),
				              chVal,
				              Cdata.character_data[index].rarity
				              );
			}
		}
		// After each rebuild, Reposition lays out the new cards and ResetPosition returns the
		// scroll view to its start.
		I_Grid.Reposition();
		scroll_view.ResetPosition();
	}


	//武将のリスト作
	void SetListFriend(string name,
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
	                   int rality
	                   )
	{		
		
		GameObject case_obj = (GameObject)GameObject.Instantiate (I_PrefButton);
		case_obj.SetActive (true);
		case_obj.transform.parent = I_GridObj.transform;
		case_obj.transform.localPosition = new Vector3 (0, (int.Parse (attack_text)), 0);
		case_obj.transform.localScale = new Vector3 (1, 1, 1);


		//---------------------------------------------------------
		//文字列の表示
		case_obj.transform.FindChild ("name_Label").GetComponent<UILabel>().text = name + " Lv." + lv;

		//説明分を表示
		case_obj.transform.FindChild ("skill_Label").GetComponent<UILabel>().fontSize = 20;
		case_obj.transform.FindChild ("skill_Label").GetComponent<UILabel>().text = skill_text;


		//所持数を表示
		case_obj.transform.FindChild ("have_Label").GetComponent<UILabel>().text = have_text;
		
		//必要兵力を表示
		case_obj.transform.FindChild ("mil_Label").GetComponent<UILabel>().text = mil_text;

		//攻撃力を表示
		case_obj.transform.FindChild ("attack_Label").GetComponent<UILabel>().text = attack_text;

		//スピードを表示
		case_obj.transform.FindChild ("speed_Label").GetComponent<UILabel>().text = speed_text;
		//---------------------------------------------------------



		//---------------------------------------------------------
		//表示するスプライト
		string[] attribute = { "icon_element_gi", "icon_element_go", "icon_element_shoku" };
		//追加する文字列		
		string[] lasertxt = {"icon_attack_word_01", "icon_attack_word_02", "icon_attack_word_03"};
				
		//属性記号を表示
		// element and lazer are 1-based and must be 1 to 3 to index these arrays.
		Sprite elementSprite = Singleton<SpriteMan>.Instance.GetSprite ("UI/UIAtlas2", attribute [element - 1], true);
		Sprite laserSprite = Singleton<SpriteMan>.Instance.GetSprite ("UI/UIAtlas2", lasertxt [lazer - 1], true);
		case_obj.transform.FindChild ("Element").GetComponent<UI2DSprite>().sprite2D = elementSprite;
		case_obj.transform.FindChild ("BomboParent/Center").GetComponent<UI2DSprite>().sprite2D = laserSprite;


		//コンボを表示		
		for(int i = 0; i < combo.Length;i++){

			bool flg = false;
			if(combo[i] > 0){
				flg = true;
			}

			Transform obj = case_obj.transform.FindChild ("BomboParent/" + (i + 1));
			if(obj != null){
				obj.gameObject.SetActive(flg);
			}
		}



		//画像		
		UI2DSprite image = case_obj.transform.FindChild ("Image2_2DSprite").gameObject.GetComponent<UI2DSprite> ();
		// I_Sdata is indexed by the raw id, unlike the id - 1 indexing into character_data.
		image.sprite2D = I_Sdata [id];

		//クリックできるやつ		
		GameObject button = case_obj.transform.FindChild ("BattleButton").gameObject;		
		// Every card button calls OnButton_Back, and the line below names it with the id so the
		// handler can tell which card was tapped.
		EventDelegate clickEvent = new EventDelegate (this, "OnButton_Back");
		button.GetComponent<UIButton> ().onClick.Add (clickEvent);
		//名前の設定
		button.name = "" + id;
		//---------------------------------------------------------

		if(showflg == 0){

		}else if(showflg == 1){
			case_obj.transform.FindChild ("Limit03Sprite").gameObject.SetActive (true);
		}else if(showflg == 3){
			button.GetComponent<UIButton> ().isEnabled = false;
			case_obj.transform.FindChild ("Limit02Sprite").gameObject.SetActive (true);
		}


		string rarityStr = string.Empty;
		
		// Rarity prints as three stars, filled up to the rarity: rarity 2 gives ★★☆, and any value
		// above 3 still shows three filled stars.
		for (int i = 0; i < 3; ++i)
		{
			if ( rality >= i + 1)
			{
				rarityStr += "★";
			}
			else
			{
				rarityStr += "☆";
			}
		}
		case_obj.transform.FindChild ("level_label").GetComponent<UILabel>().text = rarityStr;

	}

	//出撃スタートの時
	public void OnButtonStart () {

		// With nothing selected, a one-button notice is shown and the screen stays.
		if (selectList.Count == 0) {
			PopUP.PopUPData uidata = new PopUP.PopUPData();
			uidata.TypeFlg = 1;
			uidata.title = string.Empty;
			uidata.text = "武将が一人も選択されていません。";
			uidata.Ok = null;
			uidata.Ng = null;
            CommonN.ShowDialog(uidata);
            return;			
		}else{
			//バトルデータ取得
			BattleData BData = Singleton<GameDataManagerN>.Instance.GetData<BattleData >(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
			//データ取得			
			CharacterMaster Cdata = Singleton<GameDataManagerN>.Instance.GetData< CharacterMaster >
				(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);

			SkillMaster skilldata = Singleton<GameDataManagerN>.Instance.GetData< SkillMaster >
				(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);

			// 攻撃力アップスキルの効果量
			float effect = 0f;
			// The attack-up effect is summed over the party in playerData.member, not over
			// selectList. Empty slots with id 0 or below are skipped.
			foreach( int id in playerData.member ) 
			{
				if(id <= 0) continue;
				CharacterData fData = Cdata.character_data[id - 1];
				CharacterMaster.CharacterSkillData[] skillData = Cdata.GetCharactersSkills( new int[]{ fData.id });
				effect += skilldata.GetBattleSkillEffect( BData.world_data.area_id, skillData );
				Debug.Log("effect:"+effect);
			}
			
			//キャラ生成
			string dbg = string.Empty;
			int mil = 0; // ミルの合計値
			List<BattleData.BattlePlayerData> data = new List<BattleData.BattlePlayerData>();
			foreach( SelectCharacter playerMember in selectList )
			{
				CharacterData fData = Cdata.character_data[playerMember.id - 1];

				BattleData.BattlePlayerData player = new BattleData.BattlePlayerData();
				//---------------------------------------
				player.id = fData.id;
				player.name = fData.name;
				player.mil = playerMember.mil;
				player.combo = fData.combo;
				player.lazer = fData.lazer;
				player.speed = Cdata.GetBattleSpeed(player.id, playerData.friend[player.id - 1]);
				int attack = Cdata.GetBattleAttack(player.id, playerData.friend[player.id - 1]);
				// Final attack adds effect percent of the base plus ls_lv tenths of it, each part
				// rounded down: base 100, effect 0 and ls_lv 3 give 100 + 0 + 30 = 130.
				player.attack = attack + (int)(attack * effect * 0.01f) + ((attack * playerData.ls_lv) / 10);
				dbg += "attack:" + attack + "(int)(attack * effect ):" + (int)(attack * effect) + "( attack * playerData.ls_lv / 10 ):" + ((attack * playerData.ls_lv) / 100) +"\n";
				player.element = fData.element;
				data.Add(player);
				mil += playerMember.mil; // 兵力を増やす
			}
			Debug.Log( "dbg:"+effect );
			Debug.Log( "----------------------------------------\n" + dbg + "\n----------------------------------------" );
			// 兵力を減らす
			playerData.Mil -= mil;
			playerData.Save();

			BData.players = data.ToArray();

			//敵データ生成
			List<BattleData.BattlePlayerData > ene = new List<BattleData.BattlePlayerData>();
			
			CharacterData enemyBase;
			
			//-------------------------------------------
			//敵データ生成
			WorldMaster.WorldData wdat = BData.world_data;//敵データ取得

			//各パラメーター
			int[] enemy = {wdat.enemy1_id, wdat.enemy2_id, wdat.enemy3_id,
				wdat.enemy4_id, wdat.enemy5_id, wdat.enemy6_id}; 
			int[] enemyC = {wdat.enemy1_combo_id, wdat.enemy2_combo_id, wdat.enemy3_combo_id,
				wdat.enemy4_combo_id, wdat.enemy5_combo_id, wdat.enemy6_combo_id};                               
			// The stage's single enemy_attack value fills both the speed and the attack of every
			// enemy below.
			int[] enemya = {wdat.enemy_attack, wdat.enemy_attack, wdat.enemy_attack,
				wdat.enemy_attack, wdat.enemy_attack, wdat.enemy_attack};	
			int[] enemyl = {wdat.enemy1_lazer, wdat.enemy2_lazer, wdat.enemy3_lazer,
				wdat.enemy4_lazer, wdat.enemy5_lazer, wdat.enemy6_lazer} ;


			//敵がどこまで楽するのかの調整。2013/06/04
			//敵の人数を取得
			int enemyCount = 0;
			// Counts nonzero enemy ids; the loop below then takes the first enemyCount slots in
			// order.
			foreach(int i in enemy){
				if(i != 0){
					enemyCount++;
				}
			}

			// player_rem starts as the total troops sent with the selected characters.
			BData.player_rem = mil;

			for(int i = 0; i < enemyCount; i++){
				//値取得
				enemyBase = Cdata.character_data[enemy[i] - 1];//敵の基本情報を取ってくる
				//-------------------------------------------
				//データ生成
				BattleData.BattlePlayerData enemyData = new BattleData.BattlePlayerData();
				// The stage's remaining troops from GetRemMilitaly are split evenly and clamped to
				// at least 1. For example, 1000 over 3 enemies gives 333 each.
				int mil2 = playerData.GetRemMilitaly(wdat.id, wdat.mil);

				enemyData.id = enemy[i];
				enemyData.name = enemyBase.name;
				enemyData.mil = Mathf.Clamp(mil2 / enemyCount, 1, 999999);
				enemyData.combo = enemyC[i];
				enemyData.lazer = enemyl[i];
				enemyData.speed = enemya[i];
				enemyData.attack = enemya[i];
				enemyData.element = enemyBase.element;
				ene.Add(enemyData);

				//-------------------------------------------
			}	

			//上のループでセットしたので、ここで格納
			BData.enemys = ene.ToArray();
			//-------------------------------------------

			Singleton<GameDataManagerN>.Instance.SetData<BattleData >(BData, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
			//戦闘
			Singleton<SeenSelectSysN>.Instance.SelectSeen ((int)SeenSelectSysN.SEEN_DATA.BATTLE_MAIN);
		}
	}

	// 選択されたキャラのクラス
	public class SelectCharacter
	{
		public int id; // キャラのID
		public int mil; // 配置したミル数

		public SelectCharacter( int _id, int _mil )
		{
			this.id = _id;
			this.mil = _mil;
		}
	}

}

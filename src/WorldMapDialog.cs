/*
 * Drives the world map screen. Start builds one map sprite and one clickable point per saved
 * position, and it opens the battle result dialog when a finished battle has left its data
 * flagged. The selected page, nowPage, is a 1-based index into the world master list. ChangeMap
 * redraws the enemy icons, combo markers, title sprite, clear mark and progress figure for that
 * page, then saves the page number. While btn_cover is set, every button handler returns early;
 * ShowResultDialog clears it, and after a clear the result popup can chain into a review prompt or
 * an interstitial ad.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ワールドマップダイアログ
/// </summary>
[AddComponentMenu("MyScript/SceneMain/WorldMap")]
public class WorldMapDialog : MonoBehaviour {

	/// <summary>
	/// 現在選んでいるワールドステージ画像
	/// </summary>
	public static string WORLD_SELECT_STAGE = "WorldmapSelect";

	/// <summary>
	/// 基礎達成率
	/// </summary>
	public static readonly int	BASE_MAX_RATE = 95;

	/// <summary>
	/// 勝ち演出
	/// </summary>
	public static readonly string	FLASH_WIN = "win";
	/// <summary>
	/// 敗北演出
	/// </summary>
	public static readonly string	FLASH_LOSE = "lose";
	/// <summary>
	/// クリア演出
	/// </summary>
	public static readonly string	FLASH_CLEAR = "clear";
	/// <summary>
	/// 引き分け演出
	/// </summary>
	public static readonly string	FLASH_DRAW = "finish";
	/// <summary>
	/// 最終クリア演出
	/// </summary>
	public static readonly string	FLASH_GAME_CLEAR = "gameclear";





	public UIScrollView	scrollView;
	public GameObject	stageMap;
	public GameObject	stagePoint;

	public Transform	stageMapParent;
	public Transform	stagePointParent;

	public Transform	stagePage;

	public UIButton		startButton;

	public DigitsAction	digitsAction;

	public UI2DSprite	ClearSprite;

	public Transform	EnemyIconParent;

	public UI2DSprite	TitleNameSprite;


	private PlayerData	playerData;
	private WorldMaster	world_master;
	private Sprite[]	mapSprites;
	private Sprite[]	titleSprites;

	/// <summary>
	/// Both lists are filled in save-data order, so index n belongs to the nth world master entry.
	/// SetMapSpriteAnimation relies on index page minus 1.
	/// </summary>
	private List<AnimationComponentN>	stageMapAnims = new List<AnimationComponentN>();
	private List<AnimationComponentN>	stagePointAnims = new List<AnimationComponentN>();


	// ページ
	private int	nowPage = 0;
	// 表示可能なページ数
	private int	show_stage = 1;
	// クリアしたページ数
	private int	clear_stage = 0;

	/// <summary>
	/// Set while a battle result is pending, so the map ignores input until ShowResultDialog runs.
	/// </summary>
	private bool	btn_cover;

	private Vector3	workVec = new Vector3(0, 0, 0);



	private void	Awake()
	{
		GameObject	header = GameObject.Find("Header_Footre_UIRoot");
		header.GetComponent<Header_Footre>().SetHeaderBackGround(1);
		header.GetComponent<Header_Footre>().DeleteBelt();
		header.GetComponent<Header_Footre>().SetButtonFlag(true);
		header.GetComponent<Header_Footre>().PlayParam();
	}

	private void	OnEnable() { }

	// Use this for initialization
	private void	Start()
	{
		BattleData	ret_data = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);

		// 戦闘結果表示チェック
		bool	resultFlg = false;
		// set_flg marks data left by a battle. Clearing it and writing the data back keeps the
		// result from showing again the next time this screen opens.
		if (ret_data.set_flg)
		{
			resultFlg = true;
			btn_cover = true;

			// リザルトリザルト情報を設定
			ret_data.set_flg = false;
			BattleResult.BattleResultData	result_data = new BattleResult.BattleResultData();
			result_data.callFlash = new BattleResult.CallResultFinish(CallResultFlash);
			// A turn-out ending (FINISH) skips the result popup and goes to the stage clear scene
			// via CallGameOver; every other ending finishes in CallResultFinish.
			if (ret_data.clear_flg != (int)BattleMain.STATE.FINISH)
			{
				result_data.callFinish = new BattleResult.CallResultFinish(CallResultFinish);
			}
			else
			{
				result_data.callFinish = new BattleResult.CallResultFinish(CallGameOver);
			}
			Singleton<GameDataManagerN>.Instance.SetData<BattleResult.BattleResultData>(result_data, GameDataManagerN.GAME_DATA_TAG.BATTLE_RESULT);
			Singleton<DialogN>.Instance.SetDialogWindow("BattleResult", "BattleResult_UI_Root", "BattleResult_Panel");


			Singleton<GameDataManagerN>.Instance.SetData<BattleData>(ret_data, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);

			// バトル遷移後BGMを止める
			Singleton<SoundMan>.Instance.StopBGM();
		}


		mapSprites = Resources.LoadAll<Sprite>("World/WorldMapAtlas");
		titleSprites = Resources.LoadAll<Sprite>("World/WorldNameAtlas1");
        // iconSprites is indexed directly by enemy character id in ChangeMap, so it needs an entry
        // at every id used by the world master.
        iconSprites = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();


		// ワールドの保存データを取得
		WorldMapPos	pos_data = Singleton<SaveDataN>.Instance.LoadData<WorldMapPos>(SaveDataN.DATA_TAG.WORLDMAP_POS, false, string.Empty);
		world_master = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);

		// プレイヤーのデータ取得
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

		// マップを表示
		for (int cnt = 0; cnt < pos_data.map_pos.Count; cnt++)
		{
			// ステージIDを取得
			int	stage_id = world_master.world_data[cnt].place_id;


			// 座標を保存データから取得
			WorldMapPos.MapPos	mappos = pos_data.map_pos[stage_id - 1];
			// Place ids are 1-based, hence the index stage_id - 1. Saved coordinates are shifted
			// into local space: x is moved right by 10 and y is flipped around 281. Example: a
			// saved position of (100, 50) becomes (110, 211).
			Vector3	v = new Vector3(10 + mappos.x, 281 - (mappos.y + 20), 0);
			GameObject	stagemap = CreateObject(stageMapParent, stageMap, v, stage_id);
			UI2DSprite	sprite = stagemap.GetComponent<UI2DSprite>();
			// The sprite name pads the id to two digits, so stage 3 looks for map_03.
			Sprite	border_sprite = CommonN.SerchSpriteByName(mapSprites, "map_" + string.Format("{0:D2}", stage_id));
			sprite.sprite2D = border_sprite;
			CommonN.SetDimensions(sprite, 1.0f);
			AnimationComponentN	anim = stagemap.GetComponent<AnimationComponentN>();
			anim.SetNowIsDefault();
			stageMapAnims.Add(anim);
		}

		// ポイントを表示
		for (int cnt = 0; cnt < pos_data.icon_pos.Count; cnt++)
		{

			// ステージIDを取得
			int	stage_id = world_master.world_data[cnt].place_id;

			// 座標を保存データから取得
			WorldMapPos.IconPos	iconpos = pos_data.icon_pos[stage_id - 1];
			// Points use the same transform with a 40 offset in place of 20, so a saved (100, 50)
			// point sits at (110, 191).
			GameObject	stagepoint = CreateObject(stagePointParent, stagePoint, new Vector3(10 + iconpos.x, 281 - (iconpos.y + 40), 0), stage_id);
			stagePointAnims.Add(stagepoint.GetComponent<AnimationComponentN>());

			UIButton	button = stagepoint.GetComponent<UIButton>();
			EventDelegate	clickEvent = new EventDelegate(this, "OnClickButton");
			button.onClick.Add(clickEvent);
			// The button name carries the 1-based page number, which OnClickButton parses back
			// into nowPage.
			button.name = "" + (cnt + 1);

			// クリアしていないなら押せないようにする
			int	clearstage = playerData.GetClearStage();
			// Points up to and including index clearstage stay clickable. With 2 stages cleared,
			// pages 1 to 3 can be picked, so the next uncleared stage is open.
			if (clearstage < cnt) {
				BoxCollider	bc = stagepoint.GetComponent<BoxCollider>();
				bc.enabled = false;
			}
		}

		// ページ番号を調整
		clear_stage = playerData.GetClearStage();
		// Both values are capped at the number of worlds. With 4 worlds and 4 cleared, the page is
		// 4 rather than 5, which keeps world_data indexing in range.
		show_stage = clear_stage + 1;
		if (show_stage > world_master.world_data.Count) show_stage = world_master.world_data.Count;
		int	start_stage = clear_stage + 1;
		if (start_stage > world_master.world_data.Count) start_stage = world_master.world_data.Count;
		nowPage = start_stage;
		// ChangeMap already calls SetMapSpriteAnimation, so the call after it repeats the same
		// animation setup.
		ChangeMap(start_stage);
		SetMapSpriteAnimation(start_stage, clear_stage);


		ScrollSetTop();
	}

	private void	ScrollSetTop()
	{
		scrollView.SetDragAmount(0, 0.6f, false);
	}

	/// <summary>
	/// Frames left during which the scroll position is reapplied, so the view is set to the same
	/// drag amount for the first 8 frames.
	/// </summary>
	private int	scrollTriger = 8;

	private void	Update()
	{
		if (scrollTriger > 0) {
			scrollTriger--;
			ScrollSetTop();
		}


		// 左のボタン
		if (nowPage == 1)
		{
			// buttons[0] is the left arrow and buttons[1] the right one. Disabling the right arrow
			// at show_stage is what keeps NextButton from moving past the last reachable world.
			buttons[0].isEnabled = false;
		}
		else
		{
			buttons[0].isEnabled = true;
		}

		// 右のボタン
		if (nowPage == show_stage) {
			buttons[1].isEnabled = false;
		}
		else {
			buttons[1].isEnabled = true;
		}
	}


	/// <summary>
	/// スタートボタンを押したときの処理をスクリプト内で行い、
	/// すぐに次のシーンに移らないようにする
	/// </summary>
	public void	OnStartButton()
	{
		if (btn_cover) {
			return;
		}


		if (Singleton<FadeMan>.Instance.isFading) {
			return;
		}
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		// 世界情報を渡す
		// 戦闘データ
		BattleData	battle_data = new BattleData();
		// nowPage is 1-based, so the chosen world is world_data[nowPage - 1]. A new BattleData
		// replaces the old one, so set_flg starts cleared.
		WorldMaster.WorldData	data = world_master.world_data[nowPage - 1];
		battle_data.world_data = data;
		Singleton<GameDataManagerN>.Instance.SetData<BattleData>(battle_data, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);

		// シーン移動
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_TYPE.BATTLE);

		// ヘッダーを変更
		Header_Footre	uiroot = GameObject.Find("Header_Footre_UIRoot").GetComponent<Header_Footre>();
		uiroot.SetButtonFlag(true);
	}

	/// <summary>
	/// 左ボタン
	/// </summary>
	public void	OnLeftButton()
	{
		if (btn_cover) {
			return;
		}
		if (Singleton<FadeMan>.Instance.isFading) {
			return;
		}
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		NextButton(-1);
	}
	/// <summary>
	/// 右ボタン
	/// </summary>
	public void	OnRightButton()
	{
		if (btn_cover) {
			return;
		}
		if (Singleton<FadeMan>.Instance.isFading) {
			return;
		}
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);
		NextButton(1);
	}

	/// <summary>
	/// クリックされた場所にカメラを移動させる
	/// </summary>
	public void OnClickButton()
	{
		if (btn_cover) {
			return;
		}
		if (Singleton<FadeMan>.Instance.isFading) {
			return;
		}
		Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		// The clicked button's name holds its page number, set in Start as cnt + 1.
		int	stageID = CommonN.GetIntFromString(UIButton.current.name);

		// データを更新
		nowPage = stageID;
		ChangeMap(nowPage);
	}

	/// <summary>
	/// 次のボタンに進む
	/// </summary>
	/// <param name="_msg"></param>
	private void	NextButton(int _msg)
	{
		// Clamps the page to 1 through cleared stages + 1. Example: page 1 with -1 gives 0, which
		// is raised back to 1.
		int	rPage = nowPage + _msg;
		int		clearArea = playerData.GetClearStage() + 1;

		if (rPage < 1) rPage = 1;
		else if (rPage > clearArea) rPage = clearArea;
		nowPage = rPage;
		ChangeMap(nowPage);
	}



	[SerializeField]
	public Sprite[]	iconSprites;

	private int	loadStage;

	public UIButton[]	buttons;

	/// <summary>
	/// 表示するワールドの切り替え
	/// </summary>
	/// <param name="_id"></param>
	private void	ChangeMap(int _id)
	{
		ComboMaster	combo_data = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
		// _id is 1-based; showStage is the matching 0-based index into world_data and
		// playerData.world.
		int	showStage = _id - 1;
		WorldMaster.WorldData	data = world_master.world_data[showStage];

		SetMapSpriteAnimation(_id, clear_stage);

		// 制圧ミリタリー差分取得値
		int	uprate = playerData.GetRemMilitaly(data.id ,data.mil);

		SetWorldPageLabel(uprate);

		CharacterMaster	ch_data = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		Sprite[]	eSprite = new Sprite[3] {
			Singleton<SpriteMan>.Instance.GetSprite("UI/UIAtlas2", "icon_element_gi", true),
			Singleton<SpriteMan>.Instance.GetSprite("UI/UIAtlas2", "icon_element_go", true),
			Singleton<SpriteMan>.Instance.GetSprite("UI/UIAtlas2", "icon_element_shoku", true)};

		// The six enemy slots are read by child index, so EnemyIconParent must have at most six
		// children, named EnemyIcon1 and onward.
		int[]	enemy_char_id = new int[6] {data.enemy1_id, data.enemy2_id, data.enemy3_id, data.enemy4_id, data.enemy5_id, data.enemy6_id};
		for (int cnt = 0; cnt < EnemyIconParent.childCount; cnt++)
		{
			UI2DSprite	icon = EnemyIconParent.Find("EnemyIcon" + (cnt + 1) ).GetComponent<UI2DSprite>();
			UI2DSprite	element = EnemyIconParent.Find("EnemyIcon" + (cnt + 1) + "/ElementIcon").GetComponent<UI2DSprite>();

			// IDが入っているか確認する
			if (enemy_char_id[cnt] != 0)
			{
				// Character ids index iconSprites directly but character_data at id - 1. Element
				// values 1 to 3 select the gi, go and shoku icons.
				icon.sprite2D = iconSprites[enemy_char_id[cnt]];
				element.sprite2D = eSprite[ch_data.character_data[enemy_char_id[cnt] - 1].element - 1];

				int[]	enemy_combo_id = new int[6] {data.enemy1_combo_id, data.enemy2_combo_id, data.enemy3_combo_id, data.enemy4_combo_id, data.enemy5_combo_id, data.enemy6_combo_id};

				if (enemy_combo_id[cnt] != 0)
				{
					// Combo ids are also 1-based. Each positive entry shows the marker named
					// BomboParent/n for position n, and zero hides it; missing markers are
					// skipped.
					int[]	char_combo = combo_data.combo_data[enemy_combo_id[cnt] - 1].ToArray();
					for (int cnt2 = 0; cnt2 < char_combo.Length; cnt2++)
					{
						bool	flg = false;
						if (char_combo[cnt2] > 0) flg = true;

						Transform	combo = icon.transform.FindChild("BomboParent/" + (cnt2 + 1));
						if (combo != null) {
							combo.gameObject.SetActive(flg);
						}
					}
				}
			}
			else
			{
				// An empty slot (id 0) clears both sprites but leaves that icon's combo markers as
				// they were.
				icon.sprite2D = null;
				element.sprite2D = null;
			}
		}

	
		// 地図名
		string	mapName = "" + data.place_id;
		// Same two-digit padding as in Start, so place 7 looks for map_name_07.
		if (data.place_id < 10) mapName  = "0" + mapName;
		TitleNameSprite.sprite2D = CommonN.SerchSpriteByName(titleSprites, "map_name_" + mapName);

		// クリアフラグ
		bool	cFlg = false;
		if (playerData.world[showStage] > 0)cFlg = true;
		ClearSprite.enabled = cFlg;


		// Stores the 1-based page under WORLD_SELECT_STAGE every time the shown world changes.
		Singleton<SaveDataN>.Instance.SaveDataInt(WORLD_SELECT_STAGE, _id);
	}

	private void	SetMapSpriteAnimation(int _id, int _clear_stage)
	{
		for (int cnt = 0; cnt < stageMapAnims.Count; cnt++)
		{
			// Worlds already cleared get StopAnimationSpriteOn and the rest
			// StopAnimationSpriteOff; then the selected page plays. Example: with 2 cleared,
			// indices 0 and 1 are on, the rest off, and page 3 animates index 2.
			if (cnt < _clear_stage)
			{
				stageMapAnims[cnt].StopAnimationSpriteOn();
			}
			else
			{
				stageMapAnims[cnt].StopAnimationSpriteOff();
			}
		}

		stageMapAnims[_id - 1].PlayAnimation();
	}




	/// <summary>
	/// スキルの掛かる割合を取得する
	/// </summary>
	/// <param name="_area_id"></param>
	/// <returns></returns>
	public int	GetSkillRate(int _area_id)
	{
		CharacterMaster	char_data = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		SkillMaster	skill_data = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);

		// プレイヤーデータから[リーダー　＋　メンバー]　- スキルIDを抜いてくる
		List<int>	id_list = new List<int>();
		id_list.Add(playerData.id);
		id_list.AddRange(playerData.member);

		CharacterMaster.CharacterSkillData[]	chskill_data = char_data.GetCharactersSkills(id_list.ToArray());

        return 0;
	}




	GameObject	CreateObject(Transform _parent, GameObject _base, Vector3 _pos, int _id)
	{
		// The base prefab's local scale is copied after reparenting, and each copy is named base
		// name plus id, such as the stage map name followed by 3.
		GameObject	obj = Instantiate(_base) as GameObject;
		obj.transform.parent = _parent;
		obj.transform.localPosition = _pos;
		obj.transform.localScale = _base.transform.localScale;

		obj.name = _base.name + _id;

		return	obj;
	}

	void	OnCenter(GameObject _center_object)
	{
		Logger.Log(_center_object.name);
	}

	/// <summary>
	/// 制圧までの達成率を表示
	/// </summary>
	/// <param name="_rate"></param>
	private void	SetWorldPageLabel(int _rate)
	{
		// The figure is kept between 0 and 99999 before ChangeDigits shows it.
		_rate = Mathf.Clamp(_rate, 0, 99999);

        digitsAction.ChangeDigits(_rate);
	}










	/// 戦闘結果表示////////////////////////////////
	private void	StartBattleResult(BattleData _data)
	{
		// クリアステージを確認
		switch (_data.clear_flg)
		{
			// 負け
			case (int)BattleMain.STATE.LOSE:
				// Losses and plain wins both play the draw animation and differ only in sound
				// effect; a FINISH result plays nothing. Every animation reports to
				// CallFlashFinish.
				CommonN.PlayFlash(FLASH_DRAW, new LWFAnimation.CallBackFlashAnimation(CallFlashFinish), true, true);
				Singleton<SoundMan>.Instance.PlaySE("LOSE", 0.5f);
				break;

			// 勝ち
			case (int)BattleMain.STATE.WIN:
				CommonN.PlayFlash(FLASH_DRAW, new LWFAnimation.CallBackFlashAnimation(CallFlashFinish), true, true);	// 引き分けフラッシュ（例外的）
				Singleton<SoundMan>.Instance.PlaySE("WIN", 0.5f);
				break;

			// クリア
			case (int)BattleMain.STATE.CLEAR:
				CommonN.PlayFlash(FLASH_CLEAR, new LWFAnimation.CallBackFlashAnimation(CallFlashFinish), true, true);			// 制圧完了フラッシュ
				Singleton<SoundMan>.Instance.PlaySE("WIN", 0.5f);
				break;

			// 最終クリア
			case (int)BattleMain.STATE.GAME_CLEAR:
				CommonN.PlayFlash(FLASH_GAME_CLEAR, new LWFAnimation.CallBackFlashAnimation(CallFlashFinish), true, true);		// 中国制圧完了フラッシュ
				Singleton<SoundMan>.Instance.PlaySE("WIN", 0.5f);
				break;

			// ターン切れ
			case (int)BattleMain.STATE.FINISH:
				break;
		}
	}

	/// <summary>
	/// 戦闘結果表示開始時に呼ばれる関数
	/// </summary>
	public void	CallResultFlash()
	{
		BattleData	result_data = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		StartBattleResult(result_data);
	}

	/// <summary>
	/// 戦闘結果表示終了時に呼ばれる関数
	/// </summary>
	public void	CallResultFinish()
	{
		ShowResultDialog(-1);
	}

	/// <summary>
	/// フラッシュ表示が終了したら呼ばれる関数
	/// </summary>
	/// <param name="state"></param>
	public void	CallFlashFinish(int state)
	{
		// Only state -1 closes the result window and opens the popup; other states are ignored.
		if (state == -1)
		{
			Singleton<DialogN>.Instance.DellDialogWindow();
			ShowResultDialog(-1);
		}
	}

    /// <summary>
	/// ターン切れ時に呼ばれる
    /// </summary>
	private void	CallGameOver()
	{
		Singleton<DialogN>.Instance.DellDialogWindow();
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_TYPE.STAGE_CLEAR);
	}

	/// <summary>
	/// 達成リザルトを表示する
	/// </summary>
	/// <param name="state"></param>
	private void	ShowResultDialog(int state)
	{
		// Input is unblocked here first, so the map responds again even when the switch below
		// returns early for a loss, a plain win or a turn-out.
		btn_cover = false;

		// 上からフラッシュ	
		if (state == -1)
		{
			Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN", 1.0f);
			BattleData		result_data = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
			WorldMaster.WorldData	world_data = result_data.world_data;

			PopUP.PopUPData		setdata = new PopUP.PopUPData();
			setdata.TypeFlg = 1;
			setdata.Ok = new PopUP.CallOKButton(EndResult);
			setdata.Ng = new PopUP.CallNGButton(EndResult);
			setdata.title = "戦闘結果";

			string	title = "";
			string	text = "";

			PlayerData	playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

			// クリアステージを確認
			switch (result_data.clear_flg)
			{
				// 負け
				case (int)BattleMain.STATE.LOSE:
					return;

				// 勝ち
				case (int)BattleMain.STATE.WIN:
					return;

				// クリア
				case (int)BattleMain.STATE.CLEAR:
					playerData.winCount++;
					text = "・" + world_data.name + "を制圧しました。";
					// A world entry of exactly 1 adds the coin line. A new area (next_area) also
					// unlocks the achievement at ACHIEVEID_AREA_COUNT + area_id - 1 with a value
					// of 100.
					if (playerData.world[result_data.world_data.id - 1] == 1)
					{
						text += "\n・コイン獲得枚数が1増加しました。";
						// エリアを初めて制圧したならエリアクリア実績が解除になる
						if (result_data.next_area)
						{
							text += "\n・コイン出現数が1増加しました。";
							Singleton<UtilityRanking>.Instance.SetAchivementUI(UtilityRanking.ACHIEVEID_AREA_COUNT + result_data.world_data.area_id - 1, 100);
						}
					}
					title = "制圧特典";
					break;

				// 魏呉蜀統一クリア
				case (int)BattleMain.STATE.GAME_CLEAR:
					playerData.winCount++;
					text = "・中国を統一しました。";
					if (playerData.world[result_data.world_data.id - 1] == 1)
					{
						text += "\n・コイン獲得枚数が1増加しました。";
						// エリアを初めて制圧したならエリアクリア実績が解除になる
						if (result_data.next_area)
						{
							text += "\n・コイン出現数が1増加しました。";
							Singleton<UtilityRanking>.Instance.SetAchivementUI(UtilityRanking.ACHIEVEID_AREA_COUNT + result_data.world_data.area_id - 1, 100);
						}
					}
					title = "中国統一";

					break;

				// ターン切れ（負け）
				case (int)BattleMain.STATE.FINISH:
                    return;
			}

			setdata.title = title;
			setdata.text = text;
			ShowDialog(setdata);
		}
	}

	/// <summary>
	/// ダイアログを表示する
	/// </summary>
	/// <param name="_setdata"></param>
	private void	ShowDialog(PopUP.PopUPData _setdata)
	{
		Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(_setdata, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
		Singleton<DialogN>.Instance.SetDialogWindow("PopUPLarge", "PopUP_UI_Root", "PopUP_Panel");
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	private void	EndResult()
	{
		BattleData	beforedata = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
		// Every fifth world id (5, 10, 15 and so on) offers the review prompt; any other id closes
		// the window and shows the interstitial ad.
		if ((beforedata.world_data.id % 5) == 0)
		{
			PopUP.PopUPData	data = new PopUP.PopUPData();
			data.TypeFlg = 0;
			data.title = "お知らせ";
			data.text = "よろしければ本アプリの\nレビューを書いてみませんか？";

			data.Ok = new PopUP.CallOKButton(OnOK);
			data.Ng = new PopUP.CallNGButton(OnNg);
		
			Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
			Singleton<DialogN>.Instance.SetDialogWindow("PopUP", "PopUP_UI_Root", "PopUP_Panel");
		}
		else
		{
			OnNg();

			GameObject	interstitial = GameObject.Find("IMobileInterStitial");
			interstitial.GetComponent<AdImobileInterstitial>().ShowInterStitial();
		}
	}
	/// <summary>
	/// The OK and NG handlers of the review popup both close the dialog window; OK also opens the
	/// app's store page first.
	/// </summary>
	public void	OnOK(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.garlebex021");
		Singleton<DialogN>.Instance.DellDialogWindow();
	}
	public void	OnNg(){
		Singleton<DialogN>.Instance.DellDialogWindow();
	}













}

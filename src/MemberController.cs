/*
 * Drives one member slot button, whose 1-based slot number comes from its GameObject name. Start
 * fills the slot's skill timers from player data, and ChangeMember creates one TimeMan timer per
 * usable skill. Each frame Update sums the finished counts of those timers to choose a state:
 * empty slot, filled slot, ready skills or locked slot. The state picks the frame sprite and what
 * a click does. Clicking an active slot reads and claims the counts in StartMemberEffect, shows a
 * status popup, and 0.7 s later FinishEffect turns the counts into EXP and saves.
 */
using UnityEngine;

[AddComponentMenu("MyScript/script/Friend")]
public class MemberController : MonoBehaviour, IGenerateObject {

    /// <summary>
    /// Skill types listed here are left out of a member's usable skills by CanUseMember.
    /// </summary>
    public static readonly int[] ITEM_SKILL_ID = new int[] {2, 4, 5, 6, 7};
	public bool showFlag = true;					// 表示フラグ
	public GameObject effectPrefab = null;			// 力エフェクトプレハブ
	/// <summary>
	/// The numeric value of the state indexes memberSprites, so the enum order must match that
	/// array.
	/// </summary>
	MEMBER_STATE state = MEMBER_STATE.WAIT1;		// メンバーの状態
	/// <summary>
	/// Lets Update swap the frame sprite only on the frame the state changes.
	/// </summary>
	MEMBER_STATE oldState = MEMBER_STATE.WAIT1;		// ひとつ前のメンバーの状態

	/// <summary>
	/// メンバーの状態
	/// </summary>
	public enum MEMBER_STATE {
		NON = 0,						// 何もなし
		WAIT1,							// 青
		WAIT2,							// 青
		ACTIVE							// 桃
	}

	Sprite[] memberSprites = null;		// メンバースプライト
	int id;
	int timer_num;
	/// <summary>
	/// Holds claimed finish counts per timer index, filled by StartMemberEffect and zeroed by
	/// FinishEffect.
	/// </summary>
	int[] counter;
	readonly int SKILL_MAX = 3;
	PlayerData playerData;
	SkillMaster master;
	GameObject objMaps;

	float effectTimerBase = 1f;
	UI2DSprite[] ui2dsprites;
    float effectTimer = 0;

    int count;
    int oldMemberNum;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
        Logger.Log("member : " + gameObject.name);
		// id is the 1-based slot number; every playerData.member access uses id - 1.
		id = CommonN.GetIntFromString(gameObject.name);


        objMaps = GameObject.Find("Maps");
        master = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		if (showFlag) {
			// ui2dsprites is only built when showFlag is set, so ChangeSpriteActive depends on it.
			ui2dsprites = new UI2DSprite[2];
			ui2dsprites[0] = GetComponent<UI2DSprite>();
			ui2dsprites[1] = transform.GetChild(0).GetComponent<UI2DSprite>();
		}
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
        Logger.Log("START");
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

		// 有効なメンバー
		int member_id = playerData.member[id - 1];

		CharacterMaster.CharacterSkillData[] skillData = GetSkillDataList(member_id, playerData);
		if (member_id != 0) {
			// Only a filled slot creates timers; ChangeMember sets timer_num, which Update and
			// GetUsingSkill loop over.
			ChangeMember(id, member_id);
		}
		else {
			// An empty slot drops every possible timer key so stale timers do not make it look
			// active.
			for (int i = 0; i < SKILL_MAX; i++) {
				Singleton<TimeMan>.Instance.DeleteKey(TimeMan.TIMER_KEY.MEMBER_TIMER, GetTimerKey(i));
			}
		}
		state = MEMBER_STATE.WAIT1;

		if (showFlag) {

			// スプライトセット
			SpriteMan sman = Singleton<SpriteMan>.Instance;
			memberSprites = new Sprite[4];
			// NON and WAIT1 share frame_02, while WAIT2 and ACTIVE share frame_01.
			memberSprites[0] = sman.GetSprite("UI/UIAtlas", "icon_frame_02", true);
			memberSprites[1] = sman.GetSprite("UI/UIAtlas", "icon_frame_02", true);
			memberSprites[2] = sman.GetSprite("UI/UIAtlas", "icon_frame_01", true);
			memberSprites[3] = sman.GetSprite("UI/UIAtlas", "icon_frame_01", true);
			CommonN.SetButtonSprite(transform, memberSprites[(int)state]);

			Sprite[] spCharas = Singleton<GameDataManagerN>.Instance.GetData<System.Collections.Generic.List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();
			UI2DSprite icon = transform.FindChild("Icon").GetComponent<UI2DSprite>();
			// The icon list is indexed by member id, so an empty slot (id 0) shows entry 0.
			icon.sprite2D = spCharas[member_id];
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
        playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

		// タイマーがあるかどうか
		count = 0;
		for (int i = 0; i < timer_num; i++) {
            // Passing false here only reads the count; a result of -1 means that timer key does
            // not exist and is skipped.
            int check = Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.MEMBER_TIMER,
                                                                 GetTimerKey(i), false);
            if (check != -1) {
                count += check;
            }
		}

		int memberNum = playerData.GetMemberNum();

		if (showFlag) {
			if (count > 0) {
				state = MEMBER_STATE.ACTIVE;
				ChangeSpriteActive(true);
				effectTimer -= Time.deltaTime;
				// With effectTimerBase 1, one effect spawns per second for as long as the slot
				// stays active.
				if (effectTimer < 0) {
					effectTimer = effectTimerBase;
					Transform parentTrans = GameObject.Find("MemberUpEffects").transform;
					GameObject obj = (GameObject)Instantiate(effectPrefab);
					obj.transform.parent = parentTrans;
					// Adds the local positions of this object, its parent and its grandparent to
					// place the effect in the effects container's space.
					obj.transform.localPosition = transform.localPosition + transform.parent.localPosition + transform.parent.parent.localPosition;
					obj.transform.localScale = effectPrefab.transform.localScale;
				}
			}
			else {
				// A slot is open when its number is within GetMemberNum: WAIT1 if it is empty,
				// WAIT2 if it is filled, otherwise NON and hidden.
				if (memberNum >= id) {
					ChangeSpriteActive(true);
					if (playerData.member[id - 1] == 0) {
						state = MEMBER_STATE.WAIT1;
					}
					else {
						state = MEMBER_STATE.WAIT2;
					}
				}
				else {
					ChangeSpriteActive(false);
					state = MEMBER_STATE.NON;
				}
			}

			if (oldState != state) {
				oldState = state;
				CommonN.SetButtonSprite(transform, memberSprites[(int)state]);
			}
		}
	}

	
	/// <summary>
	/// クリックボタン押す
	/// </summary>
	public void SelectMember() {

		FriendListDiarog.FriendListData	recruit = new FriendListDiarog.FriendListData();
		recruit.TypeFlg		= FriendListDiarog.FRIEND_TYPE_FLG.MEMBER;		// 選択タイプ
		// SetNo is zero-based, so slot 1 passes 0.
		recruit.SetNo		= id - 1;			// 設定する番号
		// The selection data is stored before the scene change is requested.
		Singleton<GameDataManagerN>.Instance.SetData<FriendListDiarog.FriendListData> (recruit, GameDataManagerN.GAME_DATA_TAG.FRIENDDATA);
		Singleton<SeenSelectSysN>.Instance.SelectSeen ((int)CHANGE_SEEN_ID.SEEN_FRIEND);
	}

	
	/// <summary>
	/// メンバーチェンジ
	/// </summary>
	/// <param name="_member_index">メンバー番号</param>
	/// <param name="_member_id">メンバーID</param>
	void ChangeMember(int _member_index, int _member_id) {
		// This local id shadows the field and is zero-based.
		int id = _member_index - 1;
		PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

		playerData.member[id] = _member_id;
		// The new-member flag is read and then cleared, so only the first call after assignment
		// passes true to CreateTimer.
		bool firstTimer = playerData.newMember[id];
		playerData.newMember[id] = false;
		if (firstTimer) {
			Logger.Log (" メンバー内政時間を初期化しました ");
		}
        
		// メンバスキルの獲得
        CharacterMaster master = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster> (GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		CharacterMaster.CharacterSkillData[] skillDataList = GetSkillDataList(_member_id, playerData); 
		if (skillDataList != null) {
			// timer_num counts usable skills, not skill slots. Timer keys 0..timer_num-1 follow
			// the order of GetSkillDataList.
			timer_num = skillDataList.Length;
			counter = new int[timer_num];
			for (int i = 0; i < SKILL_MAX; i++) {
				if (i < timer_num) {
					if (skillDataList[i].skill_time != 0) {
						Singleton<TimeMan>.Instance.CreateTimer(TimeMan.TIMER_KEY.MEMBER_TIMER, 
						                                        skillDataList[i].skill_time, 1f, GetTimerKey(i), firstTimer);
                    }
                }
				else {
					// Indices past the usable skills delete leftover timers, which can remain from
					// a previous member with more skills.
					Singleton<TimeMan>.Instance.DeleteKey(TimeMan.TIMER_KEY.MEMBER_TIMER, GetTimerKey(i));
				}
			}
		}

		// The edited player data is written back under the same tag.
		Singleton<GameDataManagerN>.Instance.SetData<PlayerData>(playerData, GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
	}

	
	/// <summary>
	/// 有効時呼び出し
	/// </summary>
	void OnEnable() {
		if (showFlag) {
			UIButton btn = gameObject.GetComponentInChildren<UIButton>();
			btn.isEnabled = true;
		}
	}

	/// <summary>
	/// ボタンを押したとき呼び出し
	/// </summary>
	public void ClickButton() {
		// Clicks are ignored during a fade. Otherwise the OK sound plays even when the state is
		// NON.
		if (Singleton<FadeMan>.Instance.isFading) {
			return;
		}

		Singleton<SoundMan>.Instance.PlaySE("OK", 1f);
		switch (state) {
		case MEMBER_STATE.NON:
			break;
		case MEMBER_STATE.WAIT1:
			SelectMember();
			break;
		case MEMBER_STATE.WAIT2:
			SelectMember();
			break;
		case MEMBER_STATE.ACTIVE:
			StartMemberEffect();
			break;
		}
	}

	/// <summary>
	/// メンバ効果開始
	/// </summary>
	public void StartMemberEffect() {
		state = MEMBER_STATE.NON;
		
		for (int i = 0; i < timer_num; i++) {
			// Unlike the polling in Update, this call passes true when reading each timer's count.
			counter[i] = Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.MEMBER_TIMER, GetTimerKey(i), true);
		}
		
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		int member_id = playerData.member[id - 1];
		int[] skillid = GetSkillIds(member_id, counter);
		int[] skilleffect = master.GetUpParamID(skillid, false);

		StartStatusEffect();
		
		// FinishEffect is called by name through Invoke, so renaming it breaks this delay.
		Invoke("FinishEffect", 0.7f);

	}

	/// <summary>
	/// メンバのステータス向上効果終了
	/// </summary>
	public void FinishEffect() {
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
		state = MEMBER_STATE.WAIT2;
		CharacterMaster.CharacterSkillData[] skillList = GetSkillDataList(playerData.member[id - 1], playerData);
		SkillMaster master = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster> (GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
		// Friend level is indexed by member id - 1.
		int friend_lv = playerData.friend[playerData.member[id - 1] - 1];
		for (int i = 0; i < skillList.Length; i++) {
			CharacterMaster.CharacterSkillData skill_data = skillList[i];
			int skill_up = master.GetSkillEfffect(
				skill_data.skill_type, friend_lv, skill_data.skill_effect
				);
			// counter[i] matches skillList[i] because both follow the order of GetSkillDataList
			// used in ChangeMember.
			int count = GetSkillEffectClamp(skill_data, counter[i]);
			// Example: skill_up 10 and a clamped count of 3 add 30 EXP to that skill type.
			playerData.UpEXP(skill_data.skill_type, skill_up * count);
		}
		// Counts are cleared after use so that a later FinishEffect without a new claim adds
		// nothing.
		for (int i = 0; i < counter.Length; i++) {
			counter[i] = 0;
		}
		playerData.Save ();
	}


	/// <summary>
	/// メンバのスキルデータを取得
	/// </summary>
	CharacterMaster.CharacterSkillData[] GetSkillDataList(int _member_id, PlayerData _player_data = null) {

        CharacterMaster master = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster> (GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
		// A member id with no character data returns null, and callers then skip timer setup.
		CharacterData data = master.GetByID(_member_id);
		if (data == null) {
			return null;
		}
		int[] FRIENDS_USE_SKILLS = Singleton<GameDataManagerN>.Instance.FRIENDS_USE_SKILLS;
		System.Collections.Generic.List<CharacterMaster.CharacterSkillData> skillDataList = new System.Collections.Generic.List<CharacterMaster.CharacterSkillData>();
		int friend_lv = _player_data.friend[_member_id - 1];
		int l = 0;
		// The three skills unlock at the friend-level thresholds FRIENDS_USE_SKILLS[0..2]. Item
		// skill types are dropped, so array positions need not match skill slot numbers.
		if (CanUseMember(data.skill_type) && friend_lv >= FRIENDS_USE_SKILLS[0]) {
			skillDataList.Add(new CharacterMaster.CharacterSkillData(data.skill_type, data.skill_effect, data.skill_time));
		}
		if (friend_lv >= FRIENDS_USE_SKILLS[0]) {
			l++;
		}

		if (CanUseMember(data.skill_type2) && friend_lv >= FRIENDS_USE_SKILLS[1]) {
			skillDataList.Add(new CharacterMaster.CharacterSkillData(data.skill_type2, data.skill_effect2, data.skill_time2));
		}
		if (friend_lv >= FRIENDS_USE_SKILLS[1]) {
			l++;
		}

		if (CanUseMember(data.skill_type3) && friend_lv >= FRIENDS_USE_SKILLS[2]) {
			skillDataList.Add(new CharacterMaster.CharacterSkillData(data.skill_type3, data.skill_effect3, data.skill_time3));
		}

        return skillDataList.ToArray ();
    }

	/// <summary>
	/// スキルカウントを取得
	/// </summary>
	bool GetSkillCount(int[] counts, int index) {
		if (counts == null) {
			return true;
		}
		if (index >= counts.Length) {
			return true;
		}
		return counts[index] > 0;
	}

	/// <summary>
	/// 使用スキルかどうか
	/// </summary>
	bool CanUseMember(int _skill_id) {
		// Linear scan of ITEM_SKILL_ID: a match means the skill is not a member skill.
		foreach (int id in ITEM_SKILL_ID) {
			if (id == _skill_id) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// タイマーにセットするキー名を返す
	/// </summary>
	string GetTimerKey(int _timer_id) {
		// Keys combine slot and timer index, for example slot 2 timer 1 gives "2_1", so slots
		// never share a timer.
		return "" + id + "_" + _timer_id;
	}

	///　<summary>
	/// スキルIDを配列に詰めて返す
	/// </summary>
	int[] GetSkillIds(int _member_id, int[] _skill_count) {
		
		CharacterMaster.CharacterSkillData[] skillDataList = GetSkillDataList(_member_id, playerData);
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		if (skillDataList == null) {
			return null;
		}
		for (int i = 0; i < skillDataList.Length; i++) {
			list.Add(skillDataList[i].skill_type);
		}
		return list.ToArray();
	}

	/// <summary>
	/// スプライト表示非表示設定
	/// </summary>
	void ChangeSpriteActive(bool active) {
		foreach(UI2DSprite sprite in ui2dsprites) {
			sprite.enabled = active;
		}
	}

	/// <summary>
	/// スキル使用中のメンバーID取得
	/// </summary>
	public int GetUsingSkill() {
		// タイマーがあるかどうか
		count = 0;
		// This is the same non-claiming sum as in Update. It returns the slot's member id when any
		// timer has finished at least once, otherwise 0.
		for (int i = 0; i < timer_num; i++) {
			int check = Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.MEMBER_TIMER,
			                                                            GetTimerKey(i), false);
			if (check != -1) {
				count += check;
			}
		}
		
		int id = 0;
		if (count > 0) {
			// Uses the playerData cached by Start or Update rather than fetching it again.
			id = playerData.member[this.id - 1];
		}

		return id;
	}

	/// <summary>
	/// スキルカウンタを受け取って有効時間をクランプして有効時間を返します。
	/// </summary>
	public int GetSkillEffectClamp(CharacterMaster.CharacterSkillData _skill, int _count) {
		// Example: count 5, skill_time 60, MEMBER_TIME 180 clamps 300 to 180 and returns 3. A
		// skill with zero time gets no timer, so it has no charges.
		if (_skill.skill_time == 0) return 0;
		int effect_time = Mathf.Clamp (_count * _skill.skill_time, 0, Singleton<GameDataManagerN>.Instance.MEMBER_TIME );
		return effect_time / _skill.skill_time;
	}
	#region ステータスエフェクト

	void StartStatusEffect() {
        int member = playerData.member[id - 1];
        int friend_lv = playerData.friend[member - 1];
        CharacterMaster.CharacterSkillData[] skillList = GetSkillDataList(member, playerData);
        ItemMaster itemMaster = Singleton<GameDataManagerN>.Instance.GetData<ItemMaster>(GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER);
        SkillMaster master = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);

        SkillData skill;
        string skillName = string.Empty;
        int skillId = 0;
        string viewText = string.Empty;
        int counterIndex = 0;
        foreach (CharacterMaster.CharacterSkillData sData in skillList) {
            // The skill lookup uses the field master cached in Awake, while the effect amount uses
            // the local master fetched above.
            skill = this.master.GetSkillDataByID(sData.skill_type);
            if (skill == null) {
                continue;
            }
            skillName = skill.text;
            skillId = skill.num;
            // counterIndex advances only for skills found in the master, so counter alignment
            // assumes every skill resolves.
            if (counter[counterIndex] != 0) {
                int skillEffect = master.GetSkillEfffect(sData.skill_type, friend_lv, sData.skill_effect);
                int effectCount = GetSkillEffectClamp(sData, counter[counterIndex]);
                // Only skills with claimed counts add text, so the popup lists just the skills
                // that fired.
                viewText += itemMaster.GetSkillText(skillName, skillId, skillEffect * effectCount, 0);
            }
            counterIndex++;
        }

        // ステータス効果表示開始
        GameObject obj = CommonN.GetUseEffect("ItemEffects");
        // The effect object is activated before StartEffect is called on its first child.
        obj.SetActive(true);
        obj.transform.GetChild(0).GetComponent<EffectController>().StartEffect(
            transform.localPosition + transform.parent.localPosition + transform.parent.parent.localPosition,
            viewText);
    }
    #endregion

    /// <summary>
    /// These are the IGenerateObject members; this component stores and returns no data through
    /// them.
    /// </summary>
    public void SetDataObject(string obj){
    }
    public string GetDataObject() {
        return string.Empty;
    }
}

/*
 * Runs one visitor on the main screen. StartChild either restores saved state or rolls a visitor
 * kind, then picks a character ID and starts a per-visitor timer in TimeMan. ChangeState walks the
 * fade-in, idle and fade-out position lists, and UpdateChild forces a fade-out once the timer
 * fires. Taps reach OnGueastButtonClick, which opens a kind-specific dialog on the first tap and
 * counts hits for SANZOKU and TEKISYU. GetDataObject and SetDataObject pass GueastData to and from
 * TimeMan as JSON.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ゲストキャラクターのコントローラー
/// </summary>

[AddComponentMenu( "MyScript/script/GueastController" )]
public class GueastController : CharacterContoller,IEventObject,IGenerateObject {

    //　ｸﾞｪｽﾄ識別用flag
    public static readonly int[] gueastIDList = {
        1, //個人
        2, //商人
        3, //観光客
        4, //芸人
        5, //冒険家
        6, //女忍者
        7, //邪神村人
        8, //ブレスレットを持っている人
        9, //牧場経営者
        10, //闇鍛冶師
        11, //死刑囚
        12, //医者
        13, //クワイエットロム交霊術師
        14, //テーブルゲームマスター
        15, //野生の魔物研究家
        16, //ゴスロリパンク少女
        17, //家具店店主
        18, //屋台のおじいちゃん
        19, //占い師アイ
        20, //海賊
        21, //変装魚人
        22, //お嬢様
        23, //牧場ガール
        24, //ドラゴンのなりきり少年
        25, //レディハウス
        26, //無口な男
        27, //独自宗教家
    };
    public static readonly int [] allIDList = { 
        1, 	2, 	3, 	4, 	5, 	6, 	7, 	8, 	9, 	10,	
        11,	12,	13,	14,	15,	16,	17,	18,	19,	20,	
        21,	22,	23,	24,	25,	26,	27
    };
    public static readonly int [] enemyIDList = { 30};       //スライム
    /// <summary>
    /// Weights out of 100 for the rolled kinds, in GUEAST_TYPE order from NORMAL. They add up to
    /// 100, so every roll from 0 to 99 lands in one entry.
    /// </summary>
    public static readonly int[] FRIEND_RATE = {      //ゲスト出現率
        7,  //仲間キャラ
        36,
        50,
        7,	//スライム
    
    };

    /// <summary>
    /// The numeric values double as indices: OnGueastButtonClick uses type - 1 to pick a dialog,
    /// and StartChild casts its roll result i + 1 to this type, so the order must stay as it is.
    /// </summary>
    public enum GUEAST_TYPE {
        NON = 0,
        NORMAL = 1,
        FRIEND,
        GUEAST,
        SANZOKU,
        TEKISYU,
    }

    /// <summary>
    /// gueastData.step counts taps, so the dialog logic runs only on the first tap and the hit
    /// logic compares the count with gueastData.tap.
    /// </summary>
    public void OnGueastButtonClick() {
                
        Vector3 pos = transform.localPosition + Vector3.up * 120;
        if (gueastData.step == 0) {
            
            Singleton<SoundMan>.Instance.PlaySE("OK", 1f);
            
            // Indexed by type - 1. NORMAL, FRIEND and GUEAST open dialogs, while SANZOKU and
            // TEKISYU have none, so type must already be one of these five when a tap arrives.
            CallDelegate[] callDelegate = {
                SetMemberDialog,
                SetFriendDialog,
                SetGueastDialog,
                null,
                null,
            };
            if ( callDelegate[(int)gueastData.type - 1] != null ) {
                callDelegate[(int)gueastData.type - 1]();
                isEventing = false;
            }

            Singleton< GameDataManagerN >.Instance.SetData< int >(0, GameDataManagerN.GAME_DATA_TAG.MESSAGE_TEXT);
        }
        // Only SANZOKU and TEKISYU react here. For other kinds the count passes tap without
        // effect.
        if (gueastData.step >= gueastData.tap) {

            //倒した判定
            if (gueastData.type == GueastController.GUEAST_TYPE.SANZOKU || gueastData.type == GueastController.GUEAST_TYPE.TEKISYU) {
                Logger.Log("DeleteEnemy");

                if (gueastData.type == GueastController.GUEAST_TYPE.SANZOKU)
                {
                    Singleton<SoundMan>.Instance.StopBGM();
                    SetEnemyDeleteDialog();

                    UIButton.current.isEnabled = false;

                    // A defeated SANZOKU pays the same coins as a FRIEND visit, starts the
                    // fade-out through CallFinish, and always drops a normal item.
                    PresentCoin();
                    CommonN.PresentItem(false, Generator.GeneRateType.ITEM_NORMAL);//敵を倒したらノーマルアイテム確定

                }

                DeleteCharacter();
                EffectController effect = GetUseEffect("GueastEffects");
                effect.StartEffect(pos, EffectController.EFFECT_TYPE.PARTICLE);
            }
        }
        else {
            if (gueastData.type == GueastController.GUEAST_TYPE.SANZOKU || gueastData.type == GueastController.GUEAST_TYPE.TEKISYU) {
                Singleton<SoundMan>.Instance.PlaySE("ATTACK", 1f);
                EffectController effect = GetUseEffect("GueastEffects");
                effect.StartEffect(pos, EffectController.EFFECT_TYPE.PARTICLE);
            }
        }
        // The count goes up after the checks, so the first tap sees step 0. With tap 3, the defeat
        // runs on the fourth tap.
        gueastData.step++;
    }

    /// <summary>
    /// Activates the first inactive child under the named object and returns that child's first
    /// child's EffectController. When every child is active, it logs and returns null.
    /// </summary>
    private EffectController GetUseEffect(string _effect_parent)
    {
        Transform parent = GameObject.Find(_effect_parent).transform;
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform t = parent.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(true);
                return t.GetChild(0).GetComponent<EffectController>();

            }
        }
        Logger.LogError("_effect_parent の子エフェクトがすべて使用中です");
        return null;
    }

    /// <summary>
    /// Runs once the fade-out steps end. For SANZOKU it also stops the header parameters, starts
    /// the game over and resets the player data.
    /// </summary>
    public void DeleteGueast() {
        

        switch (gueastData.type) {
        case GUEAST_TYPE.SANZOKU:
            GameObject header = GameObject.Find("Header_Footre_UIRoot");
            header.GetComponent<Header_Footre>().StopParam();
            CommonN.StartGameOver("SANZOKU");
            PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            data.Reset();
            break;
        default:
            break;
            }
           
        Singleton<TimeMan>.Instance.DeleteKey( key, "" + gueastData.uid );  
        DeleteCharacter();        
        
    }

    /// <summary>
    /// TimeManから取得
    /// </summary>
    public void SetDataObject(string obj) {
        // A null parse keeps the current data, so StartChild may still treat the visitor as new.
        GueastData restored = LitJson.JsonMapper.ToObject<GueastData>(obj);
        if(restored != null) {
            gueastData = restored;
        }
    }

    /// <summary>
    /// TimeManに渡す
    /// </summary>
    public string GetDataObject() {
        TimeMan tm = Singleton<TimeMan>.Instance;
        if (tm != null) {
            // A -1 from TimeMan makes this return an empty string instead of the state. Without a
            // TimeMan instance the state is always serialized.
            int count = tm.GetTimerFinishCount(key, "" + gueastData.uid, true);
            if (count == -1) {
                return "";
            }
        }
        
        string json = LitJson.JsonMapper.ToJson( gueastData );
        return json;
        
    }   

    public class CharacterTextData {
        string[] otokoFriendText = {
        "コインを稼いできましたので\n献上致します。",
        "このコインを使って\nアイテムを購入してください。",
        "このコインお役立てください。",
    };

        string[] onnaFriendText = {
        "コインを稼いできましたので\n献上致します。",
        "このコインを使って\nアイテムを購入してください。",
        "このコインお役立てください。",
    };

        string[] enemyText1 = {
        "ミナゴロシダ!",
        "スベテイタダク",
        "イクゾー！",
    };
        string[] enemyText2 = {
        "ゴメンサイ!\nコインアゲルカラ,ユルシテネ",
        "テッタイダー",
        "クッ・・・\nニゲロー",
        "ワナダ・・・\nニゲロー",
    };

        public CharacterTextData() {        
        }

        public string GetFriendCoinText(int gender) {
        
            if (gender == 1) {
                return otokoFriendText[Random.Range(0, otokoFriendText.Length)];
            }
            return onnaFriendText[Random.Range(0, onnaFriendText.Length)];
            
        }

        public string GetSanzokuKitaText() {
            return enemyText1[Random.Range(0,enemyText1.Length)];
        }

        public string GetSanzokuNigeText() {
            return enemyText2[Random.Range(0,enemyText2.Length)];
        }
    }

    public bool isEndEvent() {
        return (!isEventing);
    }

    private delegate void CallDelegate();

    /// <summary>
    /// Shared reward path: it credits the coins, then ends the visit through CallFinish. It is the
    /// FRIEND dialog's close callback and also runs on SANZOKU defeat.
    /// </summary>
    void PresentCoin() {

        InvokeAddCoinEvent();

        CallFinish();
        Singleton<SoundMan>.Instance.PlaySE("WIN", 1f);
    }

    /// <summary>
    /// コインが支払われた事を通知する
    /// </summary>
    private void InvokeAddCoinEvent()
    {
        int coin = GetCoin();

        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        // The coin amount goes to PlayerData under type 1 and is saved at once.
        data.UpEXP( 1, coin );
        data.Save();
    }

    int GetCoin() {
        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        //計算式
        float guestCoin = 10.0f + data.pp_lv * 5.0f + data.lv * 2.0f;
        // For example, pp_lv 3 and lv 4 give 10 + 15 + 8 = 33 coins.
        int coin = Mathf.FloorToInt( guestCoin );
        return coin;
    }

    void SetFriendDialog() {
        CharacterMaster master = Singleton< GameDataManagerN >.Instance.GetData< CharacterMaster >(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        CharacterData data = master.GetByID( gueastData.friend_id );

        PopUP.PopUPData p = new PopUP.PopUPData();
        p.TypeFlg	= 1;
        p.title = data.name + "の来訪";
        // The shown amount is computed now and again when PresentCoin runs on close. Both read the
        // same PlayerData, so they match unless the levels change in between.
        p.text = characterTextData.GetFriendCoinText(data.gender) + "\n(" + GetCoin() + "コイン獲得)" ;
        p.Ng = new PopUP.CallNGButton(PresentCoin);
        CommonN.ShowDialog(p);
    }


    void SetGueastDialog() {
        CharacterMaster master = Singleton< GameDataManagerN >.Instance.GetData< CharacterMaster >(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        CharacterData data = master.GetByID( gueastData.friend_id );

        PopUP.PopUPData p = new PopUP.PopUPData();

        p.TypeFlg	= 0;
        p.title = data.name + "の来訪";
        p.text = data.name + "を仲間に誘いますか？";
        p.Ok = new PopUP.CallOKButton(CallGueast);
        p.Ng = new PopUP.CallNGButton(CallGueastFinish);
        CommonN.ShowDialog(p);
    }

    void CallGueastFinish(){
        GameObject root = GameObject.Find("Header_Footre_UIRoot");
        Header_Footre footre = root.GetComponent<Header_Footre>();
        CallFinish();
        // Cleared before the dialog is shown, so it is triggered only once.
        if (footre.levelupHoryuFlag == true) {
            footre.levelupHoryuFlag = false;
            footre.ShowChangeCharacterDialog();
        }
    }


    public void CallGueast() {
    }
    /// <summary>
    /// Ends a visit: ChangeState then plays the fade-out steps and calls DeleteGueast.
    /// </summary>
    public void CallFinish() {
        nextState = STATE.FADEOUT;
        Singleton<TimeMan>.Instance.DeleteKey( key, "" + gueastData.uid );
    }

    public void CallSanzokuFinish() {
        Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN", 1f);
        CallFinish();
    }

    void SetMemberDialog()
    {
        CharacterMaster master = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        CharacterData data = master.GetByID(gueastData.friend_id);

        string[] text = { data.text1, data.text2 };

        int no = Random.Range(0, text.Length);
        PopUP.PopUPData p = new PopUP.PopUPData();
        p.TypeFlg = 1;
        p.title = data.name + "の来訪";
        p.text = text[no];
        p.Ng = new PopUP.CallNGButton(FinishMemberDialog);
        CommonN.ShowDialog(p);
    }

    void FinishMemberDialog() {
        if (gueastData.type == GUEAST_TYPE.NORMAL) {
            Generator gene = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
            Generator.GeneratorData g_data = gene.GetGeneraterData(Generator.GeneRateType.ITEM_NORMAL);
            gene.ForcedGenerate(g_data, 5, 0);
        }

        CallFinish();
    }

    /// <summary>
    /// ChangeState shows this when a SANZOKU finishes entering. With no NG callback, it closes
    /// itself after EVENT_DIALOG_DELETE_TIME.
    /// </summary>
    void SetEnemyDialog() {
        Singleton<SoundMan>.Instance.PlayBGM("EVENT", 1f);
	
        PopUP.PopUPData p = new PopUP.PopUPData();
        p.TypeFlg	= 1;
        p.title = "山賊登場";
        p.text = characterTextData.GetSanzokuKitaText();
        p.Ng = null;
        p.DeleteCount = Singleton<GameDataManagerN>.Instance.EVENT_DIALOG_DELETE_TIME;

        CommonN.ShowDialog(p);

    }

    void SetEnemyDeleteDialog() {
        Singleton<SoundMan>.Instance.PlaySE("WIN", 0.5f);

        PopUP.PopUPData p = new PopUP.PopUPData();
        p.TypeFlg = 1;
        p.title = "山賊撃退";
        p.text = characterTextData.GetSanzokuNigeText();
        p.Ng = new PopUP.CallNGButton(CallSanzokuFinish);
        
        CommonN.ShowDialog(p);

    }

    /// <summary>
    /// Builds the status text from the skill master entry for _type, falling back to empty text and
    /// 0 when there is none. It plays the text on a pooled ItemEffects effect at this position.
    /// </summary>
    private void StartStatusEffect(int _type, int _add, int _exp) {
        
        SkillMaster master = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
        SkillData skill_data = master.GetSkillDataByID(_type);

        ItemMaster imaster = Singleton< GameDataManagerN >.Instance.GetData<ItemMaster>(GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER);
        string skill_text = string.Empty;
        int skill_num = 0;
        if ( skill_data != null ) {
            skill_text = skill_data.text;
            skill_num = skill_data.num;
        }
        string status_text = imaster.GetSkillText(  skill_text, skill_num, _add, _exp);

        GameObject effect_root = CommonN.GetUseEffect("ItemEffects");
        effect_root.SetActive(true);
        effect_root.transform.GetChild(0).GetComponent<EffectController>().StartEffect(transform.localPosition, status_text);

    }

    void CallBack() { }


    /// <summary>
    /// GetDataObject serializes these public fields, so they are what a restored visit keeps.
    /// </summary>
    public class GueastData {
        public int uid;
        public int friend_id;           //ゲストキャラクターの情報保存用・id
        public int step = 0;            //何回ボタンが押されたか
        /// <summary>
        /// The number of taps needed to defeat a SANZOKU or TEKISYU. StartChild sets it for every
        /// rolled kind.
        /// </summary>
        public int tap = 0;
        public GUEAST_TYPE type;		//種類
    }

    bool isEventing = false;
    GueastData gueastData = null;
    
    public GameObject drapItem;
    
    /// <summary>
    /// The last UID handed out, shared by all visitors so that TimeMan keys stay distinct.
    /// </summary>
    static int GueastUID = 0;
    //仲間キャラの効果
    public CharacterMaster.CharacterSkillData[] eventEffects = {
        new CharacterMaster.CharacterSkillData(1, 10, 1),
        new CharacterMaster.CharacterSkillData(1, 50, 1),
        new CharacterMaster.CharacterSkillData(1, 100, 1),
        new CharacterMaster.CharacterSkillData(1, 500, 1),
        new CharacterMaster.CharacterSkillData(1, 1000, 1),
    };

    public CharacterTextData characterTextData = new CharacterTextData();

    TimeMan.TIMER_KEY key = TimeMan.TIMER_KEY.GUEST_TIMER;
    public float time = 30;

    //キャラクターの画面上のポジション
    Vector3[] fadePosition = {
        new Vector3(495,-184,0),
        new Vector3(240,-184,0),
        new Vector3(-240,-184,0),
        new Vector3(-495,-184,0),
    };

    /// <summary>
    /// Resolves or creates the data, rolls a kind if it is still NON, picks a character and sprite,
    /// then starts the timer. A restored visitor skips the fade-in and keeps its kind and tap
    /// count.
    /// </summary>
    public override void StartChild() {
        
        int[] flag = CommonN.ChangeFlagListFromIDList(allIDList);
        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

        if (gueastData == null) {
            gueastData = new GueastData();
            gueastData.uid = ++GueastUID;
            nextState = STATE.FADEIN;
        }
        else {
            // Raising the counter to the restored UID keeps later visitors from reusing it.
            GueastUID = Mathf.Max(GueastUID, gueastData.uid);
            nextState = STATE.WAIT;
        }

        if (gueastData.type == GUEAST_TYPE.NON) {

            //敵の場合
            if (GameObject.FindGameObjectWithTag("TekisyuTag") != null) {
                gueastData.type = GUEAST_TYPE.TEKISYU;
                // Integer division runs left to right, so fewer than 10 cleared stages gives 0.
                // With 25 stages and a TEKISYU_ATTACK_COUNT of 3, minTap is 2 * 3 / 3 = 2, and tap
                // falls in 2 to 6.
                int minTap = data.GetClearStage() / 10 * Singleton<GameDataManagerN>.Instance.TEKISYU_ATTACK_COUNT / 3;
                gueastData.tap = Random.Range(minTap, minTap + 5);
            }
            else {

                CharacterMaster master = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
                int[] gueast = CommonN.ChangeFlagListFromIDList(gueastIDList);
                int[] meetTheRequired = master.GetsFlagListInMeetTheRequired(gueast, data.ca_lv + data.ls_lv + data.pp_lv + data.lv);
                int[] meetTheRequiredFriendFlag = data.GetFriendsList(meetTheRequired);

                int[] notFriendsList = data.GetNotFriendsList(CommonN.ChangeFlagListFromIDList(gueastIDList));
                int kind = 0;
                // Rolls again until the kind is not GUEAST, so this branch never produces a GUEAST
                // visitor.
                while (true) {
                    int rate = Random.Range(0, 100);

                    kind = 1;       //種類
                    // Subtracts each weight until the roll fits. Rolls 0-7 give NORMAL, 8-43
                    // FRIEND, 44-93 GUEAST (rolled again) and 94-99 SANZOKU, so the final results
                    // split 8:36:6.
                    for (int i = 0; i < FRIEND_RATE.Length; i++) {
                        int ratio = FRIEND_RATE[i];
                        if (rate <= ratio) {
                            kind = i + 1;
                            break;
                        }
                        rate -= ratio;
                    }

                    gueastData.type = (GUEAST_TYPE)kind;
                    Logger.Log("" + gueastData.type);
                    if (gueastData.type != GUEAST_TYPE.GUEAST) {
                        break;
                    }
                }

                // With 6 cleared stages and a SANZOKU_ATTACK_COUNT of 5, minTap is 10 + 30 / 3 =
                // 20, and tap falls in 20 to 29.
                int minTap = 10 + data.GetClearStage() * Singleton<GameDataManagerN>.Instance.SANZOKU_ATTACK_COUNT / 3;
                gueastData.tap = Random.Range(minTap, minTap + 10);
            }

        }

        int[] list = null;

        switch (gueastData.type) {
        case GUEAST_TYPE.NORMAL:
            // Unity returns the lower bound when both integer bounds match, so NORMAL visits
            // always get 20.
            time = Random.Range(20, 20);
            list = CommonN.ChangeFlagListFromIDList(allIDList);
            list = data.GetFriendsList(list);
            break;
        case GUEAST_TYPE.FRIEND:
            time = Random.Range(50, 120);
            list = CommonN.ChangeFlagListFromIDList(gueastIDList);
            list = data.GetFriendsList(list);
            break;
        case GUEAST_TYPE.GUEAST:
            time = Random.Range(30, 60);
            list = CommonN.ChangeFlagListFromIDList(gueastIDList);
            list = data.GetNotFriendsList(list);
            break;
        case GUEAST_TYPE.SANZOKU:
            time = Random.Range(50, 120);
            list = CommonN.ChangeFlagListFromIDList(enemyIDList);
            break;
        case GUEAST_TYPE.TEKISYU:
            time = 9999999;
            list = CommonN.ChangeFlagListFromIDList(Singleton<GameDataManagerN>.Instance.TEKISHU_ENEMY_ID);
            break;
        }

        // A restored character is kept. A new one is drawn from the kind's candidate list.
        if (gueastData.friend_id == 0) {
            gueastData.friend_id = CommonN.RandomRangeCostum(list);
        }

        // Any GUEAST_ID other than -1 overrides the choice for every kind, restored ones included.
        if (Singleton<GameDataManagerN>.Instance.GUEAST_ID != -1) {
            gueastData.friend_id = Singleton<GameDataManagerN>.Instance.GUEAST_ID;
        }

        transform.FindChild("Text").GetComponent<UILabel>().text = gueastData.type.ToString() + " chara_id : " + gueastData.friend_id;
        SetCharacterSprite(gueastData.friend_id);
        
        var man = Singleton<TimeMan>.Instance;


        // Deleting first leaves one timer per UID, and a restored visitor gets a fresh timer with
        // the newly drawn time.
        man.DeleteKey(key, "" + gueastData.uid);
        man.CreateTimerOnce(key, time, 1, "" + gueastData.uid);



        isEventing = true;
    }

    public override void UpdateChild() {
        
        TimeMan man = Singleton<TimeMan>.Instance;
        // Once the timer has fired, the fade-out starts even if no tap happened.
        if (man.GetTimerFinishCount(key, "" + gueastData.uid, true) > 0) {
            nextState = STATE.FADEOUT;
        }
    }

    /// <summary>
    /// Each list holds two steps. Fade-in walks fadePosition[0..1] and fade-out walks
    /// fadePosition[2..3], one per step.
    /// </summary>
    protected override void CreateStateList() {
        stateList.fadeinState.Add(STATE.FADEIN);
        stateList.fadeinState.Add(STATE.FADEIN);

        stateList.fadeoutState.Add(STATE.FADEOUT);
        stateList.fadeoutState.Add(STATE.FADEOUT);

        stateList.normalState.Add(STATE.MOVE);
        stateList.normalState.Add(STATE.WAIT);
    }

    protected override void ChangeState() {
        if (gueastData.type == GUEAST_TYPE.SANZOKU) {
            if (state == STATE.FADEIN && nextState == STATE.WAIT) {
                // sanzokuEventCount starts at 1 and drops on each call that sees FADEIN heading to
                // WAIT. The entry dialog therefore shows on the second such call and never again.
                if (sanzokuEventCount == 0) {
                    SetEnemyDialog();
                }
                sanzokuEventCount--;

            }
        }

        // Past the end of the current list, a finished fade-out deletes the visitor. Otherwise the
        // list for nextState is loaded.
        if (step >= stateList.nowState.Count) {
            step = 0;
            if (state == STATE.FADEOUT) {
                DeleteGueast();
                return;
            }
            state = nextState;
            // Indexed by the STATE value, so the entries must follow the STATE enum's order.
            List<STATE>[] transMap = {
                    stateList.normalState,
                    stateList.normalState,
                    stateList.fadeinState,
                    stateList.fadeoutState,
                };
            stateList.nowState = transMap[(int)state];
            // Defaulting to WAIT makes the idle list follow a fade-in unless something else sets
            // nextState.
            nextState = STATE.WAIT;
        }

        state = stateList.nowState[step];
        int f = step;

        switch (state) {
        case STATE.FADEIN:
            SetNextPosition(1.0f, fadePosition[f].x, fadePosition[f].y);
            break;
        case STATE.FADEOUT:
            f = step + 2;
            SetNextPosition(1.0f, fadePosition[f].x, fadePosition[f].y);
            break;
        default:
            initFlag = true;
            break;
        }
        step++;

    }

    //山賊イベント用
    private int sanzokuEventCount = 1;
}

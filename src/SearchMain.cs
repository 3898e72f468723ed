/*
 * Runs a timed search that costs coins. Paying rolls an outcome and a rarity from weight tables,
 * starts a saved timer whose length depends on the outcome, and pays out the result once the timer
 * is done and the player taps again. Search handles the taps: it either opens the start popup,
 * whose buttons call CallSearch or CallSpeedSearch, or, while searching, shows the progress
 * animation or finishes the search. The steps share the searching flag, use_coin, search_type and
 * chara_rality, plus save keys and the SEARCH_TIMER key "0", so a search survives a restart.
 * Update only redraws the remaining time and sets the finished badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchMain : MonoBehaviour {
    /// <summary>
    /// True from a started or resumed search until FinishSearch runs. It decides which branch
    /// Search takes and whether Update draws the timer.
    /// </summary>
    private bool searching = false;
    /// <summary>
    /// Normal search price, set by Search each time the start popup opens. CallSearch and
    /// CallSpeedSearch read it, so they must come after that popup.
    /// </summary>
    private int need_coin;
    /// <summary>
    /// Coins actually paid for the running search. It also scales the coin and troop rewards in
    /// SearchResult, and Start restores it from save data.
    /// </summary>
    private int use_coin;
    private int search_target;
    /// <summary>
    /// Set once the timer has finished and cleared by FinishSearch. Update passes it to the header
    /// every frame.
    /// </summary>
    private bool searchEndFlag = false;

    public Transform LayoutParent;

    public enum SEARCH_TYPE{
        CHARA,//キャラ
        COIN,//コイン
        MILI,//兵力
        MISS,//失敗
        END
    }

    public enum SEARCH_CHARA_RALITY{
        NORMAL,//通常
        RARE,//レア
        SUPER_RARE,//スーパーレア
        END
    }

    /// <summary>
    /// Weights in SEARCH_TYPE order (CHARA, COIN, MILI, MISS). They sum to 100 to match the 0-99
    /// roll in CallStartSearch.
    /// </summary>
    private int[] searchTypeRates = new int[]{50,20,20,10};//キャラ・コイン・魅力・失敗の比率
    /// <summary>
    /// Weights for NORMAL, RARE and SUPER_RARE, which also sum to 100.
    /// </summary>
    private int[] searchCharaRalityRates = new int[]{55,35,10};//キャラ・レア・スーパーレアの比率

    private SEARCH_TYPE search_type = SEARCH_TYPE.CHARA;
    private SEARCH_CHARA_RALITY chara_rality = SEARCH_CHARA_RALITY.NORMAL;

    public static readonly int SEARCH_NEED_COIN_BASE = 100;//探索に必要なコイン（初期時）
    public static readonly int SEARCH_NEED_COIN_UP_RATE = 10;//探索に必要なコインの上昇値

    /// <summary>
    /// Indexed as chosen in CallStartSearch: 0 to 2 for character rarity NORMAL, RARE and
    /// SUPER_RARE, 3 for COIN, 4 for MILI and 5 for MISS.
    /// </summary>
    public static readonly int[] SEARCH_TIME_NORMAL = new int[]{240,1200,3600,180,180,30};//探索の時間（普通）コモン・レア・スーパーレア・コイン・兵・魅力
    public static readonly int[] SEARCH_TIME_SPEED = new int[]{10,10,10,10,10,10};//探索の時間（急速）コモン・レア・スーパーレア・コイン・兵・魅力
    public static readonly int SHOW_SPEED_SEARCH_COIN = 300;//急速探索表示する為のコイン数


    // Use this for initialization
    void Start () {
        //タイマーの確認
        bool active = Singleton<TimeMan>.Instance.IsKeyActive(TimeMan.TIMER_KEY.SEARCH_TIMER,"0");
        // A live SEARCH_TIMER means a search was under way when the scene loaded, so the timer
        // layout is shown and the saved kind and cost are restored. The rarity is not restored
        // here because SearchResult reads it from save data.
        LayoutParent.gameObject.SetActive(active);
        searching = active;
        if(active){//再開時は保存した探索内容を使う
            search_type = (SEARCH_TYPE)Singleton<SaveDataN>.Instance.LoadDataInt("SEARCH_KIND");
            use_coin = Singleton<SaveDataN>.Instance.LoadDataInt("SEARCH_COIN");
        }
    }
    
    // Update is called once per frame
    void Update () {
        if(searching){
            // The remaining time is read each frame. Once the timer reports a finish, it is forced
            // to 0:00 so the display rests there.
            TimeMan.TimeDetale detale = Singleton<TimeMan>.Instance.GetTimerRemainingDetale(TimeMan.TIMER_KEY.SEARCH_TIMER,"0");
            //探索完了
            if( Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.SEARCH_TIMER,"0",false) > 0) {
                detale.sec = 0;
                detale.min = 0;
                if(!searchEndFlag){
                    searchEndFlag = true;
                }
            }
            LayoutParent.Find("TimeMin").GetComponent<DigitsAction>().ChangeDigits(detale.min);
            LayoutParent.Find("TimeSec").GetComponent<DigitsAction>().ChangeDigits(detale.sec);
        }    
        // This runs even when no search is active, so the header's finished badge is cleared after
        // FinishSearch resets the flag.
        gameObject.GetComponent<Header_Footre>().ShowSearchEndFlag(searchEndFlag);
    }

    //探索が開始されていない時の動作
    public void Search(){
        // Tap handler for the search button. While searching, it finishes the search or shows
        // progress; otherwise it prices the search and opens the start popup.
        if(searching){
            //探索が完了していたら
            int finish = Singleton<TimeMan>.Instance.GetTimerFinishCount(TimeMan.TIMER_KEY.SEARCH_TIMER,"0",true);
            if(  finish > 0){
                int seen_num = Singleton<SeenSelectSysN>.Instance.GetNowSeenNum();
                // Results are only shown from the main page. From another scene, the SEARCH_DATA
                // flag is set and the main page is loaded instead.
                if(seen_num == (int)SeenSelectSysN.SEEN_DATA.MAINPAGE){//メニューなら抜ける
                    FinishSearch();
                }else{//それ以外ならメニューに戻ってからシーンを抜ける
                    Singleton<GameDataManagerN>.Instance.SetData<bool>(true,GameDataManagerN.GAME_DATA_TAG.SEARCH_DATA);//探索の結果オープンを行うことの通知
                    Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
                }
            }else{//ポップアップを呼ぶ
                ShowSearching();
            }
        }else{

            PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);//データの通知

            // The price grows by 10 per counted search. With searchCount 3 it is 100 + 3*10 = 130
            // coins, and the speed option costs 325.
            need_coin=SEARCH_NEED_COIN_BASE+(player.searchCount*SEARCH_NEED_COIN_UP_RATE);
            PopUPSearchStart.PopUPData data = new PopUPSearchStart.PopUPData();
            data.TypeFlg = 0;
            data.title ="探索";
            data.text = "新たな仲間を探索します。";
            data.SearchBtn = CallSearch;
            data.SpeedSearchBtn = CallSpeedSearch;
            data.Close = CancelSearch;

            data.searchCoin = "" + need_coin;
            data.speedSearchCoin = "" + GetSpeedCoin(need_coin);
            Singleton<GameDataManagerN>.Instance.SetData<PopUPSearchStart.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
            Singleton<DialogN>.Instance.SetDialogWindow("PopUPSearchStart","PopUPSearchStart_UI_Root","PopUPSearchStart_Panel");
        }
    }

    /// <summary>
    /// The speed price is 2.5 times the base, truncated toward zero: 130 gives 325, and 101 gives
    /// 252.
    /// </summary>
    public int GetSpeedCoin(int _base){
        return (int)(_base*2.5f);
    }

    //探索開始
    public void CallSearch(){
        CallStartSearch(need_coin,SEARCH_TIME_NORMAL);
    }

    //急速探索開始
    public void CallSpeedSearch(){
        CallStartSearch(GetSpeedCoin(need_coin),SEARCH_TIME_SPEED);
    }

    /// <summary>
    /// Shared start path for both search speeds. _times must have six entries laid out like
    /// SEARCH_TIME_NORMAL.
    /// </summary>
    public void CallStartSearch(int _coin,int[] _times){
        use_coin = _coin;
        PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        if(player.coin >= use_coin ){
            LayoutParent.gameObject.SetActive(true);
            player.coin-=use_coin;
            player.Save();

            //探索を行う
            searching = true;
            // Random.Range with ints excludes the upper bound, so the roll is 0 to 99 and always
            // lands inside the 100-point weight table.
            int rand = Random.Range(0,100);
            int[] typeRates = ApplyParam(searchTypeRates,1);
            search_type = (SEARCH_TYPE)SelectType(rand,typeRates);
            
            Logger.Log("type "+rand+" , search_type "+search_type);
            
            //探索時間
            rand = Random.Range(0,100);
            
            // Rarity is rolled for every outcome, but it only affects the time and the reward when
            // the outcome is CHARA.
            int[] ralityRates = ApplyParam(searchCharaRalityRates,2);
            chara_rality = (SEARCH_CHARA_RALITY)SelectType(rand,ralityRates);
            Logger.Log("rality "+rand+" , chara_rality "+chara_rality);
            
            // Picks the timer length from _times by outcome, and for CHARA also by rarity. For
            // example, a RARE character on a normal search uses _times[1] = 1200.
            int seconds = 0;
            if(search_type ==SEARCH_TYPE.CHARA ){
                if(chara_rality == SEARCH_CHARA_RALITY.NORMAL){
                    seconds = _times[0];
                }else if(chara_rality == SEARCH_CHARA_RALITY.RARE){
                    seconds = _times[1];
                }else if(chara_rality == SEARCH_CHARA_RALITY.SUPER_RARE){
                    seconds=_times[2];
                }
            }else if (search_type == SEARCH_TYPE.COIN){
                seconds = _times[3];
            }else if(search_type == SEARCH_TYPE.MILI){
                seconds=_times[4];
            }else if(search_type == SEARCH_TYPE.MISS){
                seconds = _times[5];
            }
            
            // The timer and its keys are saved first, then the rarity, kind and cost, so Start and
            // SearchResult can rebuild the search after a restart.
            Singleton<TimeMan>.Instance.CreateTimer(TimeMan.TIMER_KEY.SEARCH_TIMER,seconds,1.0f,"0",false);
            Singleton<TimeMan>.Instance.SaveKeys();

            // The SEARCH_TYPE key holds the rarity, not the outcome; the outcome is stored under
            // SEARCH_KIND.
            Singleton<SaveDataN>.Instance.SaveDataInt("SEARCH_TYPE",(int)chara_rality);//探索結果以外に終了した時にリジューム用の識別データ
            Singleton<SaveDataN>.Instance.SaveDataInt("SEARCH_KIND",(int)search_type);
            Singleton<SaveDataN>.Instance.SaveDataInt("SEARCH_COIN",use_coin);
        }else{
            // When the player cannot pay, only use_coin changes, and a dialog shows the shortfall.
            // For example, a price of 325 with 200 coins reports 125 missing.
            PopUP.PopUPData data = new PopUP.PopUPData();
            data.TypeFlg = 1;
            data.title = "探索";
            data.text = "コインが" + (use_coin - player.coin) + "枚足りません。";
            data.Ok = null;
            data.Ng = null;
            CommonN.ShowDialog(data);
        }
    }

    //探索の補正
    public int[] ApplyParam(int[] _rates,int _type){
        PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        if(_type ==1){
            _rates[3] -= 0*player.ca_lv;
            _rates[0] += 0*player.ca_lv;
        }else if(_type==2){
            _rates[0] -= 0*player.ca_lv;
            _rates[2] += 0*player.ca_lv;
        }
        return _rates;
    }

    //ランダム値から値を選出する
    public int SelectType(int _rand,int[] _rates){
        // Walks the weights, subtracting each one the roll passes. With {50,20,20,10} and a roll
        // of 75: 75 is not below 50 (25 left), 25 is not below 20 (5 left), and 5 is below 20, so
        // index 2 is returned. A roll at or above the total returns 0.
        int ret = 0;
        for(int i = 0;i<_rates.Length;i++){
            if(_rand < _rates[i]){
                ret = i;
                break;
            }else{
                _rand -= _rates[i];
            }
        }
        Logger.Log("SelectType ret : "+ret);
        return ret;
    }

    public void CancelSearch(){
        
    }

    //探索中の時の表示
    private void ShowSearching(){
        CommonN.PlayFlash("searching",new LWFAnimation.CallBackFlashAnimation(CallSearchingEnd),true,true);
    }

    public void CallSearchingEnd(int end){}

    //探索終了の表示
    public void FinishSearch(){
        // State is cleared and the timer deleted before the end animation plays, so a repeated tap
        // during it takes the not-searching path.
        searching = false;
        searchEndFlag = false;
        Singleton<TimeMan>.Instance.DeleteKey(TimeMan.TIMER_KEY.SEARCH_TIMER,"0");
        // SearchResult is the animation callback and runs the payout.
        CommonN.PlayFlash("searchend",new LWFAnimation.CallBackFlashAnimation(SearchResult),true,true);
    }

    public void SearchResult(int result){
        // Only the callback value -1 leads to a payout; any other value returns without changing
        // anything.
        if(result != -1){
            return;
        }
        LayoutParent.gameObject.SetActive(false);
        if(search_type ==SEARCH_TYPE.CHARA ){
            // Rarity comes from save data rather than the field, so the payout matches the rolled
            // rarity after a restart too.
            int typeint=Singleton<SaveDataN>.Instance.LoadDataInt("SEARCH_TYPE");
            bool check = CharacterGet((SEARCH_CHARA_RALITY)typeint);
            if(!check){//法則を満たす仲間がいなければコイン発見に書き換え
                search_type = SEARCH_TYPE.COIN;
            }
        }
        if(search_type ==SEARCH_TYPE.COIN ){
            // The upper bound is exclusive, so with use_coin 100 the reward is 100 to 209 coins.
            int coin = Random.Range(use_coin,use_coin+(int)(use_coin*1.1f));
            
            
            PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);//データの通知
            CommonN.ShowDialog(new PopUP.PopUPData(){TypeFlg = 1, title = "探索", text = "コインを発見してきました。\n"+player.coin+"⇒"+(player.coin+coin), Ok = new PopUP.CallOKButton(CancelSearch), Ng = new PopUP.CallNGButton(CancelSearch)});
            
            player.coin+=coin;
            player.Save();
        }else if(search_type ==SEARCH_TYPE.MILI ){
            PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            // Troops scale with the price paid. With use_coin 130 the roll is 40 to 129, since the
            // upper bound is exclusive.
            int mili = Random.Range(use_coin-SEARCH_NEED_COIN_BASE+SEARCH_NEED_COIN_UP_RATE,use_coin);

            // The dialog shows the new troop count clamped to the range 0 to MilMax.
            CommonN.ShowDialog(new PopUP.PopUPData(){TypeFlg = 1, title = "探索", text = "兵を連れてきました。\n"+player.Mil+"⇒"+(Mathf.Clamp(player.Mil+mili,0,player.MilMax)), Ok = new PopUP.CallOKButton(CancelSearch), Ng = new PopUP.CallNGButton(CancelSearch)});
            
            player.Mil += mili;
            player.Save();
        }else if(search_type ==SEARCH_TYPE.MISS){
            CommonN.ShowDialog(new PopUP.PopUPData(){TypeFlg = 1, title = "探索", text = "何も見つかりませんでした。\n魅力を高めてから再チャレンジしよう!", Ok = new PopUP.CallOKButton(CancelSearch), Ng = new PopUP.CallNGButton(CancelSearch)});
        }
    }

    /// <summary>
    /// Picks a random character of the given rarity through GetCharasByRare (1, 2 or 3 for NORMAL
    /// to SUPER_RARE). When a tier is empty it steps to the next rarity, wrapping after SUPER_RARE;
    /// for example, an empty SUPER_RARE tries NORMAL, then RARE. It returns false only when all
    /// three tiers are empty; on success it updates the player and opens PopUPSearch. chara_rality
    /// ends up as the tier actually used.
    /// </summary>
    public bool CharacterGet(SEARCH_CHARA_RALITY _type){
        PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        CharacterMaster cMaster = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        CharacterData [] elements = null;
        chara_rality = _type;
        if(chara_rality == SEARCH_CHARA_RALITY.NORMAL){
            elements = cMaster.GetCharasByRare(1,player);
        }else if(chara_rality ==SEARCH_CHARA_RALITY.RARE){
            elements = cMaster.GetCharasByRare(2,player);
        }else if (chara_rality == SEARCH_CHARA_RALITY.SUPER_RARE){
            elements = cMaster.GetCharasByRare(3,player);
        }

        if(elements.Length == 0){
            int next = ( int)chara_rality+1;
            chara_rality = (SEARCH_CHARA_RALITY)(next%(int)SEARCH_CHARA_RALITY.END);
            if(chara_rality == SEARCH_CHARA_RALITY.NORMAL){
                elements = cMaster.GetCharasByRare(1,player);
            }else if(chara_rality ==SEARCH_CHARA_RALITY.RARE){
                elements = cMaster.GetCharasByRare(2,player);
            }else if (chara_rality == SEARCH_CHARA_RALITY.SUPER_RARE){
                elements = cMaster.GetCharasByRare(3,player);
            }
        }
        //次がない時は飛ばす
        if(elements.Length == 0){
            int next= ( int)chara_rality+1;
            chara_rality = (SEARCH_CHARA_RALITY)(next%(int)SEARCH_CHARA_RALITY.END);
            if(chara_rality == SEARCH_CHARA_RALITY.NORMAL){
                elements = cMaster.GetCharasByRare(1,player);
            }else if(chara_rality ==SEARCH_CHARA_RALITY.RARE){
                elements = cMaster.GetCharasByRare(2,player);
            }else if (chara_rality == SEARCH_CHARA_RALITY.SUPER_RARE){
                elements = cMaster.GetCharasByRare(3,player);
            }
        }
        //3つ見て対象がなければ、仲間付与しない
        if(elements.Length == 0){return false;}
        
        int charaint = Random.Range(0,elements.Length);
        CharacterData chara = elements[charaint];
        // For a character that is not new, the level text is read from friendInvate indexed by id
        // minus one, while the icon sprites below are indexed by the id itself.
        bool newchara = player.GetNewChara(chara.id);
        
        string level_text = string.Empty;
        if(!newchara){
            int befor_lv = player.friendInvate[chara.id-1];
            level_text = (befor_lv)+" ⇒ " +(befor_lv+1);
        }
        int chara_count = player.GetCharaCount(chara.id);
        // searchCount, which sets the next search price, rises only while this character's count
        // is under 9.
        if(chara_count < 9){
            player.searchCount ++;
        }
        PopUPSearch.PopUPData data = new PopUPSearch.PopUPData(1, string.Empty, chara.name+"を発見しました!!\n"+level_text, new PopUPSearch.CallOKButton(CancelSearch), new PopUPSearch.CallNGButton(CancelSearch));
        List<Sprite> sprites = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE);
        data.sprite = sprites[chara.id];
        Singleton<GameDataManagerN>.Instance.SetData<PopUPSearch.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
        Singleton<DialogN>.Instance.SetDialogWindow("PopUPSearch","PopUPSearch_UI_Root","PopUPSearch_Panel");
        return true;
    }

}

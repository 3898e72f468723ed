/*
 * Holds the player's persistent progression: stat experience and levels, currency, owned and
 * duplicate characters, items, world progress and a game-over history. The full constructor builds
 * a new-game record at state 1, which GameDataManagerN promotes to 2. Save writes to both the
 * in-memory store and SaveDataN, but only once state reaches 2. Reset applies the game-over
 * penalty and GameReset starts a fresh run, both saving straight to SaveDataN. Character IDs are
 * 1-based indexes into friend and friendInvate. The battle reward helpers return values without
 * changing any field, except GetRemMilitaly, which caches its result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerData
{
    public int all_lv { get; set; }
    //マスターデータのキャラ番号
    public int id { get; set; }
    //現在のレベル
    public int lv { get; set; }
    //経験値
    public double exp { get; set; }
    //お金
    public int coin { get; set; }
    //haizai
    public int dust { get; set; }
    //所持飽きる
    public int drop_coin { get; set; }
    //死んだ回数
    public int death { get; set; }
    //パワー
    public double pp { get; set; }
    //LIFE
    public double ls { get; set; }
    //MAGIC
    public double ca { get; set; }
    //プレイヤーの個人みりたりーど
    public int mil { get; set; }
    /// <summary>
    /// Setting Mil clamps to [0, lv * 100], while writing mil directly does not. For example, at lv
    /// 3, assigning 450 stores 300.
    /// </summary>
    public int Mil
    {
        get { return mil; }
        set { this.mil = Mathf.Clamp(value, 0, this.MilMax); }
    }
    public int MilMax
    {
        get
        {
            return this.lv * 100;
        }
    }

    //パワーの飽きる	
    public int pp_lv { get; set; }
    //LIFEの飽きる	
    public int ls_lv { get; set; }
    //MAGICの飽きる	
    public int ca_lv { get; set; }
    //所持アイテム
    public int[] item { get; set; }
    //新しく仲間になったキャラ
    public bool[] newMember { get; set; }
    //なかまの数char
    public int[] member { get; set; }
    //キャラ所持数
    public int[] friend { get; set; }
    //ダブり所持数
    public int[] friendInvate { get; set; }
    //仲間のチケット数
    public int[] world { get; set; }
    //制覇ミリタリーをもとめたら記録しておく
    public int[] worldRemMilitary { get; set; }
    //現在どこのエリア
    public int MapNo { get; set; }
    //現在どこのエリアのレベル
    public int MapLevel { get; set; }
    public List<PlayerHistoryData> playerHistoryData { get; set; }

    //プレイヤーの状態(-1:初期化中、5:初期化完了)
    public int state;
    public int itemCount;
    public int winCount;
    public int searchCount;
    public static int PARAMS_MAX = 99;
    public static int NOMIN_ID = 31;
    public static int FRIEND_MAX_LEVEL = 20;//キャラの最大親愛ランク
    public bool startChara = true;
    public int gameClearCount = 1;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PlayerData()
    {
        this.state = 0;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name='friendMax'>
    /// Friend max.
    /// </param>
    /// <param name='worldMax'>
    /// World max.
    /// </param>
    public PlayerData(int friendMax, int worldMax, int itemMax, int memberMax)
    {
        // Arrays are sized from master table counts. friendMax must be at least 3, itemMax at
        // least 2 and memberMax at least 1, or the fixed index writes below throw.
        this.playerHistoryData = new List<PlayerHistoryData>();
        this.startChara = true;
        this.coin = 1000;
        this.death = 1;
        this.state = 1;
        this.id = PlayerData.NOMIN_ID;
        this.exp = 0;
        this.pp = 0;
        this.ls = 0;
        this.mil = 0;
        this.ca = 0;
        this.lv = 1;
        this.pp_lv = 1;
        this.ls_lv = 1;
        this.ca_lv = 1;
        this.drop_coin = 3;
        this.all_lv = 0;
        this.dust = GameDataManagerN.Instance.DEFAULT_DUST;

        var battle = 1;
        var maria = 2;
        var dave = 3;
        this.friend = new int[friendMax];
        this.friendInvate = new int[friendMax];
        // Character IDs 1, 2 and 3 start owned, stored at index id − 1.
        this.friend[battle - 1] = 1;
        this.friend[maria - 1] = 1;
        this.friend[dave - 1] = 1;
        this.MapNo = 0;
        this.MapLevel = 0;
        this.world = new int[worldMax];
        this.worldRemMilitary = new int[worldMax];
        this.item = new int[itemMax];

        this.item[0] = 1;
        this.item[1] = 1;

        this.member = new int[memberMax];
        // The first party slot holds character ID 2, and the remaining slots stay 0.
        this.member[0] = maria;
        this.newMember = new bool[memberMax];
    }

    /// <summary>
    /// データをセーブします
    /// </summary>
    /// <returns><c>true</c>, if data was saved, <c>false</c> otherwise.</returns>
    public bool Save()
    {
        // Below state 2 nothing is stored or written, and the method reports false.
        if (this.state >= 2)
        {
            GameDataManagerN.Instance.SetData(this, GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            SaveDataN.Instance.SaveData(this, SaveDataN.DATA_TAG.PLAYER_DATA);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 渡されたパラメータを加算する
    /// </summary>
    /// <param name="_type">増減させたいパラメータを指定</param>
    public void UpEXP(int _type, int _value)
    {
        // Types 1–2 add to coin, 3–4 to exp, and 8–10 to pp, ls and ca respectively. Types 11–14
        // add the same value to several stats, and 15 goes through Mil so it is clamped. Types 5–7
        // and any other value change nothing, and no level is recalculated here.
        switch (_type)
        {
            case 1:
                {
                    this.coin += _value;
                    break;
                }
            case 2:
                {

                    this.coin += _value;
                    break;
                }
            case 3:
                {
                    this.exp += _value;
                    break;
                }
            case 4:
                {
                    this.exp += _value;
                    break;
                }
            case 5:
                {
                    break;
                }
            case 6:
                {
                    break;
                }
            case 7:
                {
                    break;
                }
            case 8:
                {
                    this.pp += _value;
                    break;
                }
            case 9:
                {
                    this.ls += _value;
                    break;
                }
            case 10:
                {
                    this.ca += _value;
                    break;
                }
            case 11: // PPとCA
                {
                    this.pp += _value;
                    this.ca += _value;
                    break;
                }
            case 12:
                {
                    this.ls += _value;
                    this.ca += _value;
                    break;
                }
            case 13:
                {
                    this.pp += _value;
                    this.ls += _value;
                    break;
                }
            case 14:
                {
                    this.pp += _value;
                    this.ls += _value;
                    this.ca += _value;
                    break;
                }
            case 15:
                {
                    this.Mil += _value;
                    break;
                }
        }
    }

    /// <summary>
    /// ゲームオーバー時にプレイヤーのデータを初期化する
    /// </summary>
    public void Reset()
    {
        var overData = GameDataManagerN.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
        // Total level is accumulated before the level drops. The history entry is also written
        // before death and lv change, so it records the pre-penalty values.
        this.all_lv += this.lv;
        this.startChara = true;
        this.AddHistory(overData.type);
        this.drop_coin = 3;
        this.id = PlayerData.NOMIN_ID;
        this.exp = 0;
        // Random.Range with int bounds returns 1 to 3. The result is clamped to [1, 99], so, for
        // example, lv 2 minus 3 gives 1.
        this.lv = Mathf.Clamp(this.lv - UnityEngine.Random.Range(1, 4), 1, PlayerData.PARAMS_MAX);
        // Re-assigning through Mil re-clamps to the new lower MilMax. For example, mil 450 at lv 5
        // becomes 300 after dropping to lv 3.
        this.Mil = this.Mil;
        this.death++;
        // Writes straight to SaveDataN, bypassing the state check in Save.
        Singleton<SaveDataN>.Instance.SaveData(this, SaveDataN.DATA_TAG.PLAYER_DATA);
    }

    //ゲームオーバー時に成長した経験値を履歴に記録するメソッド
    public void AddHistory(string _deathState)
    {
        var world = GameDataManagerN.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
        //現在攻略中の世界
        var clearStage = this.GetClearStage();
        // clearStage is used as the index of the next world. Once it reaches the world count, a
        // fixed label replaces the world name. playerHistoryData must be non-null, and the
        // parameterless constructor leaves it null.
        if (clearStage >= world.world_data.Count)
        {
            PlayerHistoryData data = new PlayerHistoryData(_deathState, this.death, this.id, this.lv, "成都制圧", this.gameClearCount);
            this.playerHistoryData.Add(data);
        }
        else
        {
            WorldMaster.WorldData worldData = world.world_data[clearStage];
            PlayerHistoryData data = new PlayerHistoryData(_deathState, this.death, this.id, this.lv, worldData.name, this.gameClearCount);
            this.playerHistoryData.Add(data);
        }
    }

    /// <summary>
    /// 初期値と違っていたらリセットする
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_default"></param>
    /// <returns></returns>
    public int[] ResetArray(int[] _data, int _default)
    {
        // Changes the array in place and returns the same array. Only positive entries are
        // replaced, so negative values stay as they are.
        for (int i = 0; i < _data.Length; i++)
        {
            if (_data[i] > 0)
            {
                _data[i] = _default;
            }
        }
        return _data;
    }

    /// <summary>
    /// 初期値と違っていたらリセットする
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_default"></param>
    /// <returns></returns>
    public bool[] ResetArray(bool[] _data, bool _default)
    {
        // Every element ends equal to the default.
        for (int i = 0; i < _data.Length; i++)
        {
            if (_data[i] != _default)
            {
                _data[i] = _default;
            }
        }
        return _data;
    }

    /// <summary>
    /// 実数値のセット
    /// </summary>
    /// <returns></returns>
    public int[] GetLevelsToArray()
    {
        // The order is pp, ls, ca, then overall level. UpParamsLevelToArray and UpParamsEXPToArray
        // expect the same order and at least four elements.
        int[] levels = { this.pp_lv, this.ls_lv, this.ca_lv, this.lv };
        return levels;
    }
    /// <summary>
    /// EXPセット
    /// </summary>
    /// <returns></returns>
    public double[] GetEXPsToArray()
    {
        double[] exps = { this.pp, this.ls, this.ca, this.exp };
        return exps;
    }
    /// <summary>
    /// レベルを配列からセット
    /// </summary>
    /// <param name="_array"></param>
    public void UpParamsLevelToArray(int[] _array)
    {
        this.pp_lv = _array[0];
        this.ls_lv = _array[1];
        this.ca_lv = _array[2];
        this.lv = _array[3];
    }
    /// <summary>
    /// 指定のステータスのEXPをセットしてくれるメソッド
    /// </summary>
    /// <param name="_array"></param>
    public void UpParamsEXPToArray(double[] _array)
    {
        this.pp = _array[0];
        this.ls = _array[1];
        this.ca = _array[2];
        this.exp = _array[3];
    }
    /// <summary>
    /// 現在バトルマップから味方戦で呼べるキャラの数を返す
    /// </summary>
    /// <returns>バトルに出てくるキャラの数</returns>
    public int GetMemberNum()
    {
        var num = 0;
        //1/3,清河,張飛,関羽,
        int[] stage_up_num = { 0, 4, 12, 100, 110, 200, 210, 300 };
        // For example, MapNo 1 and MapLevel 5 give 105, which meets the thresholds 0, 4, 12 and
        // 100, so 4 members are returned. Any non-negative map position yields at least 1.
        var battle_No = MapNo * 100 + MapLevel;
        foreach (var item in stage_up_num)
        {
            if (battle_No >= item)
            {
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// 渡されたリストから仲間になっていないキャラのリストを返す
    /// </summary>
    /// <param name="_list"></param>
    /// <returns></returns>
    public int[] GetNotFriendsList(int[] _list)
    {
        var charaData = GameDataManagerN.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        var find = 0;
        // Overwrites the caller's array in place, marking 1 where the entry was at least 1 and
        // that character is not owned. It returns null when no entry qualifies. The list must be
        // no longer than friend.
        for (int i = 0; i < _list.Length; i++)
        {
            var requireLv = 0;
            if (_list[i] >= 1 && friend[i] == 0 && this.lv >= requireLv)
            {
                //仲間にしてないキャラを検索し出現リストにいれる
                _list[i] = 1;
                find++;
                Logger.Log(i + "番目出現可能");
            }
            else
            { //仲間になっているのは消す
                _list[i] = 0;
            }
        }
        if (find == 0)
        {
            return null;
        }
        return _list;
    }
    /// <summary>
    /// 渡されたリストから仲間になっているキャラのリストを返す
    /// </summary>
    /// <param name="_list"></param>
    /// <returns></returns>
    public int[] GetFriendsList(int[] _list)
    {
        var find = 0;
        for (int i = 0; i < _list.Length; i++)
        {
            //補正値が０以上かつフレンド数が１以上のキャラが抽出される
            if (_list[i] >= 1 && this.friend[i] >= 1)
            {
                _list[i] = 1;
                find++;
            }
            else
            { //仲間にしてないキャラは消す
                _list[i] = 0;

            }
        }
        if (find == 0)
        {
            return null;
        }
        return _list;
    }
    /// <summary>
    /// 現在のクリアしたステージ数を返す
    /// world == 0:クリアしてない
    /// world == 1以上:クリアした
    /// </summary>
    /// <returns></returns>
    public int GetClearStage()
    {
        int clearStage = 0;
        // Returns one past the highest index with a positive value, not the number of cleared
        // worlds. For example, {1,0,2,0} gives 3. GetNowStage performs the same computation.
        for (int i = 0; i < this.world.Length; i++)
        {
            if (this.world[i] > 0)
            {
                clearStage = i + 1;
            }
        }
        return clearStage;
    }

    public int GetNowStage()
    {
        int clearStage = 0;
        for (int i = 0; i < this.world.Length; i++)
        {
            if (this.world[i] > 0)
            {
                clearStage = i + 1;
            }
        }
        return clearStage;
    }

    /// <summary>
    /// プレイヤーのクリアしたステージと世界マスターデータを元に現在の行動エリアIDを返す
    /// </summary>
    /// <param name="_master"></param>
    /// <returns></returns>
    public int GetNowAreaID(WorldMaster _master)
    {
        int nowStage = GetNowStage();
        // Clamps into the table's index range, so once every world is cleared the last world's
        // area is used. For example, with 3 worlds and stage 3, index 2 is used.
        int nowStageLocal = Mathf.Clamp(nowStage, 0, _master.world_data.Count - 1);
        return _master.world_data[nowStageLocal].area_id;
    }


    /// <summary>
    /// 初めて捕まえたキャラかどうか
    /// </summary>
    /// <returns></returns>
    public bool GetNewChara(int _id)
    {
        bool new_flg = false;
        // Repeat catches are counted in friendInvate while friend stays at 1. The ID is 1-based.
        if (this.friend[_id - 1] > 0)
        {
            this.friendInvate[_id - 1]++;
            new_flg = false; // 既に配下あり
        }
        else
        {
            this.friend[_id - 1] = 1;
            new_flg = true; // 新規配下
        }
        return new_flg;
    }

    /// <summary>
    /// 仲間になってる人数を返す
    /// </summary>
    /// <returns></returns>
    public int GetCharaCount(int _id)
    {
        // For example, a character caught three times gives 1 + 2 = 3.
        return this.friend[_id - 1] + this.friendInvate[_id - 1];
    }

    /// <summary>
    /// バトル終了後のお客を川に返す
    /// </summary>
    /// <param name="_clear_flg">0:負け、1:ラウンド制バトルの敗北、2:勝利</param>
    /// <param name="_coin">報酬のコイン</param>
    /// <returns>増減があった場合のコイン計算後の数値</returns>
    public int UpBattleCoin(int _clear_flg, int _coin)
    {
        var add = 0;
        if (_clear_flg == 0)
        {
            // The ls_lv bonus is added before integer division. For example, coin 95 with ls_lv 2
            // gives 115, which yields 11 for flag 0, 23 for flag 1 and 115 for flag 2. Any other
            // flag yields 0.
            add = (_coin + ls_lv * 10) / 10;
        }
        else if (_clear_flg == 1)
        {
            add = (_coin + ls_lv * 10) / 5;
        }
        else if (_clear_flg == 2)
        {
            add = _coin + ls_lv * 10;
        }
        add = Mathf.Clamp(add, 0, 9999);
        return add;
    }

    /// <summary>
    /// バトルで倒したミリタリー数の戦果を五十段に加算する
    /// </summary>
    /// <param name="_clear_flg">_clear_flg:0 = 失敗:1 = 引き分け、2 = 勝利</param>
    /// <param name="_mil">未加算の戦果値</param>
    /// <returns>加算後の戦果値</returns>
    public int UpBattleMil(int _clear_flg, int _mil)
    {
        var ret = 0;
        if (_clear_flg == 0)
        {
            // Multiplies before dividing to limit truncation. For example, mil 100 with ls_lv 2
            // gives 110, which yields 55, 22 and 82 for flags 0, 1 and 2. Any other flag yields 0.
            ret = (_mil + ls_lv * 5) * 50 / 100; // 加算率５０％
        }
        else if (_clear_flg == 1)
        {
            ret = (_mil + ls_lv * 5) * 20 / 100; // 加算率２０％
        }
        else if (_clear_flg == 2)
        {
            ret = (_mil + ls_lv * 5) * 75 / 100; // 加算率７５％
        }
        ret = Mathf.Clamp(ret, 0, 9999);
        return ret;
    }

    /// <summary>
    /// タイトルから新規でゲームを始める時に呼ばれるメソッド
    /// </summary>
    public void GameReset()
    {
        // Unlike the constructor, this keeps coin, friend, friendInvate, history, gameClearCount
        // and state, and it keeps the existing array sizes.
        this.death = 1;
        this.id = PlayerData.NOMIN_ID;
        this.exp = 0;
        this.pp = 0;
        this.ls = 0;
        this.ca = 0;
        this.lv = 1;
        this.pp_lv = 1;
        this.ls_lv = 1;
        this.ca_lv = 1;
        this.drop_coin = 3;
        this.all_lv = 0;
        this.dust = GameDataManagerN.Instance.DEFAULT_DUST;
        this.mil = 0;

        //マリアの初期値
        var maria = 2;
        this.startChara = true;
        this.MapNo = 0;
        this.MapLevel = 0;

        // With a default of 0, every positive entry is zeroed.
        this.world = ResetArray(this.world, 0);
        this.worldRemMilitary = ResetArray(this.worldRemMilitary, 0);
        this.item = ResetArray(this.item, 0);

        this.item[0] = 1;
        this.item[1] = 1;

        this.member = ResetArray(this.member, 0);
        this.member[0] = maria;
        this.newMember = ResetArray(this.newMember, false);
        // Writes straight to SaveDataN, bypassing the state check in Save.
        SaveDataN.Instance.SaveData(this, SaveDataN.DATA_TAG.PLAYER_DATA);
    }

    /// <summary>
    /// 現在のミリタリー進捗度に制覇のよかんがあれば五十段に加算した値を返す
    /// if文の内容はクリア済みワールドの0.2をミリタリーに加算
    /// </summary>
    /// <param name="_world_id"></param>
    /// <param name="_mil"></param>
    public int GetRemMilitaly(int _world_id, int _mil)
    {
        // The value is cached per world and recomputed only while the stored value is 0 or less.
        // The first value is _mil, plus 20% per clear of that world capped at five clears, plus
        // 50% per completed run. For example, 100 with two clears and gameClearCount 3 gives 100 +
        // 40 + 100 = 240, and later calls return 240 regardless of _mil.
        int ret = worldRemMilitary[_world_id - 1];
        if (ret <= 0)
        {
            var success_rate = (int)(_mil * (Mathf.Clamp(this.world[_world_id - 1], 0, 5) * 0.2f));
            //ニューゲーム+になる度に半分の経験値	
            var subconciousness = (int)(_mil * ((this.gameClearCount - 1) * 0.5f));
            ret = _mil + success_rate + subconciousness;
            worldRemMilitary[_world_id - 1] = ret;
        }
        return ret;
    }

    /// <summary>
    /// One game-over record: the cause, the death count, the character, the level, the world label
    /// and the run count at that moment.
    /// </summary>
    public class PlayerHistoryData
    {
        public int deathCount;
        public int id;
        public int lv;
        public string deathState = string.Empty;
        public string world = string.Empty;
        public int clearCount = 1;

        public PlayerHistoryData() { }
        //死亡時の履歴を記録しておくクラス
        public PlayerHistoryData(string _deathState, int _deathCount, int _id, int _lv, string _world, int _clearCount)
        {
            this.deathState = _deathState;
            this.deathCount = _deathCount;
            this.id = _id;
            this.lv = _lv;
            this.world = _world;
            this.clearCount = _clearCount;
        }
    }
}

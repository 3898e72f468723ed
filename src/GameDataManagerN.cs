/*
 * Holds master tables and player data in memory for the rest of the game, keyed by the string form
 * of a GAME_DATA_TAG, next to a set of tunable gameplay constants. On the surviving instance's
 * Awake, LoadData reads each master table from SaveDataN, then loads or creates the player record
 * and saves it, then builds the character icon list. Other code reads entries with GetData<T> and
 * replaces them with SetData<T>. PlayerData.Save writes the player back through this store. A
 * separate string dictionary is kept by reference through the non-generic SetData and GetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDataManagerN : Singleton<GameDataManagerN>
{
    #region 列挙
    /// <summary>
    /// Each member's ToString is the dictionary key, so renaming a member changes which stored
    /// entry it reaches.
    /// </summary>
    public enum GAME_DATA_TAG
    {
        SHOP_MASTER,
        ITEM_MASTER,
        LEVEL_MASTER,
        DUST_MASTER,
        CHARACTER_MASTER,
        MAP_MASTER,
        SKILL_MASTER,
        MESSAGE_TEXT,
        PLAYER_DATA,
        POPUPDATA,
        FRIENDDATA,
        WORLD_MASTER,
        BATTLE_DATA,
        GAME_OVER,
        OVER_BACK,
        SHOP_MIL_MASTER,
        COMBO_MASTER,
        ICON_SPRITE,
        MIL_DATA,
        SEARCH_DATA,
        BATTLE_RESULT,
        ENEMY_PLACE_MASTER,
        FIRE_EVENT,
        LEVELUP_DATA,
    }
    #endregion
    public iTween.EaseType easeType = iTween.EaseType.linear;
    #region 定数
    public string APP_URL = "https://play.google.com/store/apps/details?id=jp.co.garlebex015";
    public int GUEAST_ID = -1;
    [System.NonSerialized] public string Maintenance = string.Empty;
    public int RESET_TYPE = -1; //-1:通常
    public int EXP_LV_RATE = 10;
    public int LOSE_UP_RATE = 4;//負け時の経験値絵本比率
    public int EVENE_ENEMY_TIME = 60; //敵周イベントの制限時間(秒)
    public int[] TEKISHU_ENEMY_ID = new int[] { 32, 33 }; //敵周IDs	
    public int TEKISYU_ATTACK_COUNT = 4; //敵周の攻撃数
    public int SANZOKU_ATTACK_COUNT = 2;  //山賊の攻撃
    /// <summary>
    /// Not serialized, so the inspector cannot override it. PlayerData's constructor and GameReset
    /// use it as the starting dust.
    /// </summary>
    [System.NonSerialized] public int DEFAULT_DUST = 7;
    public int EVENT_DIALOG_DELETE_TIME = 300; //イベント消えるまでの時間
    #endregion
    #region 変数
    public int MEMBER_TIME = 180;
    public int[] FRIENDS_USE_SKILLS = new int[] { 1, 5, 10 };
    public bool TUTORIAL_FLG = false;
    /// <summary>
    /// Replaced wholesale by the non-generic SetData. It is independent of the tagged object store
    /// below.
    /// </summary>
    private Dictionary<string, string> holdDatas = new Dictionary<string, string>();
    /// <summary>
    /// Values are stored as object and cast back to the caller's T on read.
    /// </summary>
    private Dictionary<string, System.Object> holdDataObjects = new Dictionary<string, System.Object>();
    #endregion
    #region M

    private void Awake()
    {
        // The same duplicate guard as the other singletons, so LoadData runs only once for the
        // surviving instance.
        if (this != Singleton<GameDataManagerN>.Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        base.Awake();
        LoadData();
    }

    // Use this for initialization
    void Start()
    {

    }
    #endregion
    #region その他

    #region セーブ、ロード関連
    /// <summary>
    /// マスターデータ系のセーブデータをロード
    /// </summary>
    private void LoadData()
    {
        // Master tables are stored before the player record is read, because a fresh PlayerData is
        // sized from the character, world and item table counts.
        var saveData = Singleton<SaveDataN>.Instance;
        //-----------------------SHOP
        SetData<ItemMaster>(saveData.LoadData<ItemMaster>(SaveDataN.DATA_TAG.ITEM_MASTER, false), GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER);
        SetData<ShopMaster>(saveData.LoadData<ShopMaster>(SaveDataN.DATA_TAG.SHOP_MASTER, false), GameDataManagerN.GAME_DATA_TAG.SHOP_MASTER);
        SetData<CharacterMaster>(saveData.LoadData<CharacterMaster>(SaveDataN.DATA_TAG.CHARACTER_MASTER, false), GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
        SetData<MapMaster>(saveData.LoadData<MapMaster>(SaveDataN.DATA_TAG.MAP_MASTER, false), GameDataManagerN.GAME_DATA_TAG.MAP_MASTER);
        SetData<SkillMaster>(saveData.LoadData<SkillMaster>(SaveDataN.DATA_TAG.SKILL_MASTER, false), GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
        SetData<WorldMaster>(saveData.LoadData<WorldMaster>(SaveDataN.DATA_TAG.WORLD_MASTER, false), GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
        SetData<GameOverData>(saveData.LoadData<GameOverData>(SaveDataN.DATA_TAG.GAME_OVER, false), GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
        SetData<ShopMilMaster>(saveData.LoadData<ShopMilMaster>(SaveDataN.DATA_TAG.SHOP_MIL_MASTER, false), GameDataManagerN.GAME_DATA_TAG.SHOP_MIL_MASTER);
        SetData<ComboMaster>(saveData.LoadData<ComboMaster>(SaveDataN.DATA_TAG.COMBO_MASTER, false), GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
        SetData<EnemyPlaceMaster>(saveData.LoadData<EnemyPlaceMaster>(SaveDataN.DATA_TAG.ENEMY_PLACE_MASTER, false), GameDataManagerN.GAME_DATA_TAG.ENEMY_PLACE_MASTER);

        // A state of 1 or less means the stored record is not a completed player. It is read up to
        // three times. If every read still reports state 1 or less, a new record is built with
        // eight member slots, promoted to state 2, and the tutorial flag is raised. Either way the
        // record has state 2 or more, so the following Save writes it.
        var playerData = saveData.LoadData<PlayerData>(SaveDataN.DATA_TAG.PLAYER_DATA);
        if (playerData.state <= 1)
        {
            playerData = saveData.LoadData<PlayerData>(SaveDataN.DATA_TAG.PLAYER_DATA);
            if (playerData.state <= 1)
            {
                playerData = saveData.LoadData<PlayerData>(SaveDataN.DATA_TAG.PLAYER_DATA);
                if (playerData.state <= 1)
                {
                    var max = GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER).character_data.Count;
                    var world = GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER).world_data.Count;
                    var item = GetData<ItemMaster>(GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER).item_data.Count;
                    var member = 8;
                    playerData = new PlayerData(max, world, item, member);
                    playerData.state = 2;
                    TUTORIAL_FLG = true;
                }
            }
        }
        playerData.Save();
        //-----アイコンスプライト
        var iconSprites = new List<Sprite>();
        // Sprites are looked up by name in the order of CHARACTER_ICON_NAMES, so an index into the
        // stored list matches an index into that array.
        var atlas = Resources.LoadAll<Sprite>("Character/CharacterIconAtlas");
        foreach (var iconName in CharacterMaster.CHARACTER_ICON_NAMES)
        {
            iconSprites.Add(CommonN.SerchSpriteByName(atlas, iconName));
        }
        SetData<List<Sprite>>(iconSprites, GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE);
        Logger.Log("Complete LoadMasterData");
    }

    /// <summary>
    /// 渡された文字列を保持しているキーに格納
    /// </summary>
    /// <param name='data'>格納したい文字列</param>
    public void SetData(Dictionary<string, string> data)
    {
        // Empties the previously held dictionary unless it is the one passed back, then keeps the
        // passed one by reference. Later changes made by the caller are visible here.
        if (holdDatas != data) holdDatas.Clear();
        holdDatas = data;
    }

    /// <summary>
    /// 現在保持している文字列を返します
    /// </summary>
    /// <returns>保持している文字列</returns>
    public Dictionary<string, string> GetData()
    {
        return holdDatas;
    }

    /// <summary>
    /// 引数に渡したオブジェクトをデータベースに登録してくれます
    /// </summary>
    /// <param name='dataObject'>
    /// 格納したいオブジェクト
    /// </param>
    /// <param name='tag'>
    /// どのデータベースに格納するかを指定
    /// </param>
    public void SetData<T>(T dataObject, GAME_DATA_TAG tag)
    {
        // The indexer overwrites any entry already stored under the same tag instead of throwing.
        holdDataObjects[tag.ToString()] = dataObject;
    }

    /// <summary>
    /// 引数で指定したデータベースのデータを返します
    /// </summary>
    /// <returns>
    /// 指定したデータベースのデータ
    /// </returns>
    public T GetData<T>(GAME_DATA_TAG tag) where T : new()
    {
        // When the tag is missing, a fresh T is returned but not stored, so changes to it are lost
        // unless passed to SetData. If the stored object is not a T, the cast throws.
        if (!holdDataObjects.ContainsKey(tag.ToString()))
            return new T();
        return (T)holdDataObjects[tag.ToString()];
    }

    public void DeleteData(GAME_DATA_TAG tag)
    {
        // Removing a tag that is not present is a no-op.
        holdDataObjects.Remove(tag.ToString());
    }

    /// <summary>
    /// 保持している全てのデータベースを初期化
    /// </summary>
    public void DeleteAllData()
    {
        // Clears every tagged entry, player data and icons included, but leaves the string
        // dictionary untouched. Later GetData calls return fresh instances until the entries are
        // set again.
        holdDataObjects.Clear();
    }
    #endregion
    void OnDestroy()
    {
        Logger.Log("OnDestroy");
    }
    #endregion
}

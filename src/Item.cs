/*
 * An item on the field that picks which owned item it shows, draws its sprite and shadow, and
 * applies its effect when tapped. Start draws an index from the player's item flags unless
 * SetDataObject restored one, then SetItem loads the master entry and the matching itemDetails
 * row. ClickButton disables the button, shows the status text and schedules FinishItem. FinishItem
 * adds the skill and experience gains to PlayerData and destroys the object.
 */
using UnityEngine;

/// <summary>
/// アイテムのスクリプト
/// </summary>

[AddComponentMenu("MyScript/script/Item")]
public class Item : MonoBehaviour, IGenerateObject {

    /// <summary>
    /// The master entry for the chosen index, set in SetItem and read by the click handlers.
    /// </summary>
    public ItemData itemParam;
    SkillMaster master;
    ItemIconData[] iconData = new ItemIconData[0];
    Vector3 workVec = new Vector3(1, 1, 1);

    public static string ItemPath = "Item/ItemAtlas";
    public class ItemDetails {
        public string ItemNameList = "item_01";
        public float ItemShadowSize = 0.5f;
        public float ItemShadowPos = 0.5f;
        public int ItemSpriteCount = 1;

        public ItemDetails( string _name, float _size, float _pos, int _count ) {
            ItemNameList = _name;
            ItemShadowSize = _size;
            ItemShadowPos = _pos;
            ItemSpriteCount = _count;
        }
    };

    public class ItemIconData {
        float size;
        string name = string.Empty;
    }

    /// <summary>
    /// Rows share their index with ItemMaster.item_data, so both must stay in the same order.
    /// </summary>
    public static ItemDetails[] itemDetails  = {

        //アイテム名、影の大きさ、影の位置、アイテムのスプライトの数
        new ItemDetails( "item_01", 0.5f, 0.6f,1),		//回復		//ほんもの
        new ItemDetails( "item_02_01", 0.8f, 0.8f,4),	//エサ		//ほんもの
        new ItemDetails( "item_03_01", 1.0f, 1.0f,5),	//バンダナ	//ほんもの
        new ItemDetails( "item_04_01", 0.9f, 1f,5),   	//インク未使用	//ほんもの
        new ItemDetails( "item_07", 0.6f, 1.3f,1),		//殿様ｺｲﾝ	//ほんもの
        new ItemDetails( "item_05_01", 1.0f, 1.1f,5), 	//盆栽	//ほんもの
        new ItemDetails( "item_08_01", 0.9f, 1.0f,4),	//白濁った瓶		//ほんもの
        new ItemDetails( "item_06_01", 0.9f, 1.0f,5),	//ビール	//ほんもの
        new ItemDetails( "item_09", 0.9f, 1.0f,1),		//喜望の玉	//ほんもの
        new ItemDetails( "item_10", 0.9f, 1.0f,1),		//珍しい武器1	//ほんもの
        new ItemDetails( "item_13", 0.6f, 1.3f,1),		//ﾚｱ殿様ｺｲﾝ	//ほんもの
        new ItemDetails( "item_11", 0.9f, 1.0f,1),		//珍しい防具1	//ほんもの
        new ItemDetails( "item_14_01", .9f, 1.0f,4),	//スコップ未使用	//ほんもの
        new ItemDetails( "item_12", 0.9f, 1.0f,1),		//珍しい髪飾り1	//ほんもの
        new ItemDetails( "item_15", 0.8f, 1.0f,1),		//店主のジョウロ	//ほんもの
        new ItemDetails( "item_16", 0.9f, 1.0f,1),		//謎の魔導書	//ほんもの
        new ItemDetails( "item_20", 0.6f, 1.3f,1),		//Uコイン	//ほんもの
        new ItemDetails( "item_18", 1.1f, 1.4f,1),		//旅人の弓矢	//ほんもの
        new ItemDetails( "item_21_01", 0.9f, 1.0f,4),	//アンテナ未使用	//ほんもの
        new ItemDetails( "item_19", 0.9f, 1.0f,1),		//Uアイテム	//ほんもの
        new ItemDetails( "item_17", 0.9f, 1.0f,1),		//Uｸｯｷｰ	//ほんもの
        new ItemDetails( "item_22_01", 0.8f, 1.0f,5),	//無口の石像	//ほんもの
        new ItemDetails( "item_24", 0.5f, 0.4f,1),		//記憶の玉	//ほんもの
    };

    /// <summary>
    /// Only the chosen index is saved, and the sprite and shadow are rebuilt from it.
    /// </summary>
    public string GetDataObject() {
        return LitJson.JsonMapper.ToJson( itemID );
    }

    public void SetDataObject(string obj) {
        // An empty string leaves index at -1, so Start picks a new item.
        if( obj != string.Empty ) {
            itemID = LitJson.JsonMapper.ToObject<ItemIDData>(obj);
        }
    }

    public int GetMaxValue() {
        return 0;
    }

    [System.Serializable]
    public class ItemIDData {
        /// <summary>
        /// -1 marks an item not yet picked.
        /// </summary>
        public int index = -1;
    }

    public ItemIDData itemID  = new ItemIDData();

    void Awake () {
    }

    void Start () {

        PlayerData data = Singleton<GameDataManagerN >.Instance.GetData<PlayerData>( GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA );
        ItemMaster master = Singleton<GameDataManagerN >.Instance.GetData< ItemMaster >( GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER );
        if( itemID.index == -1 ) {//ID番号がセットされていない場合は呼び出し
            // The RandomRangeCostum result is treated as 1-based, hence the - 1.
            itemID.index = CommonN.RandomRangeCostum( data.item ) - 1;
            int r = Random.Range( 0, 100 );

            ItemData select = master.item_data[itemID.index];
            // Swaps in an owned item with a higher id and the same skill_type, unless the drawn
            // item's id is 1. select stays fixed, so the last matching index wins, which is not
            // always the highest id.
            for ( int i=0; i<data.item.Length; ++i ) {
                if(  data.item[i] == 1 ) {
                    ItemData d = master.item_data[i];
                    if( d.id > select.id && d.skill_type == select.skill_type && select.id != 1 ) {
                        itemID.index = i;
                    }
                }
            }

        }
        SetItem( itemID.index );
    }

    void Update () {
    }

    /// <summary>
    /// _index must be valid in both item_data and itemDetails.
    /// </summary>
    void SetItem ( int _index ) {
        ItemMaster master = Singleton< GameDataManagerN >.Instance.GetData< ItemMaster >( GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER );
        itemParam = master.item_data[_index];
        ItemData[] item_data_list = master.item_data.ToArray();

        float width = GetComponent<UI2DSprite>().sprite2D.textureRect.width;
        float height = GetComponent<UI2DSprite>().sprite2D.textureRect.height;

        string ItemName = string.Empty;
        int ItemNumber = itemDetails[_index].ItemSpriteCount;
        if( ItemNumber == 0 ) {
            ItemName = itemDetails[_index].ItemNameList;
        }
        else {
            ItemNumber = Random.Range( 0, ItemNumber ) + 1;
            ItemNumber = 1;
            ItemName = itemDetails[_index].ItemNameList.Replace( "_01", "_0" + ItemNumber );
        }
        float ItemShadowSize = itemDetails[_index].ItemShadowSize;
        float ItemShadowPos = itemDetails[_index].ItemShadowPos;

        UI2DSprite myItem = GetComponent<UI2DSprite>();
        myItem.sprite2D = Singleton<SpriteMan >.Instance.GetSprite(ItemPath, ItemName, true );

        UI2DSprite ShadowItem = transform.FindChild("Shadow").GetComponent<UI2DSprite>();
        float half = 0.5f;
        CommonN.SetDimensions(ShadowItem, ItemShadowSize);
        Transform tf = ShadowItem.transform;
        // Shifts the shadow by h * (1 - ItemShadowPos) / 2. A sprite 100 high with pos 0.6 moves
        // it up 20, and a pos above 1 moves it down.
        tf.localPosition = tf.localPosition
            + new Vector3(0, myItem.sprite2D.rect.height*half - myItem.sprite2D.rect.height*ItemShadowPos*half, 0);

        GetComponent<Animator>().SetTrigger("StartTrigger");
    }
	
    public void CompleteItemAnim() {
    }

    public void ClickButton () {

        UIButton button = gameObject.GetComponentInChildren<UIButton>();
        // A disabled button or an active fade ignores the tap. Disabling the button below keeps a
        // second tap from applying the item twice.
        if( !button.isEnabled ) {
            return;
        }
        if (Singleton<FadeMan>.Instance.isFading) {
            return;
        }

        Singleton<SoundMan>.Instance.PlaySE( "ITEM" , 1.0f );
		
        button.isEnabled = false;

        // Must be set before StartStatusEffect, which reads master.
        master = Singleton<GameDataManagerN>.Instance.GetData< SkillMaster >( GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER );

        //エフェクトの挿入
        StartStatusEffect();

        //ステータスUP処理
        int [] sort = master.GetUpParamID( new int[] { itemParam.skill_type}, true);
        bool flg_init = true;
        GameObject root = GameObject.Find( "Header_Footre_UIRoot" );
        GetComponent<Animator>().SetTrigger("FinishTrigger");
        // FinishItem runs 0.7 seconds later, after the finish animation has been triggered.
        Invoke( "FinishItem", 0.7f );
        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        // itemCount rises at tap time, before the gains are applied.
        data.itemCount++;
    }


    //エフェクトの挿入
    void StartStatusEffect () {

        // A missing skill entry falls back to empty text and 0.
        SkillData skill_data = master.GetSkillDataByID(itemParam.skill_type );

        ItemMaster imaster = Singleton< GameDataManagerN >.Instance.GetData< ItemMaster >( GameDataManagerN.GAME_DATA_TAG.ITEM_MASTER );
        string skill_text = string.Empty;
        int skill_num = 0;
        if ( skill_data != null ) {
            skill_text = skill_data.text;
            skill_num = skill_data.num;
        }
        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        int add = itemParam.skill_add;
        // Skill type 1 adds the cleared stage count, the same as FinishItem, so the shown number
        // equals the applied one. skill_add 5 with 3 cleared stages shows and adds 8.
        if ( itemParam.skill_type == 1 ) {
            add = add + data.GetClearStage();
        }
        string status_text = imaster.GetSkillText(  skill_text, skill_num, add , itemParam.exp);
        
        // Takes a pooled effect from CommonN.GetUseEffect, activates it, and hands the text to its
        // first child's EffectController at the item's position.
        GameObject effect_root = CommonN.GetUseEffect("ItemEffects");
        effect_root.SetActive(true);
        effect_root.transform.GetChild(0).GetComponent<EffectController>().StartEffect(transform.localPosition, status_text);

    }

    //アイテム使用時のゲームデータの更新・消滅
    public void FinishItem() {


        PlayerData data = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        //スキルの効果
        int add = itemParam.skill_add;
        if ( itemParam.skill_type == 1 ) {
            add = add + data.GetClearStage();
            add = add + 0 * data.pp_lv;
        }
        // The skill gain goes under the item's skill_type, and the experience under type 3.
        data.UpEXP( itemParam.skill_type, add );
        //経験値
        data.UpEXP(3, itemParam.exp);

        // Writes the data back through SetData before the object is destroyed.
        Singleton< GameDataManagerN >.Instance.SetData<PlayerData>( data, GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA );

        Destroy( gameObject );
    }
}

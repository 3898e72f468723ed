/*
 * Spawns item objects under parent transforms at numbered slot positions, driven by TimeMan timers
 * keyed by the type name, and keeps them across sessions. Start sets up each GeneratorData: it
 * loads positions, works out the cap and spawn interval, restores saved objects and starts the
 * timer; after a game over it also force-spawns normal items. Update polls each active generator's
 * finished-timer count and places objects in free slots. Each spawned object is named after its
 * prefab plus its 1-based slot id, and GetSettingList reads that id back to find taken slots. Save
 * stores each child's position and IGenerateObject data on destroy, quit or pause.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MyScript/script/Generator")]

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Per-type spawn tables; GetGeneraterData returns the first entry of a type.
    /// </summary>
    public GeneratorData[] datas = null;
	public bool generate;

	/// <summary>
	/// Half-range of the random offset added to a slot position on each axis.
	/// </summary>
	public static float POS_X = 5.0f;
	public static float POS_Y = 5.0f;

	private bool saveFlag = true;
	private TimeMan.TIMER_KEY key = TimeMan.TIMER_KEY.GENERATER;
	private SaveDataN.DATA_TAG positionDataTag = SaveDataN.DATA_TAG.GENERATER_POS;
	private SaveDataN.DATA_TAG saveTag = SaveDataN.DATA_TAG.GENERATER_ID;


    // 生成するオブジェクトのタイプ
    public enum GeneRateType
    {
        ITEM_NORMAL,            // 通常ドキス生成
        ITEM_COIN,              // 通常コイン生成
        GUEAST_NORMAL,          // 通常ゲスト生成
        EVENT                   // イベント
    }
    
	//=========================================================
	/// <summary>
	/// 出現テーブルのクラス
	/// </summary>
	//=========================================================
    [System.Serializable]
    public class GeneratorData
    {
        /// <summary>
        /// Slot ids are 1-based indexes into this array.
        /// </summary>
        public Vector3[] positions = null;              // 位置情報
        /// <summary>
        /// Interval passed to TimeMan; for ITEM_NORMAL it is recomputed in InitGenerator.
        /// </summary>
        public int range = 10;                          // 生成間隔
        public int value = 3;                           // 生成個数
        public GeneRateType type = GeneRateType.ITEM_NORMAL;            // 出現タイプ

        public GameObject[] basePrefab = null;                                 // モデル情報
        public Transform parent = null;                               // 親

        /// <summary>
        /// Cap on the parent's child count, checked in SerchItemSpace; set from player data for
        /// normal and coin types.
        /// </summary>
        public int maxValue = 0;

        public bool active = true;
        public bool autoMode = true;
        
        /// <summary>
        /// Extra objects added to a non-zero timer count, chosen between min and max inclusive.
        /// </summary>
        public int addGenerateMin = 0;
        public int addGenerateMax = 0;
        
        public GameObject GetBasePrefab()
        {
            // basePrefab needs at least one entry; with one entry it is returned, and otherwise
            // one is picked uniformly at random.
            if(basePrefab.Length <= 1)
            {
                return basePrefab[0];
            }
            int r = UnityEngine.Random.Range(0,basePrefab.Length);
            return basePrefab[r];
        }

        // 引数で与えた名前に近いものを返す
        // 戦闘後の落し物時のみ使用
        public GameObject GetBasePrefab(string name)
        {   
            foreach(GameObject g in basePrefab)
            {
                // Returns the first prefab whose name contains the given text and falls back to
                // the first prefab; used to restore saved objects by name.
                if(g.name.IndexOf(name) > -1)
                {
                    return g;
                }
                
            }

            return basePrefab[0];
        }
    }

    /// <summary>
    /// One saved spawned object: its local position, slot id, IGenerateObject data string, and a
    /// name taken from the object name by CommonN.GetString.
    /// </summary>
    public class OldObject
    {
        public SaveDataN.VectorSave vector;
        public int id;
        public string data;
        public string name;
    }
    
	//=========================================================
	/// <summary>
	/// ロードと次の処理予約
	/// </summary>
	//=========================================================
	private void Awake()
	{
	}
    	
	//=========================================================
	/// <summary>
	/// 起動時の処理
	/// </summary>
	//=========================================================
	private void Start () 
	{
        // InitGenerator runs first because it can rewrite range, which the timer then uses.
        foreach(GeneratorData data in datas)
        {
             InitGenerator(data);
             InitGeneratorTimer(data);
        }
		
		GameOverMain.OverBackData go_data = Singleton<GameDataManagerN>.Instance.GetData<GameOverMain.OverBackData>(GameDataManagerN.GAME_DATA_TAG.OVER_BACK);
		// The flag is reset and stored back, so the refill after a game over happens once.
		if(go_data.game_over == true)
		{
			go_data.game_over = false;
			Singleton<GameDataManagerN>.Instance.SetData<GameOverMain.OverBackData>(go_data,GameDataManagerN.GAME_DATA_TAG.OVER_BACK);
            GeneratorData data = GetGeneraterData(GeneRateType.ITEM_NORMAL);
            
            PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            ForcedGenerate(data,playerData.dust);
		}
	}

    /// <summary>
    /// Stop and Play set active on every table of the given type; Update skips inactive tables.
    /// </summary>
    private void StopGenerator(GeneRateType _type)
    {
        SetGenerator(_type,false);
    }

    private void PlayGenerator(GeneRateType _type)
    {
        SetGenerator(_type,true);
    }
    private void SetGenerator(GeneRateType _type,bool _flg)
    {   
        foreach(GeneratorData data in datas)
        {
            if(data.type == _type)
            {
                data.active = _flg;
            }
        }
    }
    
	//=========================================================
	/// <summary>
	/// ジェネレーター初期化
	/// </summary>
	//=========================================================
    private void InitGenerator(GeneratorData _data)
    {
        // Positions come from save data only when none are set on the component.
        if(_data.positions == null || _data.positions.Length == 0)
        {
            _data.positions = Singleton<SaveDataN>.Instance.LoadPosition(positionDataTag, _data.type.ToString());
        }

        // コイン以外ドキスレイド生成に設定
        if(_data.type == GeneRateType.ITEM_NORMAL)
        {
            PlayerData pData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            _data.maxValue = pData.dust;

			SkillMaster sData = Singleton<GameDataManagerN>.Instance.GetData<SkillMaster>(GameDataManagerN.GAME_DATA_TAG.SKILL_MASTER);
            CharacterMaster cData = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
            CharacterMaster.CharacterSkillData[] skillDatas = cData.GetCharactersSkills(pData.member);
            
            int rate = sData.GetItemGenerateRate(skillDatas);
            if(rate != 0)
            {
            	Logger.Log("rate : " + rate);
            }

			// Example: range 60, rate 10, DEFAULT_DUST 100 and maxValue 50 give a factor of 2, so
			// by_skill = 60*10/100*2 = 12. Say PARAMS_MAX is 100 and pp_lv is 20: by_hero =
			// 60/100*10 = 6, and range becomes floor(60-12-6) = 42.
			float cuttedFactor = (float)Singleton<GameDataManagerN>.Instance.DEFAULT_DUST / _data.maxValue;
            int range = _data.range ;
			float by_skill = (float)range * rate / 100 * cuttedFactor;
			float by_hero = (float)range / PlayerData.PARAMS_MAX * (pData.pp_lv * 0.5f);
			
            // Clamped so the interval never goes below 1 or above 999.
            _data.range = Mathf.Clamp(Mathf.FloorToInt(range - by_skill - by_hero),1,999);

			Logger.Log("出現間隔変更 " +_data.range + "秒で" + _data.value +"個出現");
        }else if(_data.type == GeneRateType.ITEM_COIN)
        {
            PlayerData pData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            _data.maxValue = pData.drop_coin;
        }

        //　GENERATOR セーブデータ再取得
	    List<OldObject> savedObjects = Singleton<SaveDataN>.Instance.LoadData<List<OldObject>>(saveTag,true,_data.type.ToString());
        OldObject[] aObject = savedObjects.ToArray();
        if (savedObjects != null)
        {
	        for ( int i = 0 ; i < savedObjects.Count ; i ++)
	        {
	            CreateGameObject(_data.GetBasePrefab(savedObjects[i].name), _data.parent, savedObjects[i].id, SaveDataN.VectorSave.ToVector3(savedObjects[i].vector), savedObjects[i].data);
	        }
        }
    }

    /// <summary>
    /// Restarts the timer of each table of this type through ReCreateTimer instead of CreateTimer.
    /// </summary>
    public void RestartGeneratorTimer(GeneRateType _type)
    {
        foreach(GeneratorData aGeneratorData in datas)
        {
            if(aGeneratorData.type == _type)
            {
                InitGeneratorTimer(aGeneratorData,true);
            }
        }
    }
    
	//=========================================================
	/// <summary>
	/// ジェネレーターの初期処理
	/// </summary>
	//=========================================================
    private void InitGeneratorTimer(GeneratorData _data,bool _restart = false)
    {
		// Tables with autoMode off get no timer and are skipped in UpdateGenerator, so only forced
		// or direct generation fills them.
		if(_data.autoMode == false)
        return;

        TimeMan timeMan = Singleton<TimeMan>.Instance;

        if (_restart == true)
        {
            timeMan.ReCreateTimer(key, _data.range, _data.value, _data.type.ToString());
        }else
        {
            timeMan.CreateTimer(key, _data.range, _data.value, _data.type.ToString());
        }
    }

	//=========================================================
	/// <summary>
	/// 送り遷移
	/// </summary>
	//=========================================================
	void Update () 
	{
        // Nothing is spawned during a scene fade.
        if(Singleton<FadeMan>.Instance.isFading)
            return;
        foreach(GeneratorData data in datas)
        {
            if(data.active)
            {
                UpdateGenerator(data);
            }
        }    
    }
    
    private void UpdateGenerator(GeneratorData _data)
    {
		if(_data.autoMode == false)
			return;

		if( _data.active == false)
			return;

		int count = Singleton<TimeMan>.Instance.GetTimerFinishCount(key, _data.type.ToString());
	    
        if (count > 0)
        {
            // Random.Range with ints excludes the upper bound, hence +1: min 0 and max 2 add 0, 1
            // or 2.
            count += UnityEngine.Random.Range(_data.addGenerateMin,_data.addGenerateMax + 1);
        }
        
        for (int i = 0; i < count; i++)
        {
            // Each pass asks for a free slot. Only when one is found is the timer queried again
            // with true and the object created; -1 skips the pass.
            int id = SerchItemSpace(_data.maxValue, _data.parent, _data.positions);
            if (id > -1)
            {
                Singleton<TimeMan>.Instance.GetTimerFinishCount(key, _data.type.ToString(), true);
                CreateGameObject(_data.GetBasePrefab(), _data.parent, id, _data.positions);
            }
        }
    }

    /// <summary>
    /// Uses the prefab at the given index, the first one by default.
    /// </summary>
    public void ForcedGenerate(GeneratorData _data,int _val,int _prefab_index = 0)
    {
        ForcedGenerate(_data,_val,_data.basePrefab[_prefab_index]);
    }

    public void ForcedGenerate(GeneratorData _data,int _val,GameObject _prefab)
    {
        for (int i = 0; i < _val; i++)
        {
            // The cap passed is _val, not maxValue: ForcedGenerate(data, 20) stops placing once
            // the parent holds 20 children or every slot is taken.
            int id = SerchItemSpace(_val, _data.parent, _data.positions);
            if (id > -1)
            {
                CreateGameObject(_prefab, _data.parent, id, _data.positions);
            }
        }
    }
    
    //　生成プレハブ・親・数値・モデル
    public void Generate(GeneratorData _data,int _val,GameObject _prefab)
    {
        // _val is used as the slot id directly, with no free-slot check.
        CreateGameObject(_prefab, _data.parent, _val, _data.positions);    
    }

	//=========================================================
	/// <summary>
	/// オブジェクト生成
	/// </summary>
	//=========================================================
    private void CreateGameObject(GameObject _base, Transform _parent, int _id, Vector3[] _positions)
    {
        GameObject obj = Object.Instantiate(_base) as GameObject;
        // The id suffix in the name is how GetSettingList finds the taken slots later.
        obj.name = _base.name + _id;
        obj.transform.parent = _parent;
        obj.transform.localScale = _base.transform.localScale;
        obj.transform.localPosition = GetPosition(_id, _positions);
    }
    
    
    //　生成プレハブ・親・数値・モデル
        private void CreateGameObject(GameObject _base, Transform _parent, int _id, Vector3 _position, string _data = "")
        {
            GameObject obj = Object.Instantiate(_base) as GameObject;
            obj.name = _base.name + _id;
            obj.transform.parent = _parent;
            obj.transform.localScale = _base.transform.localScale;
            obj.transform.localPosition = _position;
            ((IGenerateObject)obj.GetComponent(typeof(IGenerateObject))).SetDataObject(_data);
        }    

	//=========================================================
	/// <summary>
	/// ドキス生成位置枠を選択
	/// </summary>
	//=========================================================
    public int SerchItemSpace(int _max_value, Transform _parent, Vector3[] _positions, int power = -1)
    {
        // Returns -1 when the cap is reached or every slot is filled; otherwise it draws random
        // ids from 1 to positions.Length until one is not taken.
        if (_parent.childCount >= _max_value)
            return -1;

        if (_positions.Length <= _parent.childCount)
            return -1;

        int[] list = GetSettingList(_parent);
        int freeId = 0;
        // 0 works as the "not found" value because ids start at 1. With 5 positions and children
        // holding 2 and 4, draws repeat until 1, 3 or 5 comes up; fewer children than positions
        // guarantees a free id exists.
        while (freeId == 0)
        {
            freeId = Random.Range(1, _positions.Length + 1);
            foreach (int id in list)
            {
                if (id == freeId)
                {
                    freeId = 0;
                }
            }
        }   
        return freeId;
    }

	//=========================================================
	/// <summary>
	/// 生成位置情報を取得
	/// </summary>
	//=========================================================
    private Vector3 GetPosition(int _id, Vector3[] _positions)
    {
        // Ids are 1-based: id 1 uses positions[0].
        Vector3 returnPos = _positions[_id-1];
        returnPos.x += Random.Range(-POS_X, POS_X);
        returnPos.y += Random.Range(-POS_Y, POS_Y);
        return returnPos;
    }
    
	//=========================================================
	/// <summary>
	/// 生成している位置を保持
	/// </summary>
	//=========================================================
    private int[] GetSettingList(Transform parent)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < parent.childCount; i++)
        {
            // Each child's slot id is taken from its name by CommonN.GetIntFromString.
            int id = CommonN.GetIntFromString(parent.GetChild(i).name);
            list.Add(id);
        }
        return list.ToArray();
    }
    
    
	private List<OldObject> GetSettingDataList(Transform parent)
	{
	    List<OldObject> list = new List<OldObject>();
	    for (int i = 0; i < parent.childCount; i++)
	    {
            OldObject objectData = new OldObject();
	        Transform child = parent.GetChild(i);
	        IGenerateObject item = (IGenerateObject)child.GetComponent(typeof(IGenerateObject));
	        objectData.vector = new SaveDataN.VectorSave(child.localPosition);
	        int id = CommonN.GetIntFromString(child.name);
	        string name = CommonN.GetString(child.name);
	        string data = item.GetDataObject();
	        // Children whose data string is empty are not saved, so they are not restored on the
	        // next start.
	        if(data == string.Empty)
	        {
	            continue;
	        }
	        objectData.id = id;
	        objectData.data = data;
	        objectData.name = name;
	        list.Add(objectData);
	    }
	    return list;
	}
    
	//=========================================================
	/// <summary>
	/// ジェネレータデータを取得
	/// </summary>
	//=========================================================
    public GeneratorData GetGeneraterData(GeneRateType type)
    {
        // Returns the first table of the type, or null after a log message when none exists.
        foreach(GeneratorData data in datas)
        {
            if(data.type == type)
            {
                return data;
            }
        }
        Logger.Log("取得したいGeneRateTypeの GetGeneraterData がいませんでした");
        return null;
    }
    
  /// <summary>
  /// Spawned objects are saved when this component is destroyed, when the application quits, and
  /// when it pauses; resuming saves nothing.
  /// </summary>
  void OnDestroy()
	{
        if (saveFlag == true)
        {
            Save();
        }		
	}
    
	void OnApplicationQuit()
	{
        if (saveFlag == true)
        {
            Save();
        }		
	}	

	void OnApplicationPause(bool pause)
	{
        if (pause == true)
        {
            if (saveFlag == true)
            {
    		    Save();
            }
        }				
	}
	
	//=========================================================
	/// <summary>
	/// セーブ処理
	/// </summary>
	//=========================================================
    private void Save()
    {
        // Generator SAVE --------------------------------------------
        foreach(GeneratorData data in datas)
        {
            List<OldObject> values = GetSettingDataList(data.parent);
            if(Singleton<SaveDataN>.Instance != null)
            {
                // Saved under saveTag with the type name as key, the same key InitGenerator loads
                // from.
                Singleton<SaveDataN>.Instance.SaveData<List<OldObject>>(values, saveTag, true, data.type.ToString());
            }
        }    
    }    
    
    /// <summary>
    /// Debug hook that opens the WorldMapDialog window.
    /// </summary>
    public void DebugButton()
    {
        Singleton<DialogN>.Instance.SetDialogWindow("WorldMapDialog", "WorldMapDialogUIRoot","Background");        
    }    
}

/*
 * Persists game data as JSON through LitJson, either in PlayerPrefs or as text assets under
 * Resources/Data, chosen on each call by useplayerprefs. Each entry's key is a DATA_TAG name with
 * an optional id appended. SaveData and LoadData build that key the same way, so a value is found
 * again only with the same tag, id and storage choice. LoadPosition and SavePosition convert
 * Vector3 arrays to and from VectorSave lists on the Resources side. The remaining methods store
 * single strings, ints and floats directly in PlayerPrefs.
 */
using System.Collections.Generic;
using LitJson;


/***
 * セーブデータ共通
 * 
 * savetag....セーブするデータの種別
 * useplayerprefs...PlayerPrefs使うか(デフォルト : true)
 */

[UnityEngine.AddComponentMenu("MyScript/singleton/SaveDataN")]
public class SaveDataN : Singleton<SaveDataN>
{

	public enum DATA_TAG
	{
		OPTION_DATA,
		TUTRIAL_DATA,
		DATE_TIME,
		TIMEER_DATA,
		WORLDMAP_POS,
		SHOP_MASTER,
		ITEM_MASTER,
		LEVEL_MASTER,
		DUST_MASTER,
		CHARACTER_MASTER,
		MAP_MASTER,
		SKILL_MASTER,
		PLAYER_DATA,
		GUEAST_DATA,
		GENERATER_ID,
		GENERATER_POS,
		SHOP_DATA,
		WORLD_MASTER,
		GAME_OVER,
		SHOP_MIL_MASTER,
		COMBO_MASTER,
		ENEMY_PLACE_MASTER,
	}

	/// <summary>
	/// Only the object that Instance resolves to survives and is carried across scene loads; any
	/// other copy destroys its own GameObject.
	/// </summary>
	void Awake()
	{
		if (this != Instance)
		{
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		base.Awake ();
	}

	public static string SAVE_NAME_EXT = ".txt";

	/**
	 * PlayerPrefs使うかチェックする
	 */
	bool UsePlayerPrefs(bool useplayerprefs){
		// Returns its argument unchanged: true selects PlayerPrefs, false the text assets under
		// Resources/Data.
		if(useplayerprefs){
			return true;
		}
		return false;
	}


	/***
	 * LoadData データ取得
	 * useplayerprefs = true PlayerPrefs使う : 使わない
	 */
	public T LoadData<T>(SaveDataN.DATA_TAG fileTag,bool useplayerprefs = true ,string id = "") where T : new() {
		T data = default(T);

		// Example: tag TIMEER_DATA with id "3" gives the key "TIMEER_DATA3"; an empty id leaves
		// just the tag name.
		string datakey = fileTag.ToString();

		if(id != string.Empty){
			datakey += id;
		}

		if(UsePlayerPrefs(useplayerprefs)){
			string jsonStr = UnityEngine.PlayerPrefs.GetString(datakey, string.Empty);  
			if (jsonStr != string.Empty) {
				data = JsonMapper.ToObject<T>(jsonStr);
			}
		}else{
			// Resources.Load takes a path without extension, so this matches the name that
			// SaveData writes for the same key before it adds ".txt".
			UnityEngine.TextAsset info = UnityEngine.Resources.Load("Data/" + datakey) as UnityEngine.TextAsset;
			if (info != null) {
				data = JsonMapper.ToObject<T>(info.text);
			}
		}

		// When nothing was stored or the JSON produced null, reference types get a fresh new T(),
		// so callers receive an empty object or collection instead of null.
		if(data == null)
		{
			data =  default( T ) == null ? new T() : default( T );
		}

		return data;
	}

	/***
	 * SaveData Json保存データを保存
	 * useplayerprefs = true PlayerPrefs使う : 使わない
	 */
	public void SaveData<T>(T data,SaveDataN.DATA_TAG fileTag,bool useplayerprefs = true,string id ="" ){
		// A null value writes nothing and leaves any earlier entry in place.
		if(data == null){
			return;
		}

		string jsonStr = JsonMapper.ToJson(data);
 
		string datakey = fileTag.ToString();

		if(id != string.Empty){
			datakey += id;
		}

		if(UsePlayerPrefs(useplayerprefs)){
			// Save runs right after each write so the value is written to storage at once.
			UnityEngine.PlayerPrefs.SetString(datakey, jsonStr); 
			UnityEngine.PlayerPrefs.Save();
		}else{

			//パス
			datakey += SAVE_NAME_EXT;

			// Resources mode writes to the Resources/Data folder under Application.dataPath as
			// UTF-16 text, replacing the whole file each time.
			string path = UnityEngine.Application.dataPath + "/Resources/Data/" + datakey;
			System.IO.FileInfo objRoot = new System.IO.FileInfo(path);
			System.IO.StreamWriter sw = new System.IO.StreamWriter(path,false, System.Text.Encoding.Unicode);
			sw.WriteLine(jsonStr);
			sw.Flush();
			sw.Close();
		}
	}


	/***
	 * LoadPosition
	 * ポジションをvector3[]で返す
	 */
	public UnityEngine.Vector3[] LoadPosition(SaveDataN.DATA_TAG _tag,string _id = ""){
		//+セーブデータ
		List<VectorSave> vector_data = Singleton<SaveDataN>.Instance.LoadData<List<VectorSave>>( _tag,false, _id);

		// LoadData returns an empty list when no asset exists, which gives an empty array here.
		List<UnityEngine.Vector3> positions = new List<UnityEngine.Vector3>();

		foreach(VectorSave vec in vector_data){
			positions.Add( VectorSave.ToVector3(vec));
		}

		return positions.ToArray();
	}

	/***
	 * SavePosition
	 * ポジションを保存transform[]を受け取る
	 */
	public void SavePosition(UnityEngine.Transform _parent,SaveDataN.DATA_TAG _tag,string _id = ""){
		//配置物セーブ
		UnityEngine.Vector3[] save_pos = CommonN.GetChildsPosition(_parent);
		// Positions are kept as doubles in VectorSave; ToVector3 narrows them back to float on
		// load.
		List<VectorSave> vector_data = new List<VectorSave>();

		foreach(UnityEngine.Vector3 vec in save_pos)
		{
			vector_data.Add( new SaveDataN.VectorSave(vec) );
		}

		Singleton<SaveDataN>.Instance.SaveData<List<VectorSave>>(vector_data,_tag,false,_id);
	}


	/// <summary>
	/// JSON-friendly copy of a Vector3; Set overwrites an existing instance in place.
	/// </summary>
	public class VectorSave{
		public double x,y,z;
		public VectorSave(){ }
		public VectorSave(UnityEngine.Vector3 _vec){
			x = _vec.x;
			y = _vec.y;
			z = _vec.z;
		}

		public void Set( UnityEngine.Vector3 _vec ){
			x = _vec.x;
			y = _vec.y;
			z = _vec.z;
		}

		public static UnityEngine.Vector3 ToVector3(VectorSave _vec){
			return new UnityEngine.Vector3((float)_vec.x,(float)_vec.y,(float)_vec.z);
		}
	}


	///////////////////////////////////
	//string型保存
	public void SaveDataString(string key,string data){
		// Each setter calls PlayerPrefs.Save at once; the loaders return an empty string or zero
		// for a missing key.
		UnityEngine.PlayerPrefs.SetString(key, data); 
		UnityEngine.PlayerPrefs.Save();
	}

	public string LoadDataString(string key){
		return UnityEngine.PlayerPrefs.GetString(key, string.Empty); 
	}

	///////////////////////////////////
	//int型保存
	public void SaveDataInt(string key,int data){
		UnityEngine.PlayerPrefs.SetInt(key, data); 
		UnityEngine.PlayerPrefs.Save();
	}

	public int LoadDataInt(string key){
		return UnityEngine.PlayerPrefs.GetInt(key, 0);
	}

	///////////////////////////////////
	//float型保存
	public void SaveDataFloat(string key,float data){
		UnityEngine.PlayerPrefs.SetFloat(key, data); 
		UnityEngine.PlayerPrefs.Save();
	}

	public float LoadDataFloat(string key){
		return UnityEngine.PlayerPrefs.GetFloat(key, 0);
	}

}

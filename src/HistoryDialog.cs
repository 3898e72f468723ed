/*
 * Lists the most recent play histories. Start sets the header background and hides the belt
 * objects. It then builds one prefab button per history entry under a grid, newest first. Each
 * entry shows the generation, the character type and level, the last city, and a text chosen from
 * the death state. From the second clear onward it also shows the clear count.
 */
using UnityEngine;


public class HistoryDialog : MonoBehaviour
{
  public GameObject I_PrefButton;
  public GameObject I_GridObj;
  public UIGrid I_Grid;

  public Sprite[] I_Sdata;

  //直近２１戦
  const int HISTORY_MAX = 21;

  //---------------------------------------------------------------
  void Start ()
  {
	GameObject header = GameObject.Find("Header_Footre_UIRoot");
	header.GetComponent<Header_Footre>().SetHeaderBackGround(0);
	//大陸表示削除
	header.GetComponent<Header_Footre>().DeleteBelt();
	
    SetList ();
    I_Grid.Reposition ();
  }

  //---------------------------------------------------------------
  void Update ()
  {
  }

  //---------------------------------------------------------------
  // 表示リスト作成
  //---------------------------------------------------------------
  private void SetList ()
  {
	PlayerData playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

	//死亡データの数
	int historyCount = playerData.playerHistoryData.Count;
	
	// count is how many entries are shown. With 30 entries it is 21, so i runs from 29 down to 9;
	// with 5 entries it runs from 4 down to 0.
	int count = Mathf.Clamp(historyCount, 0, HISTORY_MAX);

	for(int i=historyCount-1; i>=historyCount-count; i--){
	  // 取得した仲間情報をセットする
	  SetListFriend(playerData.playerHistoryData[i]);
	}
    // 再配置
    I_Grid.Reposition ();
  }

  //---------------------------------------------------------------
  // フレンドリスト更新
  //---------------------------------------------------------------
  private void SetListFriend (PlayerData.PlayerHistoryData _data)
  {
	GameObject instance = (GameObject)Instantiate (I_PrefButton);
    instance.SetActive(true);
	// Setting transform.parent keeps the world position, so the local position and scale are reset
	// afterward.
	instance.transform.parent = I_GridObj.transform;
    instance.transform.localPosition = new Vector3 (0, 0, 0);
    instance.transform.localScale = new Vector3 (1, 1, 1);

	CharacterMaster chara = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
	CharacterData data = chara.GetByID(_data.id);

	instance.transform.FindChild("name_Label").GetComponent<UILabel>().text = _data.deathCount+"代目 " + data.name + "タイプ   LV."+_data.lv;
	
    instance.transform.FindChild("text_Label").GetComponent<UILabel>().text = "最終到達都市:"+_data.world + "\n"+GetLoseText(_data.deathState);
	
	if(_data.clearCount > 1){
		instance.transform.FindChild("gameclearCount_Label").GetComponent<UILabel>().text = _data.clearCount +"周目";
	}
	
	UI2DSprite image =  instance.transform.FindChild("Image2_2DSprite").gameObject.GetComponent<UI2DSprite>();
	// The sprite array is indexed directly by character id, so it needs an entry at every id that
	// appears in the history.
	image.sprite2D = I_Sdata[_data.id];
	
  }

  /// <summary>
  /// An unknown death state gives an empty string, leaving only the city line.
  /// </summary>
  string GetLoseText(string _type){

	string result = string.Empty;

	switch(_type){
	case "SANZOKU":
		result = "山賊に侵入され、滅亡";
		break;
	case "TEKISYU":
		result = "敵襲に対応出来ず、滅亡";
		break;
	case "KAZI":
		result = "火災を鎮火できず、滅亡";
		break;
	case "HAIBOKU":
		result = "戦闘で敗北し、滅亡";
		break;
	case "TOITSU":
		result = "中国統一";
		break;
	}

	return result;
  }

  public void OnButton_Back ()
  {

    if(Singleton<FadeMan>.Instance.isFading) return;
    Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);
    Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
  }

}

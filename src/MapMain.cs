/*
 * Shows one of four map objects and reveals its child objects by progress. MapInit turns the
 * player level into a map number and map level, saves them, activates that map and its objects,
 * and clears member slots past the member count. MapUP advances one level, or moves to the next
 * map once the level reaches the map's last index, then saves.
 */
using UnityEngine;

public class MapMain : MonoBehaviour
{

	static public readonly int MapMaxNo = 4;
	/// <summary>
	/// The level count of each map in order; its length matches MapMaxNo.
	/// </summary>
	static public readonly int[] MapCountSuu = { 18, 21, 16, 16 };
	public GameObject[] I_MapObject;
	
	bool ok;
	
	PlayerData playerData;
	// Use this for initialization
	void Awake ()
	{
	}

	void Start ()
	{
	  	Invoke("showNend", 1.0f);
		MapInit ();
	}
	//---------------------------------------------------------------
	// Update is called once per frame
	//---------------------------------------------------------------
	void Update ()
	{
		if (!ok) {
			ok = true;
			InitMember ();
		}
	}
	//---------------------------------------------------------------
	// Memberのパラメータ設定
	//---------------------------------------------------------------
	private void InitMember ()
	{
	}
	
	public void OnTestMapButton ()
	{
		MapUP ();
	}  
	
	public void MapInit ()
	{
	
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);		
		
		if (playerData != null) {
			SetMapMapLevelInit ();
			SetMapMapInit ();
		}
	} 	
	
	
	public void MapUP ()
	{
		
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);		
		
		if (playerData != null) {
			// MapLevel stays below the map's count, as SetMapMapLevelInit gives it; the next call
			// advances the map.
			if (playerData.MapLevel < MapCountSuu [playerData.MapNo] - 1) {
				
				playerData.MapLevel ++;
							
				foreach (Transform tr in I_MapObject[playerData.MapNo].transform) {
					if (tr.name.IndexOf ("OBJ") != - 1) {
						// Only children whose name contains OBJ are toggled. Their first two
						// characters are parsed as the level they appear at: a name starting 05
						// shows from MapLevel 5. A name that does not start with two digits makes
						// int.Parse throw.
						int appearLevel = int.Parse (tr.name.Substring (0, 2));			
						if (appearLevel <= playerData.MapLevel) {
							tr.transform.gameObject.SetActive (true);										                   
						} else {
							tr.transform.gameObject.SetActive (false);										                   
						}
					}
				}
			} else {
				I_MapObject [playerData.MapNo].SetActive (false);	
				playerData.MapNo ++;
				// On the last map the number is clamped and MapLevel is kept, so that map is
				// deactivated and then reactivated.
				if (playerData.MapNo >= MapMaxNo) {
					playerData.MapNo = MapMaxNo - 1;
				} else {
					playerData.MapLevel = 0;
				}				
				I_MapObject [playerData.MapNo].SetActive (true);	
			}
			playerData.Save ();
		}
	}
	
	public void SetMapMapInit ()
	{
		for (int i=0; i<I_MapObject.Length; i++) {
			if (playerData.MapNo == i) {
				I_MapObject [i].SetActive (true);			
			} else {
				I_MapObject [i].SetActive (false);			
			}
		}
	}
	
	public void SetMapMapLevelInit ()
	{
		// Example: level 25 leaves 24 to spend. Map 0 takes 18, leaving 6, which is below 21, so
		// MapNo is 1 and MapLevel is 6. From level 72 on, all 71 map levels are used up and the
		// loop ends with mapNo 4.
		int lv = playerData.lv - 1;
		int mapLevel = 0;
		int mapNo = 0;
		for (int i=0; i<MapCountSuu.Length; i++) {
			if (MapCountSuu [i] <= lv) {
				mapNo ++;
				lv -= MapCountSuu [i];
			} else {
				mapLevel = lv;
				break;
			}
		}		
		playerData.MapNo = mapNo;
		playerData.MapLevel = mapLevel;
		//音楽の都市の数を超えてたら最後の街の設定にする
		if (MapCountSuu.Length <= playerData.MapNo) {
			// MapLevel is then set to the map's full count, one past the last index MapUP advances
			// to, so the next MapUP goes straight to the map-change branch.
			playerData.MapNo = MapCountSuu.Length - 1;
			playerData.MapLevel = MapCountSuu [playerData.MapNo];
		}
		playerData.Save ();
		
		int tMapNo = playerData.MapNo;
		int tMapLevel = playerData.MapLevel;
			
		foreach (Transform tr in I_MapObject[tMapNo].transform) {
			if (tr.name.IndexOf ("OBJ") != - 1) {
				int appearLevel = int.Parse (tr.name.Substring (0, 2));			
				if (appearLevel <= tMapLevel) {
					tr.transform.gameObject.SetActive (true);										                   
				} else {
					tr.transform.gameObject.SetActive (false);										                   
				}
			}
		}
		//再編成されていない枠を 0に
		int memberNum = playerData.GetMemberNum ();
		for (int i=0; i<playerData.member.Length; i++) {
			if (memberNum <= i) {
				playerData.member [i] = 0;
			}
		}
		playerData.Save ();		
	}
	
	public void MemberInit ()
	{
		
		playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);		
		if (playerData != null) {
			Logger.Log ("playerData.friend.Length : " + playerData.friend.Length);
		}
	}
	
	void LateUpdate ()
	{
	}
		
	private void OnSetMemberButton ()
	{
	}
		
}

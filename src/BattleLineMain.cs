using UnityEngine;

/// <summary>
/// One fired laser: it grows its line sprites, reports hits on the target side, and removes itself
/// after BATTLE_LINE_LIMIT seconds.
/// </summary>
public class BattleLineMain : MonoBehaviour
{
	public static float BATTLE_LINE_LIMIT = 1.5f;
		private int lasertype = 1;
		
		//大きさ
		private float[] lasersiz = {1, 1, 2, 3};
		
		public string EnemyType = string.Empty;
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
	
		}
		
		public void SetType (string type, int siz)
		{
				EnemyType = type;
				// siz indexes lasersiz, so it must be 0 to 3; 1 and 0 both give width 1.
				lasertype = siz;
		
				foreach (Transform test in gameObject.transform) {
						if (test.gameObject.name.IndexOf ("Line Sprite") != -1) {
								test.gameObject.GetComponent<BattleLine> ().root = gameObject;

								//大きさ
								test.gameObject.transform.localScale = new Vector3 (0, test.gameObject.transform.localScale.y, test.gameObject.transform.localScale.z);
								iTween.ScaleTo (test.gameObject, iTween.Hash ("x", lasersiz [lasertype], "time", 1.0f));
						}
				}
				
				// Destroyed 1.5 s after firing, which is longer than the 1 s grow tween.
				Destroy (gameObject, BATTLE_LINE_LIMIT);
		}
		
		public void LineHit (Collider2D coll)
		{
				// Matches by name substring, so the target names must contain the side string
				// passed to SetType.
				int ret = coll.gameObject.name.IndexOf (EnemyType);
				if (ret >= 0) {
						GameObject uiRoot = GameObject.Find ("Battle_UI_Root");
						if (uiRoot != null) {
								BattleCharMainColisionData tmp = new BattleCharMainColisionData ();
								//-------------------------------------------
								//Trriger用情報
								tmp.name = coll.gameObject.name;
								tmp.Type = tmp.type_laserdam;
								tmp.EnemyType = EnemyType;
								tmp.skillid = -1;
								tmp.colld = coll;
								tmp.Speed = 0;
								//-------------------------------------------
								uiRoot.GetComponent<BattleMaintest> ().AddColisionEvent (gameObject.name, tmp);
						}
				}
		}
}

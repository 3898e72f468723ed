/*
 * Sets up a laser effect. SetType, called by the unit that spawned the laser, records the side to
 * hit and links each line sprite's BattleLine relay back here. It then grows each line's width
 * from 0 over one second to a size chosen by skill level, and schedules the laser's removal. Hits
 * on the lines come back through LineHit, which queues a laser-damage record on the battle
 * controller for targets of that side.
 */
using UnityEngine;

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
				lasertype = siz;
		
				foreach (Transform child in gameObject.transform) {
						if (child.gameObject.name.IndexOf ("Line Sprite") != -1) {
								child.gameObject.GetComponent<BattleLine> ().root = gameObject;

								//大きさ
								child.gameObject.transform.localScale = new Vector3 (0, child.gameObject.transform.localScale.y, child.gameObject.transform.localScale.z);
								iTween.ScaleTo (child.gameObject, iTween.Hash ("x", lasersiz [lasertype], "time", 1.0f));
						}
				}
				
				// The laser is destroyed 1.5 s after setup, half a second after the one-second
				// grow finishes.
				Destroy (gameObject, BATTLE_LINE_LIMIT);
		}
		
		public void LineHit (Collider2D coll)
		{
				// Matches on the hit object's own name, unlike BattleCharMain's trigger, which
				// matches on the parent's name.
				int ret = coll.gameObject.name.IndexOf (EnemyType);
				if (ret >= 0) {
						GameObject uiRoot = GameObject.Find ("Battle_UI_Root");
						if (uiRoot != null) {
								BattleCharMainColisionData data = new BattleCharMainColisionData ();
								//-------------------------------------------
								//Trriger用情報
								data.name = coll.gameObject.name;
								data.Type = data.type_laserdam;
								data.EnemyType = EnemyType;
								data.skillid = -1;
								data.colld = coll;
								data.Speed = 0;
								//-------------------------------------------
								uiRoot.GetComponent<BattleMaintest> ().AddColisionEvent (gameObject.name, data);
						}
				}
		}
}

/*
 * Plain data record for one battle collision: a state flag, a type code compared against the
 * type_* values, identifying fields, speed and Unity's collision objects.
 */
using UnityEngine;

public class BattleCharMainColisionData {
	public int flg_init = 0;
	public int flg_wait = 1;
	public int flg_end = 2;
	public int flg;

	public int Type;
	public int type_col = 1;
	public int type_combo = 2;

	public int type_laser = 3;
	public int type_laserdam = -1;

	public string name;
	public string EnemyType = string.Empty;
	public int skillid;
	
	
	public float Speed;
	
	public Collision2D coll = null;
	public Collider2D colld = null;
	
}

/*
 * Runs one battle unit: it holds the unit's stats, draws an HP bar and a damage number on child
 * objects, fades and reports itself once HP reaches zero, spawns its laser, and turns physics
 * contacts into records for the battle controller. SetPlayerInit must run before any contact or
 * laser, since it picks which side's name counts as the enemy. Damage arrives through SetDamage,
 * which changes HP and reports the amount to the controller. Update reads that HP each frame to
 * draw the bar or run the death fade. Contacts are not resolved here; they are queued on the
 * "Battle_UI_Root" controller under this unit's object name.
 */
using UnityEngine;

public class BattleCharMain : MonoBehaviour
{
	//プレイヤーかどうか
	public bool mPlayerFlg = false;
	//謎のid
	public int mid = 0;

	private int damCnt;

	//キャラクターの名前
	public string mName = string.Empty;

	//スピード
	public float mSpeed = 1.0f;
	//スキルに必要なコンボ
	public int mSkillId = 1;
	//ラザーのレベル
	public int mSkillSIZ = 1;

	//hp
	public int mHp = 500;
	//ダメージ受けたhp
	public int mdamageHp = 500;

	//最大hp
	public int mMaxHp = 500;

	//攻撃力
	public int mAttack = 30;

	//属性
	public int mtype = 1;

	//用意した自分以外の名前
	private string MovePlayerName = string.Empty;

	
	//レーザー当たる敵の名前
	private string PlayerSideName = "Player";
	private string EnemySideName = "Enemy";
	
	/// <summary>
	/// EnemyType is the name fragment that marks an opposing object and PlayerType the one that
	/// marks an ally. Both stay empty until SetPlayerInit runs; until then IndexOf on an empty
	/// string returns 0, so every name would count as a match.
	/// </summary>
	private string EnemyType = string.Empty;
	private string PlayerType = string.Empty;

	//バーの大きさ
	private float BarSiz = 1.0f;

	//死亡するまでの時間
	private float timer = 1.5f;
	//ダメージ表示が消えるまでの時間
	private float timer2 = 1.0f;

	//ダメージ表示
	public GameObject testeffect;
	
	//傷テンプレ	
	private GameObject EffectTmp;

	//バーのあれ
	private GameObject BarObject;

	//ダメージオブジェクト
	private GameObject SuuObject;

	// Use this for initialization
	void Start()
	{
		//---------------------------------------
		//キャラクターからバーとダメージ数のスクリプト取る
		BarObject = gameObject.transform.FindChild("Bar").gameObject;
		// Both children must exist under these exact names, or reading .gameObject from a null
		// result throws here. Update and SetDamage then use them without checking.
		SuuObject = gameObject.transform.FindChild("Suu").gameObject;
		//---------------------------------------
	}
	
	// Update is called once per frame
	void Update()
	{
		//死亡フラグ
		if(mdamageHp == 0){
			// SetDamage clamps mdamageHp to exactly 0 on death, so this test marks a dead unit;
			// timer then counts down from its 1.5 s start.
			timer -= Time.deltaTime;

			//消えていく
			Color color = gameObject.GetComponent<SpriteRenderer>().color;
			// Alpha drops over the 1.5 s timer whatever the frame rate, so the unit is gone when
			// the timer ends.
			Color delCol = new Color(1, 1, 1, color.a - Time.deltaTime / 1.5f);
			gameObject.GetComponent<SpriteRenderer>().color = delCol;

			gameObject.transform.FindChild("Icon Sprite").GetComponent<SpriteRenderer> ().color = delCol;

			// Nothing here resets the timer, so the call below recurs on each later frame that
			// Update still runs.
			if(timer <= 0){

				GameObject uiRoot = GameObject.Find("Battle_UI_Root");
				if(uiRoot != null){
					uiRoot.GetComponent<BattleMaintest>().SetDellCharctre(gameObject);
				}
				Logger.Log("::タイマーが終わった時の処理");
			}
			BarObject.transform.localScale = new Vector3(0, 3, 0);
		}else{
			// The bar's x scale is BarSiz times the HP fraction: with BarSiz 1 and 125 of 500 HP,
			// 1 / 500 * 125 gives 0.25. The y scale stays at 3.
			BarObject.transform.localScale = new Vector3(BarSiz / mMaxHp * mHp, 3, 0);
			// SetDamage resets timer2 to 1 s on each hit, so the damage number hides one second
			// after the latest hit.
			timer2 -= Time.deltaTime;
			if(timer2 <= 0 && SuuObject.active){
				SuuObject.SetActive(false);
			}
		}
	}
	
	//キャラの初期設定
	public void SetPlayerInit(string name, int cid, int hp, float speed, int skillid, int skillsiz, int att, int type ,bool playflg){
		// Current, damaged and maximum HP all start at hp, so the bar starts full; an hp of 0
		// sends Update straight into the death branch.
		mid = cid;
		mName = name;
		mSkillId = skillid;
		mSkillSIZ = skillsiz;
		mSpeed = speed;
		mHp = hp;
		mdamageHp = hp;
		mMaxHp = hp;
		mPlayerFlg = playflg;
		mAttack = att;
		mtype = type;
		
		//プレイヤーと敵の切り分け
		if(mPlayerFlg == false){
			EnemyType = PlayerSideName;
			PlayerType = EnemySideName;
		}else{
			EnemyType = EnemySideName;
			PlayerType = PlayerSideName;
		}
	}

	//自分表示以外用意
	public void SetCharcterData(string name){
		MovePlayerName = name;
	}

	//ダメージメソッド
	public void SetDamage(float dam, GameObject dellffect, GameObject dmgffect, BattleMaintest main){
		// overkill is the damage beyond the unit's HP, so only the damage the unit could actually
		// absorb is reported.
		int overkill = 0;
		// Fractional damage rounds up, so 12.1 becomes 13 and every positive hit removes at least
		// 1 HP.
		float damage = Mathf.Ceil(dam);

		mdamageHp = mdamageHp - (int)damage;
		// mHp copies mdamageHp here, so it keeps any negative value; only mdamageHp is clamped to
		// 0 below.
		mHp = mdamageHp;
		timer2 = 1.0f;

		Logger.Log("mdamageHp" + mdamageHp);
		Logger.Log("overkill" + overkill + ":ret1:" + damage);

		if(mdamageHp <0){
			overkill = Mathf.Abs(mdamageHp);
		}


		Logger.Log("overkill" + overkill);
		// Example: 30 damage against 20 HP leaves -10, overkill is 10, and 20 is reported.
		main.DamageAggregate(mPlayerFlg, damage - overkill);

		// The number shown is the full rounded damage, overkill included.
		SuuObject.SetActive(true);
		SuuObject.GetComponent<DigitsAction>().ChangeDigits((int)damage);

		//キャラが死んだとき
		if(mdamageHp <= 0){		
			Logger.Log("SetDamage::" + dam + "::"	+ damage + "::" + mdamageHp);
			// Clamping to 0 is what Update and ChackMoveSpped test for to treat the unit as dead.
			mdamageHp = 0;
			// Stopping the body lets the unit shake in place for 1.5 s, the same span as the fade
			// timer.
			gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;

			iTween.ShakePosition(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 1.5f));

			
			//削除エフェクトを生成
			GameObject delObj = GameObject.Instantiate(dellffect) as GameObject;
			// The removal effect is parented at the unit's local origin, so it follows the unit.
			delObj.transform.parent = gameObject.transform;
			delObj.transform.localPosition = new Vector3(0, 0, 0);			
			delObj.SetActive(true);

		}else{


			// The hit effect is parented the same way but is not activated here, so it keeps the
			// active state of the dmgffect template.
			EffectTmp = GameObject.Instantiate(dmgffect) as GameObject;
			EffectTmp.transform.parent = gameObject.transform;
			EffectTmp.transform.localPosition = new Vector3(0, 0, 0);




			iTween.ShakePosition(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f));
		}	
	}

	//ほぼ停止しているかどうか
	//2015/05/27
	public bool ChackMoveSpped(){
		// Returns true only for a living unit whose speed is below 0.01; a dead unit reports false
		// even when at rest.
		bool ret = false;

		Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();

		//ある程度停止してるとき
		if(body.velocity.magnitude < 0.01f){
			ret = true;
		}

		//死んでるとき
		if(mdamageHp == 0){
			ret = false;
		}


		return ret;
	}

	public float GetMoveSpped(){
		//自分の速度取得
		Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();		
		return body.velocity.magnitude;
	}
	




	//レーザー生成
	//引数アニメーションオブジェクト、ラザー画像
	public void SetComboSkill(GameObject Obj, Sprite[] laserImage){		
		GameObject laser = GameObject.Instantiate(Obj) as GameObject;
		laser.name = "Effent" + gameObject.name;
		// The laser is named after this unit and placed under the scene object "EffentSP", which
		// must exist. It copies this unit's localPosition as its own local position.
		laser.transform.parent = GameObject.Find("EffentSP").transform;
		laser.transform.localPosition = gameObject.transform.localPosition;
		//敵が撃つときはレーザーの方向をあわせる
		if(mPlayerFlg == false){
			// Enemy lasers turn 180 degrees about z so they point the other way; the x rotation
			// becomes 0.
			laser.transform.localRotation = Quaternion.Euler(0, laser.transform.localEulerAngles.y, laser.transform.localEulerAngles.z - 180);
		}
		
		//レーザーの属性変更
		foreach(Transform child in laser.transform){
			if(child.name == "Circle Sprite 01"){
				child.GetComponent<SpriteRenderer>().sprite = laserImage[((mtype - 1) * 3 + (1))];
			}else if(child.name.IndexOf("Line Sprite 0") != -1){
				child.GetComponent<SpriteRenderer>().sprite = laserImage[((mtype - 1) * 3)];
			}
		}		

		// The laser prefab must contain "Particle Parent 01"; every child under it gets the
		// particle sprite.
		GameObject particleParent = laser.transform.FindChild("Particle Parent 01").gameObject;
		foreach(Transform child in particleParent.transform){
			child.GetComponent<SpriteRenderer>().sprite = laserImage[((mtype - 1) * 3 + (2))];
		}
				
		//アニメーションの方にタイプを送信
		laser.GetComponent<BattleLineMain> ().SetType(EnemyType, mSkillSIZ);
	}

	//敵との当たり判定
	void OnTriggerEnter2D(Collider2D coll)
	{

		// Matches on the name of the collider's parent, so the collider must have a parent. Only
		// hits from the opposing side are queued, as laser-damage records with skill id -1 and
		// zero speed.
		if (coll.gameObject.transform.parent.gameObject.name.IndexOf(EnemyType) >= 0) {
			GameObject uiRoot = GameObject.Find("Battle_UI_Root");
			if(uiRoot != null){
				BattleCharMainColisionData data = new BattleCharMainColisionData();
				//-------------------------------------------
				//Trriger用情報
				data.name = coll.gameObject.transform.parent.gameObject.name;
				data.Type = data.type_laserdam;
				data.EnemyType = EnemyType;
				data.skillid = -1;
				data.colld = coll;
				data.Speed = 0;
				//-------------------------------------------
				uiRoot.GetComponent<BattleMaintest>().AddColisionEvent(gameObject.name, data);
			}
		}

	}

		//敵との当たり判定
	void OnCollisionEnter2D(Collision2D coll)
	{
		// Contacts with the opposing side are queued as collision records carrying this unit's
		// skill id and the other body's speed at contact.
		if (coll.gameObject.name.IndexOf(EnemyType) >= 0) {
			GameObject uiRoot = GameObject.Find("Battle_UI_Root");
			if(uiRoot != null){
				BattleCharMainColisionData data = new BattleCharMainColisionData();
				//-------------------------------------------
				//collision用情報
				data.name = coll.gameObject.name;
				data.Type = data.type_col;
				data.EnemyType = EnemyType;
				data.skillid = mSkillId;
				data.coll = coll;
				data.Speed = coll.rigidbody.velocity.magnitude;				
				//-------------------------------------------
				uiRoot.GetComponent<BattleMaintest>().AddColisionEvent(gameObject.name, data);
			}
		}
	}

	void OnCollisionExit2D(Collision2D coll)
	{
		// Only player units report here, and only when leaving contact with an ally whose name
		// contains this unit's own side name; these exits are queued as combo records.
		if (mPlayerFlg == true){
			int ret = coll.gameObject.name.IndexOf(PlayerType);

			if (ret != -1)
			{				
				GameObject uiRoot = GameObject.Find("Battle_UI_Root");
				if(uiRoot != null){
					BattleCharMainColisionData data = new BattleCharMainColisionData();
					//-------------------------------------------
					//collision用情報
					data.name = coll.gameObject.name;
					data.Type = data.type_combo;
					data.EnemyType = EnemyType;
					data.skillid = mSkillId;
					data.coll = coll;

					// This is the other body's speed at the moment the contact ends.
					data.Speed = coll.rigidbody.velocity.magnitude;

					//-------------------------------------------
					uiRoot.GetComponent<BattleMaintest>().AddColisionEvent(gameObject.name, data);
				}
			}
		}
	}
}

  /*
   * Runs one flick-to-attack battle scene. Start pulls BattleData and master data from the
   * GameDataManagerN singleton, spawns player units at the pvec3d slots and enemy units at a
   * layout row chosen by enemy_place, and fills the three-slot HUD. Update then drives a phase
   * machine in MoveFlg: intro, waiting for the player's drag, watching the launched unit until
   * everything stops, triggering each enemy's combo skill in turn, and finally the result.
   * Collisions are registered through AddColisionEvent into CollisionData and resolved each frame
   * by RunColisionEvent, which applies damage from DamageCount or LDamageCount. When turns run out
   * or a side is empty, ChackEndGame latches the outcome and SetResult writes rewards into
   * PlayerData, saves and switches scene.
   */
  using UnityEngine;
  using System.Collections.Generic;
  
  /// <summary>
  /// Keeps all per-battle state in private fields shared by Update's phases. Inspector fields
  /// supply prefabs, sprites and HUD objects, and the public methods are the entry points for
  /// reporting collisions, damage and unit removal.
  /// </summary>
  public class BattleMaintest : MonoBehaviour {
    #region private,public
    
    /// <summary>
    /// Current phase of Update's switch: 0 intro, 1 aiming, 2 player unit moving, 3 enemy trigger,
    /// 4 enemy effects running, 10 result, 999 done. 999 matches no case, so afterwards Update only
    /// refreshes the turn sprite.
    /// </summary>
    private int MoveFlg = 0;
    private bool MouseOn = false;
    /// <summary>
    /// Phase number for player aiming; adding 1 gives the player moving phase 2.
    /// </summary>
    private int Pleyerpoint = 1;
    /// <summary>
    /// Phase number where the enemy side starts; adding 1 gives phase 4. RunColisionEvent uses
    /// MoveFlg &lt; EnemyPoint to recognise the player's phases.
    /// </summary>
    private int EnemyPoint = 3;
    /// <summary>
    /// Screen-pixel position where the current press began; together with Movevec2 it defines the
    /// drag vector.
    /// </summary>
    private Vector2 Startvec2 = new Vector2(0,0);
    private Vector2 Movevec2 = new Vector2(0,0);
    /// <summary>
    /// Launch angle in degrees, pointing opposite the drag.
    /// </summary>
    private float SetReg = 0;
    /// <summary>
    /// Drag length in pixels, clamped to MaxSppedFlic.
    /// </summary>
    private float SetSped = 0;
    /// <summary>
    /// Drags of this length or shorter are cancelled instead of launched.
    /// </summary>
    private float MinSppedFlic = 90;
    private float MaxSppedFlic = 500;
    /// <summary>
    /// Replaced by the moving unit's mSpeed at release; it is the impulse reached at a full-length
    /// drag.
    /// </summary>
    private float MoveMaxSpped = 35;
    public GameObject[] mComboObject;
    public GameObject[] mEffectObject;
    public GameObject mArrowObject;
    public GameObject mMainCharObject;
    public GameObject mEnemyCharObject;
    public GameObject mSetCharFolder;
    /// <summary>
    /// Incremented after every full enemy round and wrapped to 0 once it passes 22.
    /// </summary>
    private int Combosuu = 10;
    /// <summary>
    /// Index into PlayerName of the unit to flick next; reset to 0 when the enemy side takes over.
    /// </summary>
    private int CharcterMoveCnt = 0;
    /// <summary>
    /// Index into EnemyName of the enemy whose skill fires next.
    /// </summary>
    private int EnemyMoveCnt = 0;
    public Sprite[] mSspritetmp;
    public Sprite mEnemyspritetmp;
    public Sprite mPlayerspritetmp;
    /// <summary>
    /// CharcterData key of the player unit being aimed. RunColisionEvent also uses it to tell which
    /// unit in a combo pair was touched by the mover.
    /// </summary>
    public string CharcterMoveName = "";
    /// <summary>
    /// Substrings that classify a CharcterData key such as "Player0" or "Enemy2" by side.
    /// </summary>
    private string  PlayerSideName = "Player";
    private string  EnemySideName = "Enemy";
    /// <summary>
    /// Side labels that RunColisionEvent uses to pick the attacker. Phase 3 swaps them so that
    /// enemy attacks are resolved with the enemy as attacker.
    /// </summary>
    private string  EnemyType = "";
    private string  PlayerType = "";
    /// <summary>
    /// Live unit counts per side, rebuilt by SetSelectMoveCharctreName; either reaching 0 ends the
    /// battle.
    /// </summary>
    private int MaxPlayerSuu = 0;
    private int MaxEnemySuu = 0;
    /// <summary>
    /// Parent of running laser effects; phases 2 and 4 wait until it has no children before moving
    /// on.
    /// </summary>
    private GameObject LaserBase;
    private BattleData battle_data;
    private CharacterMaster character_data;
    /// <summary>
    /// Sum of mil over every spawned unit of both sides.
    /// </summary>
    private float AllObjectHP = 0;

    /// <summary>
    /// Collision pairs keyed "nameA_nameB". A pair is stored once regardless of order and cleared
    /// after every move, so the same pair can act again on the next move.
    /// </summary>
    private Dictionary<string,BattleCharMainColisionData> CollisionData = new Dictionary<string, BattleCharMainColisionData> ();
    //生成キャラ名保存
    private Dictionary<string,GameObject> CharcterData = new Dictionary<string, GameObject> ();
    /// <summary>
    /// Names of live player units fill slots 0 to MaxPlayerSuu-1, with "" after them; a side may
    /// have at most 10 units.
    /// </summary>
    private string[]  PlayerName = new string[10];
    private string[]  EnemyName = new string[10];
  
    //キャラ配置
    private Vector3[] pvec3d = new Vector3[] { //CharacterGameCount 3
      new Vector3(-2, -0.189f, 0),//1vs1
      new Vector3(0, -0.640f, 0),//1vs1
      new Vector3(2, -0.131f, 0),//1vs1
    };
    //キャラ配置
    private Vector3[,] evec3d = new Vector3[,] { //CharacterGameCount maxdata 12
      {//各パターン
        new Vector3(0, 0, 0),//1
        new Vector3(0, 0, 0),//3
        new Vector3(0, 0, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(0, 3, 0),//1
        new Vector3(0, 0, 0),//3
        new Vector3(0, 0, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(-1.5f, 2.78f, 0),//1
        new Vector3(1.5f,  2.78f, 0),//3
        new Vector3(0, 0, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(0, 3.98f, 0),//1
        new Vector3(0,  1.47f, 0),//3
        new Vector3(0, 0, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
     },{//各パターン
        new Vector3(0, 3.98f, 0),//1
        new Vector3(-1.71f,  1.47f, 0),//3
        new Vector3(1.71f, 1.47f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7

     },{//各パターン
        new Vector3(0, 4.36f, 0),//1
        new Vector3(0,  2.65f, 0),//3
        new Vector3(0,  0.74f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(-2.26f, 3.05f, 0),//1
        new Vector3(0,  3.05f, 0),//3
        new Vector3(2.26f, 3.05f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
     },{//各パターン
        new Vector3(-2.26f, 1.94f, 0),//1
        new Vector3( 0,  1.94f, 0),//3
        new Vector3( 2.26f, 1.94f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(-2.26f, 4.67f, 0),//1
        new Vector3(0,  4.67f, 0),//3
        new Vector3(2.26f, 4.67f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(2.26f, 4.58f, 0),//1
        new Vector3(0.64f,  4.21f, 0),//3
        new Vector3(2.21f, 3.12f, 0),//4
        new Vector3(0, 0, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3( 0, 4.18f, 0),//1
        new Vector3( -2.11f,  2.07f, 0),//3
        new Vector3( 0, 2.07f, 0),//4
        new Vector3( 2.11f, 2.07f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(-1.24f, 4.18f, 0),//1
        new Vector3(-2.11f,  1.74f, 0),//3
        new Vector3( 1.24f, 4.18f, 0),//4
        new Vector3(2.11f,  1.74f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(-2.11f, 2.96f, 0),//1
        new Vector3(-0.64f,  3.84f, 0),//3
        new Vector3(0.64f, 3.84f, 0),//4
        new Vector3(2.11f, 2.96f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(2.11f,  4.62f, 0),//1
        new Vector3(0.64f,  3.84f, 0),//3
        new Vector3(-0.8f,  2.69f, 0),//4
        new Vector3(-2.11f, 1.47f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3(2.11f,  4.00f, 0),//1
        new Vector3( 0.96f,  2.04f, 0),//3
        new Vector3(-0.96f,  2.04f, 0),//4
        new Vector3(-2.11f, 4.0f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3( 0 , 4.22f, 0),//1
        new Vector3( 0,  1.56f, 0),//3
        new Vector3( 1.79f, 2.97f, 0),//4
        new Vector3(-1.79f, 2.97f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3( 0, 3.04f, 0),//1
        new Vector3( 0,  4.18f, 0),//3
        new Vector3( 1.27f, 4.18f, 0),//4
        new Vector3(-1.27f, 4.18f, 0),//5
        new Vector3(0, 0, 0),//6
        new Vector3(0, 0, 0),//7
      },{//各パターン
        new Vector3( 0, 3.82f, 0),//1
        new Vector3( 2.33f,  3.83f, 0),//3
        new Vector3(-2.33f, 3.83f, 0),//4
        new Vector3(-1.17f, 1.98f, 0),//5
        new Vector3( 1.17f, 1.98f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( 0, 2.48f ,0),//1
        new Vector3( -1.17f,  3.15f, 0),//3
        new Vector3( 1.17f,  3.15f, 0),//4
        new Vector3( -2.33f,  2.49f, 0),//5
        new Vector3( 2.33f,  2.49f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( -0.71f, 4.70f ,0),//1
        new Vector3( 1.33f,  3.67f, 0),//3
        new Vector3( -2.33f,  3.11f, 0),//4
        new Vector3( -0.56f,  1.95f, 0),//5
        new Vector3( 1.95f,  1.03f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( 0, 2.46f ,0),//1
        new Vector3( -2.0f,  2.46f, 0),//3
        new Vector3( 2.0f,  2.46f, 0),//4
        new Vector3( 1.0f,  4.33f, 0),//5
        new Vector3( -1.0f,  4.33f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( -2.14f, 3.57f, 0),//1
        new Vector3( -1.01f,  4.57f, 0),//3
        new Vector3( -2.14f,  1.85f, 0),//4
        new Vector3( -0.63f,  3.15f, 0),//5
        new Vector3( 0.84f,  4.57f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( 0, 4.48f ,0),//1
        new Vector3( -2.16f,  1.30f, 0),//3
        new Vector3( -1.08f,  1.30f, 0),//4
        new Vector3( 0,  1.30f, 0),//5
        new Vector3( 0,  2.64f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( 0, 3.00f ,0),//1
        new Vector3( 0, 1.50f, 0),//3
        new Vector3( 0,  4.50f, 0),//4
        new Vector3( -1.5f,  4.50f, 0),//5
        new Vector3( 1.5f,  3.00f, 0),//5
        new Vector3(0, 0, 0),//6
      },{//各パターン
        new Vector3( 0, 4.48f ,0),//1
        new Vector3( -2.16f,  1.00f, 0),//3
        new Vector3( -1.08f,  1.00f, 0),//4
        new Vector3( 0,  1.00f, 0),//5
        new Vector3( 1.08f,  1.00f, 0),//5
        new Vector3( 2.16f,  1.00f, 0),//5
      },{//各パターン
        new Vector3( -0.82f, 3.95f ,0),//1
        new Vector3( 0.82f,  3.95f, 0),//3
        new Vector3( -0.82f,  1.70f, 0),//4
        new Vector3( 0.82f,  1.70f, 0),//5
        new Vector3( -1.22f,  2.99f, 0),//5
        new Vector3( 1.32f,  2.99f, 0),//5
      },{//各パターン
        new Vector3( -2.05f, 4.55f ,0),//1
        new Vector3( -1.23f,  3.64f, 0),//3
        new Vector3( -2.05f,  2.75f, 0),//4
        new Vector3( -0.41f,  4.55f, 0),//5
        new Vector3( -0.41f,  2.75f, 0),//5
        new Vector3( -1.23f,  1.91f, 0),//5
      },{//各パターン
        new Vector3( 0.48f, 4.59f ,0),//1
        new Vector3( -0.48f,  4.03f, 0),//3
        new Vector3( 0.48f,  3.47f, 0),//4
        new Vector3( -0.48f,  2.91f, 0),//5
        new Vector3( 0.48f,  2.350001f, 0),//5
        new Vector3( -0.48f,  1.790001f, 0),//5
      },{//各パターン
        new Vector3( 0, 4.48f ,0),//1
        new Vector3( -2.16f,  2.82f, 0),//3
        new Vector3( -1.08f,  2.82f, 0),//4
        new Vector3( 0,  2.82f, 0),//5
        new Vector3( 1.08f,  2.82f, 0),//5
        new Vector3( 2.16f,  2.82f, 0),//5
      },{//各パターン
        new Vector3( -2.04f, 4.46f ,0),//1
        new Vector3( 2.13f,  4.46f, 0),//3
        new Vector3( -0.78f,  3.23f, 0),//4
        new Vector3( 0.9000001f,  3.23f, 0),//5
        new Vector3( -0.78f,  1.78f, 0),//5
        new Vector3( -2.04f,  1.00f, 0),//5
      },{//各パターン
        new Vector3( -0.6799999f, 3.85f ,0),//1
        new Vector3( 0.9000001f,  3.85f, 0),//3
        new Vector3( -0.6799999f,  2.46f, 0),//4
        new Vector3( 0.9000001f,  2.46f, 0),//5
        new Vector3( -0.6799999f,  1.07f, 0),//5
        new Vector3( 0.9000001f,  1.07f, 0),//5
      }
    };
    //動かせる回数
    private int MaxTurnSuu = 5;
    /// <summary>
    /// Damage totals fed by DamageAggregate; in phase 10 they give the two percentage rates passed
    /// to SetResult.
    /// </summary>
    public float PlayerDamage = 0;
    public float EnemyDamage = 0;
    private float ComboGauge = 0;

    /// <summary>
    /// Set once by ChackEndGame from BattleMain.STATE and handed to SetResult as the raw result.
    /// </summary>
    private int EndFlg = 0; //戦いの終了フラグ 0：引き分け　2：勝利　4：敗北

 
    //自分枠
    public GameObject[] playerUIObject;
    public Sprite[] playerType;         //タイプ（火水雷ドラゴ）
    public Sprite[]   playerlasersize;          //レーザーサイズスプライト
    /// <summary>
    /// Two backgrounds per element: index (element-1)*2 goes to base1 and the next index to base2,
    /// so element 3 uses 4 and 5.
    /// </summary>
    public Sprite[]   TypeImage;    //タイプ背景絵

    /// <summary>
    /// Indexed by MaxTurnSuu every frame, so it needs an entry for each value from 0 up to the
    /// starting 5.
    /// </summary>
    public Sprite[] TurnSuuImage;   //ターンアニメ（ソースはUI２Dスプライト)
    public GameObject TurnSuu;

    public UIButton BoostButton;  //ブーストボタン
    public GameObject BoostImage; //ブースト画像
    public Sprite[] Boostsp;      //ブーストゲージ画像
    public UI2DSprite Boostgauge;  //ブーストゲージ割合
    private bool BoostFLG = false; //ブーストボタンが押されたか
    /// <summary>
    /// Index into BoostAddDamage chosen in OnBoostButton, from 0 to 3.
    /// </summary>
    private int BoostFLGType = 0; //ブーストボタンが押されたの時のゲージエフェクトの種類
    /// <summary>
    /// Gauge width in pixels at 100 percent; divided by BoostGaugeSuu in integer math, it gives 4
    /// pixels per percent.
    /// </summary>
    private int BoostGaugeSiz = 400; //ブーストゲージサイズ
    private int BoostGaugeSuu = 100; //ブーストゲージサイズ
    /// <summary>
    /// Enemy mil total scaled by BoostMAx in InitSetCharEnemy; the boost percentage is BuustDamage
    /// measured against it.
    /// </summary>
    private float BuustHPCnt = 0; //ブーストゲージ用HP加算
    /// <summary>
    /// Collision damage dealt while boost is off; zeroed when boost is used.
    /// </summary>
    private float BuustDamage = 0; //HPのダメージカウント
    /// <summary>
    /// Attack multipliers indexed by BoostFLGType; only the first four are reachable, because the
    /// index is capped at 3.
    /// </summary>
    private float[] BoostAddDamage = {1.2f,1.6f,2.0f,2.4f,2.4f}; //ブーストボタンを押した時のダメージ加算
    private float BoostMAx = 0.7f;    //ブーストゲージの最大数
  
    /// <summary>
    /// Indexed by the unit's mtype minus 1.
    /// </summary>
    public Sprite[] ArrowImage;   //矢印画像　攻撃する時にスライドしてキャラの移動

    public Sprite[] laserImage; //隣接スキルダメージ用画像切り替え
  
    /// <summary>
    /// Latch so ChackEndGame decides the outcome only once.
    /// </summary>
    bool isEnding = false;
    #endregion
    /// <summary>
    /// Order matters here. battle_data and the icon sprites must be loaded before units spawn.
    /// Units must exist before SetSelectMoveCharctreName fills PlayerName for the first
    /// CharcterMoveName. Setcharacterinformation must rename the HUD slots to ids before
    /// SetplayerTypeImage parses those names.
    /// </summary>
    void Start () {
      battle_data = Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);
      character_data = Singleton<GameDataManagerN>.Instance.GetData<CharacterMaster>(GameDataManagerN.GAME_DATA_TAG.CHARACTER_MASTER);
      LaserBase = GameObject.Find ("EffentSP");
      GameObject obj = GameObject.Find("Header_Footre_UIRoot");
      if(obj != null) {
        // This header setup is undone in SetResult with StopParam and SetFooterActive(true).
        obj.GetComponent<Header_Footre>().SetHeaderBackGround(1);
        obj.GetComponent<Header_Footre>().DeleteBelt();
        obj.GetComponent<Header_Footre>().SetButtonFlag(true);
        obj.GetComponent<Header_Footre>().PlayParam();
		obj.GetComponent<Header_Footre>().SetFooterActive(false);				
	  }
      //アイコン画像
      mSspritetmp = Singleton<GameDataManagerN>.Instance.GetData<List<Sprite>>(GameDataManagerN.GAME_DATA_TAG.ICON_SPRITE).ToArray();

      //キャラクターをセットする
      InitSetCharPleyer ();
      InitSetCharEnemy ();
      //セットされたキャラクター名取得
      SetSelectMoveCharctreName ();

      //最初に動かすキャラクター入れる
      CharcterMoveName = PlayerName[CharcterMoveCnt];
	  Singleton<SoundMan>.Instance.PlayBGM("BGM_BATTLE", 1.0f);
      Setcharacterinformation();
      SetplayerTypeImage();
    }

    //-->インスタンスからデータを取得する---------------
    void InitSetCharPleyer(){
      for (int i = 0; i < battle_data.players.Length; i++) {
        SetCharData("Player" + i, pvec3d[i], mMainCharObject);
        MaxPlayerSuu++;
        GameObject unit = CharcterData ["Player" + i];
        unit.GetComponent<BattleCharMain> ().SetPlayerInit(
          "プレイヤー" + battle_data.players[i].id,
          battle_data.players[i].id,
          battle_data.players[i].mil,
          battle_data.players[i].speed,
          battle_data.players[i].combo,
          battle_data.players[i].lazer,
          battle_data.players[i].attack,
          battle_data.players[i].element,true);      
        AllObjectHP += battle_data.players[i].mil;
        // The icon list is indexed by character id, so every id must lie inside the loaded list.
        unit.transform.FindChild("Icon Sprite").GetComponent<SpriteRenderer>().sprite = mSspritetmp[battle_data.players[i].id];
        unit.GetComponent<SpriteRenderer> ().sprite = mPlayerspritetmp;

      }

        
    }
    /// <summary>
    /// Enemy i spawns at evec3d[enemy_place, i]. Each layout row has six columns, so enemy_place
    /// selects the formation and at most six enemies fit.
    /// </summary>
    void InitSetCharEnemy(){
      //配列数で取得するキャラクター数を変える
      int maxdatasuu = battle_data.enemys.Length;
      Debug.Log("battle_data.world_data.enemy_place:"+battle_data.world_data.enemy_place + " maxdatasuu : " + maxdatasuu);
      for (int i = 0; i < maxdatasuu; i++) {
        SetCharData ("Enemy" + i, evec3d [battle_data.world_data.enemy_place, i], mEnemyCharObject);
        GameObject unit = CharcterData ["Enemy" + i];
        // Enemies get speed 0 because they are never flicked.
        unit.GetComponent<BattleCharMain> ().SetPlayerInit(
          "敵" + battle_data.enemys[i].id,
          battle_data.enemys[i].id,
          battle_data.enemys[i].mil,
          0,
          battle_data.enemys[i].combo,
          battle_data.enemys[i].lazer,
          battle_data.enemys[i].attack,
          battle_data.enemys[i].element,false);
        AllObjectHP += battle_data.enemys[i].mil;
        // Example: enemies with mil 1000 and 500 give 1500, which is scaled at the end to 1050.
        BuustHPCnt += battle_data.enemys[i].mil;
        //動かさないエネミー配置
        unit.GetComponent<Rigidbody2D>().isKinematic = true;
                         
        unit.transform.FindChild("Icon Sprite").GetComponent<SpriteRenderer>().sprite = mSspritetmp[battle_data.enemys[i].id];
        unit.GetComponent<SpriteRenderer> ().sprite = mEnemyspritetmp;

        // The laserbase child shows the lazer size and element sprites; both fields are 1-based
        // indexes.
        GameObject laserBase = unit.transform.FindChild ("laserbase").gameObject;
        laserBase.SetActive (true);

        laserBase.transform.FindChild ("Siz").GetComponent<SpriteRenderer> ().sprite = playerlasersize [battle_data.enemys[i].lazer - 1];
        laserBase.transform.FindChild ("Type").GetComponent<SpriteRenderer> ().sprite = playerType [battle_data.enemys[i].element - 1];

        // combo is a 1-based index into combo_data. Each entry of 0 hides icon j, except entry 4,
        // whose icon always stays visible.
        ComboMaster combo_master = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
        List<int> combo_data = combo_master.combo_data [battle_data.enemys [i].combo - 1];

        for (int j = 0; j < combo_data.Count; j++) {
          if(combo_data[j] == 0 && j != 4) {
            GameObject icon = laserBase.transform.FindChild ("icon" + j).gameObject;
            icon.SetActive (false);
          }
        }
      }
      // The scaling is applied once, after all enemies are summed.
      BuustHPCnt= BuustHPCnt * BoostMAx;
    } 
    //<--インスタンスからデータを取得する---------------
    
    void SetCharData(string name, Vector3 v3,GameObject gobj){
      Debug.Log(v3);
      GameObject unit = GameObject.Instantiate (gobj);
      unit.name = name;
      unit.transform.parent = mSetCharFolder.transform;
      unit.transform.localPosition = v3;
      CharcterData [name] = unit;

    }
    /// <summary>
    /// Rebuilds both name arrays and both counts from CharcterData, compacting out removed units.
    /// Slot order follows the dictionary's enumeration order, so CharcterMoveCnt refers to a
    /// position in this rebuilt list.
    /// </summary>
    void SetSelectMoveCharctreName(){
      
      MaxPlayerSuu = 0;
      //プレイヤー名
      for (int i = 0; i < PlayerName.Length; i++) {
        PlayerName [i] = "";
      }
      MaxEnemySuu = 0;
      //エネミー名
      for (int i = 0; i < EnemyName.Length; i++) {
        EnemyName [i] = "";
      }

      //出現しているキャラ保存
      foreach (KeyValuePair<string,GameObject> pair in CharcterData) {
        int res1 = pair.Key.IndexOf (PlayerSideName);
        int res2 = pair.Key.IndexOf (EnemySideName);
        if (res1 != -1) {
          PlayerName [MaxPlayerSuu] = pair.Key;
          MaxPlayerSuu++;
        }
        if (res2 != -1) {
          EnemyName [MaxEnemySuu] = pair.Key;
          MaxEnemySuu++;
        }
      }
    }

    /// <summary>
    /// Removes a unit. The counts only change at the next SetSelectMoveCharctreName call, and
    /// Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void SetDellCharctre(GameObject obj){
      string key = obj.name;
      Destroy (obj);
      CharcterData.Remove (key);
    }

    // Update is called once per frame
    void Update () {
      // Refreshed every frame, including after the battle has ended.
      TurnSuu.GetComponent<UI2DSprite>().sprite2D = TurnSuuImage[MaxTurnSuu];
    switch (MoveFlg) {
      // Runs for one frame: plays the start banner and fixes the side labels before aiming begins.
      case 0: 
        ShowStartEffect();
        SetSelectMoveCharctreName();
        EnemyType = EnemySideName;
        PlayerType = PlayerSideName;
        MoveFlg++;
        break;
      //移動させるもの待機状態へ
      case 1: 
        EnemyType = EnemySideName;
        PlayerType = PlayerSideName;
        //プレイヤーの操作
        TuchFlic (CharcterData [CharcterMoveName]);
        break;
      //プレイヤーの攻撃移動
      case 2:
        ShowBoostButton(false,0);
        //移動後移動状態から移行
        if (CheckMove() && LaserBase.transform.childCount == 0) {
          BoostFLG = false;
          BoostFLGType = 0;
          // Find only returns active objects, so the boost effect is found once and hidden; later
          // boosts instantiate a fresh one.
          GameObject obj = GameObject.Find("BoostEffectType");
          
          if(obj != null) {
          obj.SetActive(false);
          }
          MoveFlg = Pleyerpoint;
          SetSelectMoveCharctreName ();
          // The post-increment compares the old index. With 3 players, indices 0 and 1 advance to
          // the next unit, while index 2 hands the turn to the enemy and resets both counters.
          if (CharcterMoveCnt++ < (MaxPlayerSuu - 1)) {
            ShowNextTurnEffect();
          } else {
            ShowEnemyTurnEffect();
            CharcterMoveCnt = 0;
            EnemyMoveCnt = 0;
            MoveFlg = EnemyPoint;
          }
          CharcterMoveName = PlayerName [CharcterMoveCnt];
          // Clearing lets the same pair collide and act again on the next move.
          CollisionData.Clear ();
        }
        // Runs every frame of the phase, including the frame that switches phase.
        RunColisionEvent ();
        SetplayerTypeImage();
        break;

      //エネミーの移動
      case 3:     
        ShowBoostButton(false,0);
        // The swapped labels make RunColisionEvent treat enemy units as attackers.
        EnemyType = PlayerSideName;
        PlayerType = EnemySideName;
        Singleton<SoundMan>.Instance.PlaySE("ATTACK3", 1.0f);
        BattleCharMain MoveChar = CharcterData [EnemyName [EnemyMoveCnt]].GetComponent<BattleCharMain>();
        // mSkillId is a 1-based index into mComboObject.
        MoveChar.SetComboSkill(mComboObject[MoveChar.mSkillId-1],laserImage);
        MoveFlg = EnemyPoint+1;
        break;
      
      //アニメ終了させ移動状態から移行
      case 4: 
          ShowBoostButton(false,0);
        // After the last enemy acts, the turn count drops and the player side resumes.
        // MaxTurnSuu-- tests the old value: from 1 it becomes 0, and ChackEndGame then ends the
        // battle.
        if (LaserBase.transform.childCount == 0 && CheckMove()) {
          MoveFlg = EnemyPoint;
          EnemyMoveCnt++;
          BoostFLG = false;
          BoostFLGType = 0;
          if (EnemyMoveCnt >= MaxEnemySuu) {
            if (MaxTurnSuu-- <= 0) {
              MaxTurnSuu = 0;
            }
            MoveFlg = Pleyerpoint;
            Combosuu = Combosuu + 1;
            if (Combosuu > 22) {
              Combosuu = 0;
            }
          }
          CollisionData.Clear ();
          SetSelectMoveCharctreName ();
          // CharcterMoveCnt was reset to 0 in phase 2, so the first live player acts next.
          CharcterMoveName = PlayerName [CharcterMoveCnt];
        }
        RunColisionEvent ();
        SetplayerTypeImage();
        break;
      case 10:
        // The result is recorded only once a running fade has ended.
        if(Singleton<FadeMan>.Instance.isFading) break;
        Debug.Log("a10aa1::");
        // Setting 999 keeps this block from running a second time.
        MoveFlg = 999;
       ShowBoostButton(false,0);
       //------------結果計算
       float alldamage = this.PlayerDamage + this.EnemyDamage;
       int EnemyRate = (int)Mathf.Ceil((100.0f /alldamage) * this.EnemyDamage);
       int PlayerRate = (int)Mathf.Floor((100.0f /alldamage) * this.PlayerDamage);
       
       int enemyDam = (int)this.EnemyDamage;
       int result = this.EndFlg;
       
       Debug.Log("a10aa2::");
       SetResult(result,EnemyRate,PlayerRate,enemyDam);
       break;
     }
     // Checked every frame after the phase step, so an end condition raised during any phase jumps
     // straight to phase 10.
     ChackEndGame ();
   }
    
   /// <summary>
   /// True only when ChackMoveSpped reports true for every unit; an empty dictionary also gives
   /// true.
   /// </summary>
   bool CheckMove(){
   
     bool allStopped = true;
     foreach (string key in CharcterData.Keys) {
        if(CharcterData[key].GetComponent<BattleCharMain>().ChackMoveSpped()==false){
          allStopped = false;
        }
     }
     return allStopped;
   }
   
   /// <summary>
   /// Tested in priority order. No players means FINISH even if the enemies are also gone; then no
   /// enemies means CLEAR; then exhausted turns give LOSE, which SetResult may raise to WIN.
   /// </summary>
   void ChackEndGame(){
     if (isEnding) return;
     if (MaxTurnSuu == 0 || MaxPlayerSuu == 0 || MaxEnemySuu == 0) {
       isEnding = true;
       if(MaxPlayerSuu == 0){
         EndFlg = (int)BattleMain.STATE.FINISH; //プレイヤー負け
       }else if(MaxEnemySuu == 0){
         EndFlg = (int)BattleMain.STATE.CLEAR; //プレイヤー勝ち
       }else if(MaxTurnSuu == 0){
         EndFlg = (int)BattleMain.STATE.LOSE; //引き分け
       }else{
         EndFlg = (int)BattleMain.STATE.LOSE; //引き分け
       }
       MoveFlg = 10;
     }
   }
   
   /// <summary>
   /// Called every frame of phase 1. Example: a 250-pixel drag with mSpeed 35 gives an impulse of
   /// 35 / 500 × 250 = 17.5. Drags over 500 pixels are clamped to exactly mSpeed, and drags of 90
   /// pixels or less cancel the shot.
   /// </summary>
   public void TuchFlic(GameObject obj){

     // The marker effect follows the aimed unit while the player aims.
     mEffectObject[0].transform.parent = obj.transform;
     mEffectObject[0].transform.localPosition = new Vector3(0,0,0);
     mEffectObject[0].SetActive(true);

     mArrowObject.transform.localPosition = obj.transform.localPosition;

     // Only the first touch is read. Moved and Ended update Movevec2, and Ended or Canceled moves
     // to phase 2.
     if(Input.touchCount >=1){
         Touch touch = Input.GetTouch(0);
           if(touch.phase == TouchPhase.Began){
             Startvec2 = touch.position;
             Movevec2 = touch.position;
           }else if(touch.phase == TouchPhase.Moved){
             Movevec2 = touch.position;
             Singleton<SoundMan>.Instance.PlaySELoop("GETFRIEND",1.0f);
             if(BoostFLG) Singleton<SoundMan>.Instance.PlaySELoopPitch(1.5f);

           }else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ){
             Movevec2 = touch.position;
             MoveFlg = Pleyerpoint + 1;
             Singleton<SoundMan>.Instance.StopSE();
             Singleton<SoundMan>.Instance.PlaySELoopPitch(1.0f);
           }
     }
     
     // Mouse input is read after the touch block in the same frame.
     if (Input.GetMouseButtonDown (0)) {
       MouseOn = true;
          
           Startvec2.x = Input.mousePosition.x;
           Startvec2.y = Input.mousePosition.y;
           Movevec2.x = Input.mousePosition.x;
           Movevec2.y = Input.mousePosition.y;
     }

     // While the button is held, Movevec2 tracks the cursor every frame; release moves to phase 2.
     if (MouseOn) {     
           Movevec2.x = Input.mousePosition.x;
           Movevec2.y = Input.mousePosition.y;
            Singleton<SoundMan>.Instance.PlaySELoop("GETFRIEND",1.0f);
           if(BoostFLG) Singleton<SoundMan>.Instance.PlaySELoopPitch(1.5f);
           if (Input.GetMouseButtonUp (0)) {
             MouseOn = false;
             MoveFlg = Pleyerpoint + 1;
             Singleton<SoundMan>.Instance.StopSE();
             Singleton<SoundMan>.Instance.PlaySELoopPitch(1.0f);
           }
     }


     
     SetSped = Vector2.Distance(Startvec2,Movevec2);
     if(SetSped > MaxSppedFlic) SetSped = MaxSppedFlic;
     // Adding 180 points the shot away from the drag, like a slingshot. Dragging from (100,100)
     // down to (100,0) gives Atan2(-100,0) = -90, so SetReg is 90 and the unit flies up.
     SetReg = GetAim(Startvec2, Movevec2) + 180;
     
     // Scale grows from 0.1 with no drag to 2.1 at the 500-pixel cap.
     mArrowObject.transform.localScale = new Vector3 (0.1f +  (SetSped * 0.004f), 0.1f +  (SetSped * 0.004f), 0);
     mArrowObject.transform.rotation = Quaternion.Euler (0,0,SetReg);
     mArrowObject.GetComponent<SpriteRenderer>().sprite = ArrowImage[obj.GetComponent<BattleCharMain>().mtype-1];
     
     // True only on the frame of release.
     if (MoveFlg == Pleyerpoint+1) {
       MoveMaxSpped = obj.GetComponent<BattleCharMain>().mSpeed;
       float MoveSpped = (MoveMaxSpped/MaxSppedFlic) * SetSped;
       
       float setx = MoveSpped * Mathf.Cos ((Mathf.PI / 180.0f) * SetReg);
       float sety = MoveSpped * Mathf.Sin ((Mathf.PI / 180.0f) * SetReg);
       // A tap or short drag returns to phase 1 without applying force.
       if (SetSped > MinSppedFlic) {
         obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(setx,sety),ForceMode2D.Impulse);
       } else {
         MoveFlg = Pleyerpoint;
       }
       // Resets the drag and hides the arrow, so the next aim starts from zero.
       Startvec2 = new Vector3(0,0,0);
       Movevec2 = new Vector3(0,0,0);
       mArrowObject.transform.localScale = new Vector3(0,0,0);
       mArrowObject.transform.rotation = Quaternion.Euler (0,0,0);
       
       mEffectObject[0].SetActive(false);
       // The effect is detached from the unit and put under the BattleMain object.
       mEffectObject[0].transform.parent = GameObject.Find("BattleMain").transform;
     }
     
   }
   /// <summary>
   /// Returns the angle in degrees, measured counterclockwise from +x, from -180 to 180.
   /// </summary>
   public float GetAim(Vector2 p1, Vector2 p2){
     float dx = p2.x - p1.x;
     float dy = p2.y - p1.y;
     // 強制型変換しているのは、Piが小数のため、処理速度を速め
     // るため。
     float deg = (180 / (float)System.Math.PI) * Mathf.Atan2(dy, dx);
     return deg;
   }
   
   /// <summary>
   /// Example without boost: attack 100, attacker hp 500, defender hp 1000, type 1 against type 3.
   /// dam = 500×0.2+100 = 200, type = 1.15, hiryoku = 0.5×0.1+0.9 = 0.95, hidam = 190, so the
   /// result is 200×1.15+190 = 420. With boost, the attack is scaled first and truncated, so tier 1
   /// turns 100 into 160.
   /// </summary>
   public float DamageCount (int playAt, int playhp, int objhp,int playType, int objType) {
     if(BoostFLG){
       Debug.Log("BoostFLGType::" + BoostFLGType); 
       playAt = (int)(playAt * BoostAddDamage[BoostFLGType]);
     }
     float dam = (playhp * 0.2f) + playAt;
     float type = Damage_TypeCount(playType,objType);
     float hiryoku = ((float)playhp / objhp) * 0.1f + 0.9f;
     // The cap is reached once the attacker's hp is 11 times the defender's.
     if(hiryoku >= 2.0f) hiryoku = 2.0f;
     float hidam = dam * hiryoku;
     Debug.Log("------------------------------------------------------------------------------" + 
               playAt + "::" + playhp + "::" + objhp + "::" + playType + "::" +  objType
               + ":dam:" +dam  + ":type:" + type + ":heiryoku:" + hiryoku 
               + ":((dam * type) + hdam):" + ((dam * type) + hidam));
     return (dam * type) + hidam;
   }
   /// <summary>
   /// Laser damage ignores hp and boost: attack 100 from type 2 against type 1 gives 100×1.15 =
   /// 115.
   /// </summary>
   public float LDamageCount (int playAt, int playType, int objType) {
     float dam =  playAt;
     float type = Damage_TypeCount(playType,objType);
     return dam * type;
   }
   /// <summary>
   /// The row is the attacker and the column the defender. Type 1 beats 3, 2 beats 1 and 3 beats 2
   /// at 1.15; the reverse matchups take 0.9, equal types 1.0, and type 0 gives 0. Values outside 0
   /// to 3 throw IndexOutOfRangeException.
   /// </summary>
   public float Damage_TypeCount(int playType, int objType) {
    // マトリックス　左　攻撃側　上　防御側
    // タイプは1から3、0は未使用
    float[,] type = 
        {{0f,  0f,  0f,  0f},//0
         {0f,  1.0f,  0.9f,  1.15f},//1
         {0f,  1.15f,  1.0f,  0.9f},//2
         {0f,  0.9f,  1.15f,  1.0f}//3
        };
     return type[playType,objType];
   }
   /// <summary>
   /// Pairs match in either order by splitting stored keys on '_', so unit names must not contain
   /// '_'. A repeat report of a known pair raises flg from 0 to 1; a new pair is stored with col as
   /// given under "name1_name2".
   /// </summary>
   public void AddColisionEvent(string name1,BattleCharMainColisionData col){
    //最初に存在するかどうかを調べる
    bool addflg = true;
    string name2 = col.name;
    foreach (KeyValuePair<string,BattleCharMainColisionData> pair in CollisionData) {
        string[] keys = pair.Key.Split('_'); 
        Debug.Log("[pair.Key::" + keys[0] + "][pair.Value.coll.gameObject.name::" + keys[1] + "]");
        if ((name1 == keys[0]  && name2 == keys[1]) || (name2 == keys[0] &&  name1 == keys[1])) {
                Debug.Log("登録済みなのでFLGを建てる");
                if (pair.Value.flg == 0) {
                  pair.Value.flg = 1;
                }
                addflg = false;
            }
        }
        //なかったので追加する
        if (addflg){
          Debug.Log("[name1::" + name1+"][name2::" + name2 + "][spped::" + col.Speed+"]CharcterMoveName::"+CharcterMoveName);

          Debug.Log("登録::" + name1 + "::" + name2);
          CollisionData[name1 + "_" + name2] = col;
        }

   }

    /// <summary>
    /// Handles each pair whose flg equals its flg_wait according to its Type, then sets flg to
    /// flg_end so it acts only once per move. Combo and normal-collision pairs act only during the
    /// player phases; laser-damage pairs act in any phase.
    /// </summary>
    private void RunColisionEvent(){
      if(CollisionData.Count == 0) return;

      Dictionary<string,string> removeRegist = new Dictionary<string, string>();
      Debug.Log("------------------------------------------------------------");
      Debug.Log("CollisionData"+CollisionData.Count);
      foreach (string key in CollisionData.Keys) {
        Debug.Log(" key:" + key + "::value:" + CollisionData[key]+"::"+ CollisionData[key].flg);
        if (CollisionData[key].flg == CollisionData[key].flg_wait 
            && CollisionData[key].Type == CollisionData[key].type_combo) {
          if(MoveFlg < EnemyPoint){
          int playerCount = 1;
          int enemyCount = 0;
          string[] nameKey = key.Split('_');
          // The unit that is not CharcterMoveName fires its combo skill, so touching a partner
          // triggers that partner.
          if(CharcterMoveName == nameKey[0] || CharcterMoveName == nameKey[1]) {
            if(CharcterMoveName == nameKey[1]){
              playerCount = 0;
              enemyCount = 1;
            }
            

            //一回だけ通す
            BattleCharMain Speaker = GameObject.Find(nameKey[playerCount]).GetComponent<BattleCharMain>();
            Singleton<SoundMan>.Instance.PlaySE("ATTACK3",1.0f);
            CollisionData[key].flg = CollisionData[key].flg_end;
            
            Speaker.SetComboSkill(mComboObject[Speaker.mSkillId-1],laserImage);
          }
          }
        }else if (CollisionData[key].flg == CollisionData[key].flg_wait 
          && CollisionData[key].Type == CollisionData[key].type_col) {
            Debug.Log("通常ダメージMoveFlg < EnemyPoint" + MoveFlg);
          if(MoveFlg < EnemyPoint){
          int playerCount = 0;
          int enemyCount = 1;
          string[] nameKey = key.Split('_');
          // The attacker is whichever name contains PlayerType; otherwise nameKey[0] attacks
          // nameKey[1].
          int getplayer = nameKey[1].IndexOf(PlayerType);
          if(getplayer >= 0) {
            playerCount = 1;
            enemyCount = 0;
          }
         
        //一回だけ通す

        BattleCharMain Speaker = GameObject.Find(nameKey[playerCount]).GetComponent<BattleCharMain>();
        GameObject Guard = GameObject.Find(nameKey[enemyCount]);  

        // If the defender can no longer be found, flg is not changed and the pair stays pending.
        if(Guard != null) {
        BattleCharMain Receiver = Guard.GetComponent<BattleCharMain>();
        int attack = Speaker.mAttack;
        int SpeakerType = Speaker.mtype;
        int hp = Speaker.mdamageHp;
        int receiverHp = Receiver.mdamageHp;
        int ReceiverType = Receiver.mtype;
        
        Debug.Log("通常攻撃" + attack + "::" + hp + "::" + receiverHp + "::" + SpeakerType + "::" + ReceiverType );
       
        float blDamage = DamageCount (attack, hp, receiverHp, SpeakerType , ReceiverType );

        // Damage dealt while boosting does not refill the boost gauge.
        if(BoostFLG == false){
          BuustDamage = BuustDamage + blDamage;
        }

        CollisionData[key].flg = CollisionData[key].flg_end;
        
        Receiver.SetDamage (blDamage, mEffectObject [1], mEffectObject [2], this);
        Singleton<SoundMan>.Instance.PlaySE("ATTACK2",1.0f);
        }
        } 
        }else if (CollisionData[key].flg == CollisionData[key].flg_wait 
          && CollisionData[key].Type == CollisionData[key].type_laserdam) {
          int playerCount = 0;
          int enemyCount = 1;
          string[] nameKey = key.Split('_');
          // Removing "Effent" from both names maps them to unit names for GameObject.Find.
          nameKey[0] = nameKey[0].Replace("Effent",string.Empty);
          nameKey[1] = nameKey[1].Replace("Effent",string.Empty);
          int getplayer = nameKey[1].IndexOf(PlayerType);
          if(getplayer >= 0) {
            playerCount = 1;
            enemyCount = 0;
          }
         
         //一回だけ通す
         BattleCharMain Speaker = GameObject.Find(nameKey[playerCount]).GetComponent<BattleCharMain>();
         BattleCharMain Receiver = GameObject.Find(nameKey[enemyCount]).GetComponent<BattleCharMain>();
         int attack =Speaker.mAttack ;
         int attackType = Speaker.mtype;
         int receiverType = Receiver.mtype;
         
         float LZDam = LDamageCount (attack, attackType, receiverType );
         
         CollisionData[key].flg = CollisionData[key].flg_end;
         Receiver.SetDamage (LZDam, mEffectObject [1], mEffectObject [2], this);
         if(getplayer < 0){
           Debug.Log("敵のattack");
         }
          Singleton<SoundMan>.Instance.PlaySE("ATTACK2",1.0f);
        }
      }
      Debug.Log("------------------------------------------------------------");

   }
   
  /// <summary>
  /// true adds to PlayerDamage and false to EnemyDamage; Receiver.SetDamage is handed this
  /// instance.
  /// </summary>
  public void DamageAggregate(bool type,float dam){
    if(type){
        PlayerDamage += dam;
      }else{
        EnemyDamage += dam;
    }
  }
  /// <summary>
  /// The three banner methods share one animation: start at x 600, shake, slide to x 0 in one
  /// second, then slide out to x -800 over two seconds after a one-second delay. The banner object
  /// must be active for GameObject.Find to locate it.
  /// </summary>
  void ShowNextTurnEffect(){
    GameObject obj = GameObject.Find("NEXTTURN");
    obj.transform.localPosition = new Vector3(600,272,0);
    iTween.ShakePosition(obj, iTween.Hash("x", 0.2f, "y", 0.2f));
    iTween.MoveTo(obj, iTween.Hash("x", 0.0f, "y", 272f, "time", 1.0f,"islocal",true));
    iTween.MoveTo(obj, iTween.Hash("x", -800.0f, "y", 272f, "delay", 1.0f,"time", 2.0f,"islocal",true));

  }
  void ShowEnemyTurnEffect(){
    GameObject obj = GameObject.Find("ENEMYTURN");
    obj.transform.localPosition = new Vector3(600,272,0);
    iTween.ShakePosition(obj, iTween.Hash("x", 0.2f, "y", 0.2f));
    iTween.MoveTo(obj, iTween.Hash("x", 0.0f, "y", 272f, "time", 1.0f,"islocal",true));
    iTween.MoveTo(obj, iTween.Hash("x", -800.0f, "y", 272f, "delay", 1.0f,"time", 2.0f,"islocal",true));

  }
  void ShowStartEffect(){
    GameObject obj = GameObject.Find("GAMESTART");
    obj.transform.localPosition = new Vector3(600,272,0);
    iTween.ShakePosition(obj, iTween.Hash("x", 0.2f, "y", 0.2f));
    iTween.MoveTo(obj, iTween.Hash("x", 0.0f, "y", 272f, "time", 1.0f,"islocal",true));
    iTween.MoveTo(obj, iTween.Hash("x", -800.0f, "y", 272f, "delay", 1.0f,"time", 2.0f,"islocal",true));

  }
  /// <summary>
  /// Example: BuustHPCnt 1050 and BuustDamage 400 give 38 percent; 38/25 truncates to 1, minus 1
  /// gives tier 0, a 1.2 attack multiplier. 60 percent gives tier 1, and 100 percent gives tier 3.
  /// The button is only enabled at 25 percent or more, and further presses are ignored until the
  /// move ends and BoostFLG is cleared.
  /// </summary>
  public void OnBoostButton(){
    if(BoostFLG == false){
      GameObject obj = CharcterData[CharcterMoveName];
      BoostFLG = true;
      float per = (int)(100.0f/BuustHPCnt * BuustDamage) ;
      BoostFLGType = ((int)(per / 25.0f)) - 1;
      if(BoostFLGType >= 3) BoostFLGType = 3;
      // The effect rides on the aimed unit; phase 2 finds it by this name to hide it.
      GameObject EffectBase = GameObject.Instantiate (mEffectObject [3]);
      EffectBase.transform.name = "BoostEffectType";
      EffectBase.transform.parent = obj.transform;
      EffectBase.transform.localPosition = new Vector3(0,0,0);
      EffectBase.SetActive(true);  
      // The gauge restarts from empty after each boost.
      BuustDamage = 0;
    }
  }
  /// <summary>
  /// The sprite index is one less than the number of whole quarters: 25–49 gives 0, 50–74 gives 1,
  /// 75–99 gives 2 and 100 gives 3. Below 25 the sprite is left unchanged.
  /// </summary>
  void ShowBoostButton(bool flg,float dam){
    BoostButton.isEnabled = flg;
    BoostImage.SetActive(flg);
    if(dam >= 25)
    {
      int index = (int)(dam / 25.0f) - 1;
      BoostImage.GetComponent<UI2DSprite>().sprite2D = Boostsp[index];
    }
  }

  /// <summary>
  /// Called from Start and every frame of phases 2 and 4. Gauge width is 4 pixels per percent, so
  /// 38 percent draws 152 pixels, and the boost button is offered only while aiming.
  /// </summary>
  public void SetplayerTypeImage()
  {
    float per = (int)(100.0f/BuustHPCnt * BuustDamage) ;
    if(per >= 100) per = 100;
    Boostgauge.width = (int)(BoostGaugeSiz / BoostGaugeSuu * per );
		if(per >= 25 && MoveFlg == 1) {
		  ShowBoostButton(true,per);
		} else {
		  ShowBoostButton(false,per);
		}
    float Hpzensyu = 16.8f;
    for(int i=0;i<3;i++){
      // Slots given an id name by Setcharacterinformation are parsed as ints and matched against
      // each live player's mid. A slot with no living match shows an empty bar.
      if("characterbase" != playerUIObject[i].name){
        bool findflg = false;
        for(int j=0;j<PlayerName.Length;j++){
          if(PlayerName[j]!=string.Empty && playerUIObject[i] != null) {
            int objID = int.Parse(playerUIObject[i].name);
		    if(objID == CharcterData[PlayerName[j]].GetComponent<BattleCharMain>().mid){
		      findflg = true;
		      int maxhp = CharcterData[PlayerName[j]].GetComponent<BattleCharMain>().mMaxHp;
		      int hp = CharcterData[PlayerName[j]].GetComponent<BattleCharMain>().mHp;
		      if(hp < 0){
		        hp = 0;
		      }
		      // Example: maxhp 800 and hp 200 scale the bar to 0.25; negative hp is shown as 0.
		      float hpper = (1f/maxhp) * hp;
		      playerUIObject[i].transform.FindChild("hp").GetComponent<UILabel>().text = "" + hp;
		      playerUIObject[i].transform.FindChild("characterImage/hp").transform.localScale = new Vector3(hpper,1,1);
		    }
		  }
        }
        if(!findflg)
        {
		  playerUIObject[i].transform.FindChild("characterImage/hp").transform.localScale = new Vector3(0,1,1);
		}
        // Slots holding a player show base1, hide base2 and sit at y 16.8.
        if(i < battle_data.players.Length) {
            playerUIObject[i].transform.FindChild("base1").gameObject.SetActive(true);
            playerUIObject[i].transform.FindChild("base2").gameObject.SetActive(false);
            playerUIObject[i].transform.localPosition = new Vector3(
                 playerUIObject[i].transform.localPosition.x,Hpzensyu,playerUIObject[i].transform.localPosition.z);
        }
      }
    }
  }

  /// <summary>
  /// Fills up to three HUD slots from battle_data.players and hides the rest. Renaming each slot to
  /// its character id is what lets SetplayerTypeImage match slots to units later.
  /// </summary>
  public void Setcharacterinformation() {

    if (battle_data == null) return;
    for(int i=0; i < 3; i++){
      if(i < battle_data.players.Length) {
        //画像反映
        playerUIObject[i].transform.FindChild("characterImage").GetComponent<UI2DSprite>().sprite2D = mSspritetmp[battle_data.players[i].id];
        playerUIObject[i].name = "" + battle_data.players[i].id;
        //取ったデータから背景画像を変える
        int type = battle_data.players[i].element-1;
        playerUIObject[i].transform.FindChild("base1").GetComponent<UI2DSprite>().sprite2D = TypeImage[(type*2)+0];
        playerUIObject[i].transform.FindChild("base2").GetComponent<UI2DSprite>().sprite2D = TypeImage[(type*2)+1];
        playerUIObject[i].transform.FindChild("base2").gameObject.SetActive(false);
        
        playerUIObject[i].transform.FindChild("characterImage/character/siz").GetComponent<UI2DSprite>().sprite2D = playerlasersize[battle_data.players[i].lazer-1];
        playerUIObject[i].transform.FindChild("characterImage/type").GetComponent<UI2DSprite>().sprite2D = playerType[battle_data.players[i].element-1];
      
        
        // The same combo icon rule as for enemies applies: entries of 0 hide icon j, except entry
        // 4.
        int combo = battle_data.players[i].combo;
        ComboMaster combo_master = Singleton<GameDataManagerN>.Instance.GetData<ComboMaster>(GameDataManagerN.GAME_DATA_TAG.COMBO_MASTER);
        List<int> combo_data = combo_master.combo_data [combo - 1];
        for (int j = 0; j < combo_data.Count; j++) {
          if(combo_data[j] == 0 && j != 4) {
            GameObject icon = playerUIObject[i].transform.FindChild("characterImage/character/back/icon" + j).gameObject;
            icon.SetActive (false);
          }

        }

      } else {
        playerUIObject[i].SetActive (false);
      }
    }
    
  }
  
	/// <summary>
	/// Reads BattleData fresh from the manager instead of using the field. The result is then
	/// adjusted: LOSE becomes WIN when playerRate is at least 50, and CLEAR of a world whose id is
	/// at or past the world count becomes GAME_CLEAR.
	/// </summary>
	void SetResult(int result,int playerRate,int enemyRate,int enemyDam){
    if(Singleton<FadeMan>.Instance.isFading) return;

    BattleData battle_data = 
        Singleton<GameDataManagerN>.Instance.GetData<BattleData>(GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);    
    WorldMaster world_master =
        Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);    

    WorldMaster.WorldData world_data = battle_data.world_data;
    PlayerData player_data = 
        Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);

    if(result == (int)BattleMain.STATE.LOSE && playerRate >= 50){
        result = (int)BattleMain.STATE.WIN;
    }
    if(result == (int)BattleMain.STATE.CLEAR && world_data.id >= world_master.world_data.Count){
        result = (int)BattleMain.STATE.GAME_CLEAR;
    }
    battle_data.set_flg = true;
    battle_data.clear_flg = result;
    // worldRemMilitary is indexed by the 1-based world id. CLEAR, GAME_CLEAR and FINISH overwrite
    // this value below.
    player_data.worldRemMilitary[world_data.id-1] -= enemyDam;
    battle_data.player_rate = playerRate;

    //リワード
    GameObject header = GameObject.Find("Header_Footre_UIRoot");
    if(header != null) {
      header.GetComponent<Header_Footre>().StopParam();
      header.GetComponent<Header_Footre>().SetFooterActive(true);
   }

    // Only FINISH leads to the game-over scene. The scene is requested before the remaining writes
    // and the save.
    if(battle_data.clear_flg != (int)BattleMain.STATE.FINISH) {
      Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.WORLDMAP_DIALOG);
    }
    else {
      Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.GAMEOVER);
     
     }
    // The first clear of a world pays the full amount; repeats pay a tenth in integer math, so 95
    // becomes 9. world[id-1] still holds the pre-battle count here, because it is incremented
    // later.
    int new_coin = player_data.UpBattleCoin(battle_data.clear_flg,world_data.coin);
    if(player_data.world[world_data.id-1] == 0) {
      player_data.coin += new_coin;
      battle_data.get_coin = new_coin;
    } else {
      int repeat_coin = new_coin / 10;
      player_data.coin += repeat_coin;
      battle_data.get_coin = repeat_coin;
    }
    int new_mil = player_data.UpBattleMil(battle_data.clear_flg,battle_data.player_rem);
    player_data.Mil += new_mil;
    battle_data.get_mil = new_mil;
    
    // LOSE and WIN change no world progress.
    if(battle_data.clear_flg == (int)BattleMain.STATE.LOSE || battle_data.clear_flg == (int)BattleMain.STATE.WIN) {
    }else if(battle_data.clear_flg == (int)BattleMain.STATE.CLEAR || battle_data.clear_flg == (int)BattleMain.STATE.GAME_CLEAR) {
      player_data.worldRemMilitary[world_data.id-1] = 0;
      player_data.world[world_data.id-1]++;

      // On the first clear, the world's character joins while the two counts total under 99: as a
      // friend if not yet owned, otherwise as an invite.
      if(player_data.world[world_data.id-1] == 1 && player_data.friend[battle_data.world_data.get_chara_id-1] + player_data.friendInvate[battle_data.world_data.get_chara_id-1] < 99) {
        if(player_data.friend[battle_data.world_data.get_chara_id-1] == 0) {
          player_data.friend[battle_data.world_data.get_chara_id-1]++;
        }else {
          player_data.friendInvate[battle_data.world_data.get_chara_id-1]++;
        }
        
      }
      if(battle_data.clear_flg == (int)BattleMain.STATE.WIN || battle_data.clear_flg == (int)BattleMain.STATE.CLEAR) {
        // World ids are 1-based, so world_data[id] is the next world. CLEAR only reaches here when
        // id is below the world count, so this index exists; moving into a new area_id sets
        // next_area.
        WorldMaster.WorldData next = world_master.world_data[battle_data.world_data.id];
        if(world_data.area_id != next.area_id) {
          battle_data.next_area = true;
          player_data.drop_coin ++;
          Logger.Log("エリア開放");
        }
      }else if(battle_data.clear_flg == (int)BattleMain.STATE.GAME_CLEAR) {
        Logger.Log("中国統一");
        player_data.AddHistory("TOITSU");
      }
    }else if(battle_data.clear_flg == (int)BattleMain.STATE.FINISH) {
      // FINISH marks the world with -1 and resets the player and battle data before saving.
      CommonN.SetGameOver(new GameOverData{ type = "HAIBOKU" });
      player_data.worldRemMilitary[world_data.id-1] = -1;
      player_data.Reset();
      battle_data.Reset();
    }

    // The data is saved, then written back, so the next scene reads the updated battle data.
    player_data.Save();
    Singleton<GameDataManagerN>.Instance.
       SetData<BattleData>(battle_data, GameDataManagerN.GAME_DATA_TAG.BATTLE_DATA);  
  }
  
  
}

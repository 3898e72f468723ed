/*
 * Runs the main game scene. Awake loads the Cover scene additively, loads the header/footer scene
 * only if its root is not already present, and caps the frame rate at 30. Start sets up the header
 * and sends the game to the game-over scene when a game-over type is pending. It also schedules
 * forced item drops through the Generator on GameMainUIRoot for the tutorial or a cleared event,
 * and picks which weapon objects to show for the current area. LateUpdate sorts the sprite depth
 * of every child of the parents array each frame. An ad flag, set with a one-in-three chance in
 * Start, makes Update call showNend once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    public Transform[] parents;
    public UILabel debugexplabel;
    private PlayerData playerData;
    private bool adShowFlag = false;
    public GameObject[] weaponObjects;
    // 実際に表示を出す数
    private readonly int[] weaponShowRate = new int[] {0,2,3,3,3,3};

    /// <summary>
    /// Reused across frames and cleared at the start of each LateUpdate.
    /// </summary>
    private List<Transform> sortList = new List<Transform>();

    private Vector3 workVec = Vector3.zero;

    private void showNend()
    {
    }

    //=========================================================
    /// <summary>
    /// 初期化
    /// </summary>
    //=========================================================
    private void Awake()
    {
        Application.LoadLevelAdditive("Cover");            
        WorldMaster wData = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
        wData.GetAreaName(2); 


        Application.targetFrameRate = 30;
		
		// The header scene is loaded only when its root object does not exist, so it is not loaded
		// twice.
		if(GameObject.Find("Header_Footre_UIRoot") == null)
		{
			Application.LoadLevelAdditive("Header_Footer");
		}
    }
    
    //=========================================================
    /// <summary>
    /// 読込み終わった時の処理
    /// </summary>
    //=========================================================
    private void Start()
	{    
		Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN", 1.0f);
		
		GameObject header = GameObject.Find("Header_Footre_UIRoot");
		header.GetComponent<Header_Footre>().SetHeaderBackGround(0);
		header.GetComponent<Header_Footre>().ShowBelt();

		header.GetComponent<Header_Footre>().CheckSerachFinish();
		
		GameOverData gData = Singleton<GameDataManagerN>.Instance.GetData<GameOverData>(GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
		// A non-empty type marks a pending game over. It is cleared and stored back before the
		// scene changes, so it fires only once.
		if(gData.type != string.Empty)
		{
			gData.type = string.Empty;
			Singleton<GameDataManagerN>.Instance.SetData<GameOverData>(gData,GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
			GameObject.Find("Header_Footre_UIRoot").GetComponent<Header_Footre>().SetButtonFlag(false);
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.GAMEOVER);
		}
		
		if(Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG)
		{
			Singleton<DialogN>.Instance.SetDialogWindow("Help","Help_UI_Root","Help_Panel");
			// The 25 tutorial items are spawned 0.1 seconds later by InvokeForceTutorialItem.
			Invoke("InvokeForceTutorialItem",0.1f);
		}

        // The event flag is read and then always reset to false below, so the reward drop happens
        // once each time the flag is set.
        bool isEventFire = Singleton<GameDataManagerN>.Instance.GetData<bool>(GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT);
        if(isEventFire)
        {
            Invoke("FireEventClearEvent",0.5f);
        }
        Singleton<GameDataManagerN>.Instance.SetData<bool>(false,GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT);

        // 武器の表示
        showWeapons();

        // Range(0,3) on ints returns 0, 1 or 2, so the ad flag is set in one start out of three.
        int rand = UnityEngine.Random.Range(0,3);
        if(rand == 0)
        {
            adShowFlag = true;
        }
    }
    //=========================================================
    /// <summary>
    /// イベント通過報酬用
    /// </summary>
    //=========================================================
    private void FireEventClearEvent()
    {
        Generator gene = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
        Generator.GeneratorData nData = gene.GetGeneraterData(Generator.GeneRateType.ITEM_NORMAL);
        Generator.GeneratorData cData = gene.GetGeneraterData(Generator.GeneRateType.ITEM_COIN);

        gene.ForcedGenerate(nData,20);
        gene.ForcedGenerate(cData,5);
    }
    
    //=========================================================
    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    //=========================================================
    private void Update()
    {
        // The flag is cleared as it is used, so showNend runs at most once per scene start.
        if(adShowFlag)
        {
            adShowFlag = false;
            showNend();
        }
    }
    private void LateUpdate()
    {
        sortList.Clear();

        // Children of all parents are gathered into one array, so depths are sorted across every
        // parent together.
        foreach (Transform tr in parents)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                sortList.Add(tr.GetChild(i));
            }
        }

        // LateUpdate runs after every Update of the frame, so the sort sees this frame's changes.
        CommonN.SortSpriteDepth(sortList.ToArray(), 10);
    }
    //=========================================================
    /// <summary>
    /// チュートリアルアイテム強制生成
    /// </summary>
    //=========================================================
    private void InvokeForceTutorialItem()
    {
        Generator gene = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
        Generator.GeneratorData data = gene.GetGeneraterData(Generator.GeneRateType.ITEM_NORMAL);        
       
        gene.ForcedGenerate(data,25);
    }

    //=========================================================
    /// <summary>
    /// デバッグ用ボタン
    /// </summary>
    //=========================================================
    public void DebugClick()
    {
        // Debug hooks that present one normal item or, below, one coin item.
        CommonN.PresentItem(true, Generator.GeneRateType.ITEM_NORMAL);
    }

    //=========================================================
    /// <summary>
    /// デバッグ用ボタン
    /// </summary>
    //=========================================================
    public void DebugClick2()
    {
        CommonN.PresentItem(true, Generator.GeneRateType.ITEM_COIN);
    }

    private void showWeapons()
    {
        WorldMaster wData = Singleton<GameDataManagerN>.Instance.GetData<WorldMaster>(GameDataManagerN.GAME_DATA_TAG.WORLD_MASTER);
        playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        int nowArea = playerData.GetNowAreaID(wData);

        // 武器アイテムを表示させるかを決める
        // ここから
        int areaShowCount = 0;
        // 現在のエリアまでの合計アイテム表示数を調べる
        for(int i=0; i<nowArea; i++)
        {
            areaShowCount += weaponShowRate[i];
        }

        // Once set, isHide stays true, so with 5 shown and 8 objects, indexes 0-4 are active and
        // 5-7 are hidden.
        bool isHide = false;
        // そのエリアの出現数以下のインデックスがtrueになるようにする
        for(int i=0; i<weaponObjects.Length; i++)
        {
            if(i >= areaShowCount)
            {
                isHide = true;
            }
            weaponObjects[i].SetActive(!isHide);
        }
    }
}

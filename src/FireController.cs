/*
 * Runs a fire event. The fire's power rises with time and falls as the player drags across it, and
 * a gauge and spawned flame effects show the current level. Power is derived from an accumulated
 * point value. Reaching KIJUN ends in game over, and reaching 0 completes the event. Awake scales
 * the tuning constants by RATE. Start begins a new fire only while firePower is still -1, so data
 * restored through SetDataObject before Start keeps its power and skips the start dialog. Update
 * then drives the gauge, the point accumulation and the flame spawning every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[AddComponentMenu("MyScript/script/FireEvent")]
public class FireController : MonoBehaviour ,IGenerateObject
{
    [System.Serializable]
    public class FireData
    {
        /// <summary>
        /// -1 marks "no fire yet". Start replaces it with START_FIRE.
        /// </summary>
        public int firePower = -1;
        /// <summary>
        /// Running total: idle time raises it, drag distance lowers it. firePower is always
        /// recomputed from it, not stored on its own.
        /// </summary>
        public double point;

        public GameObject[] fireEffectObject;
        public float time;
        public UI2DSprite fireEffectRange;
    }

    public GameObject itemObject;
    public GameObject coinObject;
    private UILabel fireLabel;

    private bool eventStart = false;
    public FireData fireData = new FireData();

    private bool isDraging = false;
    private TimeMan.TIMER_KEY key = TimeMan.TIMER_KEY.ENEMY_TIMER;

    private float timeCount;

    private float timeCount2;

    private Vector3 oldPosition = new Vector3(0,0,0);

    private Vector3 workVec = new Vector3();

    public Transform center;
    public UI2DSprite playerGauge;

    public Transform effectParent;

    /// <summary>
    /// Every tuning value below is multiplied by this in Awake.
    /// </summary>
    float RATE = 3;

    float DISTANCE_TO_FIREPOWER = 0.001f;
    float TIME_TO_DISTANCE_RATE = 100;

    int KIJUN = 50;
    int START_FIRE = 20;

    public List<GameObject> fires;

    public int rat = 0;

    /// <summary>
    /// After scaling, DISTANCE_TO_FIREPOWER is 0.003, TIME_TO_DISTANCE_RATE 300, KIJUN 150 and
    /// START_FIRE 60.
    /// </summary>
    void Awake()
    {
        DISTANCE_TO_FIREPOWER *= RATE;
        TIME_TO_DISTANCE_RATE *= RATE;
        KIJUN = Mathf.FloorToInt(KIJUN*RATE);
        START_FIRE = Mathf.FloorToInt(START_FIRE*RATE);
    }

    private void Start()
    {
        Singleton<SoundMan>.Instance.PlayBGM("EVENT");
        transform.localPosition = Vector3.zero;
        Transform parent = GameObject.Find ("SpecialEffect").transform.FindChild ("FireEffect");
        parent.gameObject.SetActive (true);
        if (fireData.firePower == -1)
        {
            fireData.firePower = START_FIRE;
            SetFireEventStartDialog();
        }
        Header_Footre hf = GameObject.Find ("Header_Footre_UIRoot").GetComponent<Header_Footre> ();
        hf.SetButtonFlag (false);
    }

    void Update()
    {
        // KIJUN*RATE is a float, so the division is a float division. With KIJUN 150, power 60
        // gives 180/450 = 0.4, so battery is 60; power 150 gives 0.
        int battery = Mathf.FloorToInt( 100 - ((fireData.firePower * 3)/(KIJUN*RATE))*100);
        // The gauge width is the sprite width scaled by battery percent. A 200-pixel sprite at
        // battery 60 becomes 120 wide.
        int gaugeWidth = (int)(playerGauge.sprite2D.textureRect.width * battery * 0.01f);
        playerGauge.SetDimensions(gaugeWidth, (int)playerGauge.sprite2D.textureRect.height);
        workVec = center.localPosition;
        // The center marker follows the right edge of the gauge.
        workVec.x = gaugeWidth;
        center.localPosition = workVec;

        if(isDraging)
        {
            var mousePos = Input.mousePosition;

            float distance = 0.0f;

            // A sample whose old x or y is 0 adds no distance; this covers the first frame after
            // OnDragOut resets the position.
            if(oldPosition.x != 0 && oldPosition.y != 0)
                distance += Vector3.Distance(mousePos, oldPosition) * 1.5f;

            oldPosition = mousePos;

            UpdateFireEffect(Time.deltaTime,distance);
        }else
        {
            PlayerData pd =  Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
            // Idle time builds faster with more cleared stages; at stage 4 it accrues at twice
            // real time.
            timeCount2 += Time.deltaTime + Time.deltaTime * pd.GetClearStage()/4;
            if(timeCount2 >= 1.0f)
            {
                // The stored time is applied in one step about once per second, then cleared.
                UpdateFireEffect(timeCount2, 0f);
                timeCount2 = 0.0f;
            }
        }

        // Battery 60 allows 10 flames; battery 0 allows 25.
        int fireCount = (100 - battery)/4;

         fireData.time -= Time.deltaTime;
          // At most one flame spawns per frame, after a random delay of up to 0.05 s, until the
          // flames under effectParent reach fireCount. Nothing here removes flames when the count
          // drops.
          if(fireData.time < 0.0f && fireCount > effectParent.childCount)
            {
                fireData.time = UnityEngine.Random.Range(0.0f,0.05f);
                int rand = UnityEngine.Random.Range(0,fireData.fireEffectObject.Length);
                GameObject fire =  (GameObject)Instantiate(fireData.fireEffectObject[rand]);
                Transform tr = fire.transform;
                tr.parent = effectParent;
                workVec.Set(1,1,1);
                tr.localScale = workVec;

                // Flames land within the range sprite's width to the right of, and its height
                // below, the parent's origin.
                float rx = UnityEngine.Random.Range(0,fireData.fireEffectRange.width);
                float ry = UnityEngine.Random.Range(0, -fireData.fireEffectRange.height);
                workVec.Set (rx,ry,0);
                tr.localPosition = workVec;
                rat = fireCount;
            }
    }

    public void OnDragOver()
    {
        Logger.Log("OnDragOver");
        isDraging = true;
    }

    public void OnDragOut()
    {
        Logger.Log("OnDragOut");
        isDraging = false;
        // The next drag starts without a sample, so the jump to it adds no distance.
        oldPosition = Vector3.zero;
    }

    void SetFireEventStartDialog()
    {
        PopUP.PopUPData data = new PopUP.PopUPData();
        data.TypeFlg = 1;
        data.title = "火災発生";
        data.text = "火災が発生しました！\n画面の火をタップして火災を鎮火してください。";
        data.Ng = null;

        CommonN.ShowDialog(data);
        this.eventStart = true;
    }

    void SetFireEventSuccessDialog()
    {
        PopUP.PopUPData data = new PopUP.PopUPData();
        data.TypeFlg = 1;
        data.title = "鎮火成功";
        data.text = "無事鎮火しました！\n城前に避難させたアイテムを回収しましょう。";
        data.Ng = End;
        CommonN.ShowDialog(data);
    }

    public void End()
    {
        Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN");
        GameObject hf = GameObject.Find ("Header_Footre_UIRoot");
        hf.GetComponent<Header_Footre>().SetButtonFlag(true);
    }

    void CompleteFireEvent()
    {
        Singleton<SoundMan>.Instance.StopBGM();
        Singleton<SoundMan>.Instance.PlaySE("WIN", 0.5f);
        SetFireEventSuccessDialog();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sets the data object.
    /// </summary>
    /// <param name="obj">Object.</param>
    public void SetDataObject(string obj)
    {
        // A null result from JsonMapper keeps the current data. The flame prefabs and the range
        // sprite are scene objects, not saved, so they stay those of this object.
        FireData fireData = JsonMapper.ToObject<FireData>(obj);

        if(fireData != null)
        {
            fireData.fireEffectObject = this.fireData.fireEffectObject;
            fireData.fireEffectRange = this.fireData.fireEffectRange;
            this.fireData = fireData;
        }
    }

    /// <summary>
    /// Gets the data object.
    /// </summary>
    /// <returns>The data object.</returns>
    public string GetDataObject()
    {
        // Only the fire's state is saved; scene objects are left out.
        string json = JsonMapper.ToJson(new FireData(){ firePower = fireData.firePower, point = fireData.point, time = fireData.time });
        return json;
    }

    /// <summary>
    /// Adds time*300 and subtracts the drag distance from point, then power = floor(point*0.003 +
    /// 60). One idle second adds 300 point, about 0.9 power. Power reaches KIJUN 150 at point 30000
    /// and reaches 0 near point -20000.
    /// </summary>
    public void UpdateFireEffect(float _mainasu_time,float _plus)
    {
        float point = _mainasu_time * TIME_TO_DISTANCE_RATE;
        fireData.point = fireData.point + point - _plus;

        fireData.firePower = Mathf.FloorToInt((float)fireData.point * DISTANCE_TO_FIREPOWER + START_FIRE);

        Header_Footre hf = GameObject.Find ("Header_Footre_UIRoot").GetComponent<Header_Footre> ();

        if(fireData.firePower >= KIJUN)
        {
            // Game over: the header stops, the fire effect hides, player data resets and this
            // object is removed.
            CommonN.StartGameOver("KAZI");

            hf.StopParam();
            Transform parent = GameObject.Find ("SpecialEffect").transform.FindChild ("FireEffect");
            parent.gameObject.SetActive (false);
            Singleton<GameDataManagerN>.Instance.GetData<PlayerData> (GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA).Reset ();

            Destroy(this.gameObject);
        }
        else if(fireData.firePower <= 0)
        {
            hf.SetButtonFlag(true);
            // Power is clamped so that a deep negative point is never stored as negative power.
            fireData.firePower = 0;
            // The Destroy inside is deferred, so the lines below still run in this frame.
            CompleteFireEvent();
            Transform parent = GameObject.Find ("SpecialEffect").transform.FindChild ("FireEffect");
            parent.gameObject.SetActive (false);

            // Marks the fire event as done in the game data.
            Singleton<GameDataManagerN>.Instance.SetData<bool>(true,GameDataManagerN.GAME_DATA_TAG.FIRE_EVENT);
        }
    }
}

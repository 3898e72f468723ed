/*
 * Runs an enemy-raid event in which objects spawned under "Events" must be cleared before a timer
 * runs out. The static enemyFlg decides what each instance does. The first instance finds the flag
 * at 0. It starts the timer, spawns seven objects and opens the start dialog after five seconds.
 * Later instances find the flag set. They hand their own position to the Generator, spawn objects
 * there and destroy themselves. Update on the first instance then watches for success, when the
 * children under Events are cleared, or failure, when the timer finishes. Both outcomes reset the
 * flag to 0 for the next raid.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MyScript/script/EnemyEvent")]
/// <summary>
/// Enemy controller.
/// </summary>
public class EnemyController : MonoBehaviour,IGenerateObject
{
    /// <summary>
    /// The enemys object.
    /// </summary>
    public GameObject enemysObject;

    /// <summary>
    /// The scroll view.
    /// </summary>
    private UIScrollView scrollView;

    /// <summary>
    /// The parent.
    /// </summary>
    private Transform parent;

    /// <summary>
	/// The enemy flg.
	/// </summary>
	public static int enemyFlg = 0;

    /// <summary>
    /// The event start.
    /// </summary>
    private bool eventStart = false;

    /// <summary>
    /// FireController uses the same timer key. Here it is always used together with the sub key
    /// "0".
    /// </summary>
    private TimeMan.TIMER_KEY key = TimeMan.TIMER_KEY.ENEMY_TIMER;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        this.parent = GameObject.Find("Events").transform;
        Singleton<SoundMan>.Instance.PlayBGM("EVENT");
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        bool eventRunning = true;

        //敵のフラグが0なら
        if (enemyFlg == 0)
        {
            eventRunning = false;
            // Setting the flag here makes every instance started later take the spawning branch
            // instead.
            enemyFlg = 1;
        }

        if (eventRunning)
        {
            // マネージャークラスを探す
            Generator generator = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
            Generator.GeneratorData data = generator.GetGeneraterData(Generator.GeneRateType.GUEAST_NORMAL);

            List<Vector3> list = new List<Vector3>();
            // The list holds 100 copies of this object's local position. So every position the
            // Generator takes from the array is the same spot.
            for (int i = 0, count = 100; i < count; i++)
            {
                list.Add(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z));
            }

            data.positions = list.ToArray();

            // The number parsed from this object's name sets how many objects are generated.
            int attackerCount = CommonN.GetIntFromString(this.gameObject.name);

            generator.Generate(data, attackerCount, this.enemysObject);

            // This instance serves only as a spawn marker and is removed once it has spawned.
            Destroy(this.gameObject);
        }
        else
        {
            // eventStart is set only inside this delayed dialog. So the success check in Update
            // cannot fire during the first five seconds, even if Events has one child.
            Invoke("SetEnemyEventStartDialog", 5.0f);

            TimeMan tm = Singleton<TimeMan>.Instance;
            // The countdown length comes from the game data. Update reads this same key and sub
            // key, and both outcomes delete them.
            tm.ReCreateTimer(this.key, Singleton<GameDataManagerN>.Instance.EVENE_ENEMY_TIME, 1.0f, "0");

            Generator generator = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
            Generator.GeneratorData data = generator.GetGeneraterData(Generator.GeneRateType.GUEAST_NORMAL);

            generator.ForcedGenerate(data, 7, this.enemysObject);
        }
    }

    /// <summary>
    /// Updates the enemy.
    /// </summary>
    void Update()
    {
        TimeMan tm = Singleton<TimeMan>.Instance;
        //子グラフィックが1つになったら（イベント終了時）
        if (this.parent.childCount == 1 && this.eventStart)
        {
            Singleton<SoundMan>.Instance.StopBGM();
            Singleton<SoundMan>.Instance.PlaySE("WIN");

            SetEnemyEventSuccessDialog();
            tm.DeleteKey(this.key, "0");
            DeleteTekisyuEvent();
			
        }
        else if (tm.GetTimerFinishCount(key,"0",true) >= 1)
        {
            CommonN.StartGameOver("TEKISYU");
            tm.DeleteKey(this.key, "0");
            GameObject header = GameObject.Find("Header_Footre_UIRoot");
            header.GetComponent<Header_Footre>().StopParam();
            Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA).Reset();
            FinishEvent();
        }


    }

    /// <summary>
    /// Deletes the tekisyu event.
    /// </summary>
    private void DeleteTekisyuEvent()
    {
        CommonN.PresentItem(true,Generator.GeneRateType.ITEM_NORMAL);
        enemyFlg = 0;
        // Unity defers Destroy to the end of the frame, so childCount and the child indices stay
        // the same while the loop runs. Children named like this object are skipped, and this
        // object is destroyed on its own afterward.
        for (int i = 0; i < this.parent.childCount; i++)
        {
            if (this.parent.GetChild(i) != null)
            {
                if (this.parent.GetChild(i).name != this.gameObject.name)
                {
                    Destroy(this.parent.GetChild(i).gameObject);
                }
            }
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Finishs the event.
    /// </summary>
    public void FinishEvent()
    {
        // Resetting the flag here lets the next controller start a fresh raid instead of spawning
        // into this one.
        enemyFlg = 0;
        Transform trans = this.parent;

        // Every child of Events is destroyed with no name check, unlike DeleteTekisyuEvent.
        for (int i = 0; i < trans.childCount; i++)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
    }

    public void OnClickObject()
    {
        Logger.Log("OnClickObject");
    }

    public void OnDragObject()
    {
        Logger.Log("OnDragObject");
    }


    //敵襲を宣言するダイアログ（仮で一定時間で勝手に始まる）
    private void SetEnemyEventStartDialog()
    {
        PopUP.PopUPData data = new PopUP.PopUPData();
        data.TypeFlg = 1;
        data.title = "敵襲";
        data.text = "敵国が襲ってきました！\nタップで撃退しましょう！";
        data.Ng = null;

        CommonN.ShowDialog(data);
        // From this point on, Update may report success.
        this.eventStart = true;
    }

    //敵襲成功時のダイアログ
	private void SetEnemyEventSuccessDialog()
	{
        // The dialog's Ng callback is End, so closing it with that button restores the main BGM.
        CommonN.ShowDialog(new PopUP.PopUPData()
        {
            TypeFlg = 1,
            title = "撃退成功",
            text = "なんとか撃退に成功した。\n丁度良い訓練になった。",
            Ng = End
        });
	}

    public void End()
    {
        Singleton<SoundMan>.Instance.PlayBGM("BGM_MAIN");
    }

    /// <summary>
    /// Sets the data object.
    /// </summary>
    /// <param name="obj">Object.</param>
    public void SetDataObject(string obj)
    {
        //何も保存しないから何もしなくていいらしい
    }

    /// <summary>
    /// Gets the data object.
    /// </summary>
    /// <returns>The data object.</returns>
    public string GetDataObject()
    {
        //なんも保存しないので空文字
        return string.Empty;
    }

}

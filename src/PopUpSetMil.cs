/*
 * Lets the player adjust a mil amount by holding plus or minus controls, with the step growing the
 * longer a control is held. Start loads a SetMilData object under the MIL_DATA tag. Update applies
 * one step every few frames, and each change is written back under the same tag.
 */
using UnityEngine;

public class PopUpSetMil : MonoBehaviour
{

    public class SetMilData
    {
        public int id;
        public int mil;
        public int milMax;
    }

    public DigitsAction useMilLabel;
    public DigitsAction maxMilLabel;

    int milMax;
    int useMil;

    SetMilData mil_data;

    bool updatingMilPlus = false;
    bool updatingMilMinus = false;

    int time = 0;
    int delay = 0;
    /// <summary>
    /// Update acts only once every delayMax frames.
    /// </summary>
    int delayMax = 4;

	void Start()
    {

        mil_data = Singleton<GameDataManagerN>.Instance.GetData<SetMilData>(GameDataManagerN.GAME_DATA_TAG.MIL_DATA);

        milMax   = mil_data.milMax;
        useMil   = mil_data.mil;
        SetMilText ();

    }
	
	void Update ()
    {
        int oldMil = useMil;

        delay++;
        if (delay < delayMax)
        {
            return;
        }
        delay = 0;

        if (updatingMilPlus && useMil != milMax)
        {   
            // Step is ten to the power of time's digit count minus one. From time 0, ten steps of
            // 1 reach time 10, then nine steps of 10 reach 100, then steps of 100.
            int step = (int)(Mathf.Pow(10,(time + "").Length)/10);
            time += step;
            useMil += step;
        }
        if (updatingMilMinus && useMil != BattleFriendList.MIN_MIL)
        {   
            int step = (int)(Mathf.Pow(10,(time + "").Length)/10);
            time += step;
            useMil += -step;
        }

        if (oldMil != useMil)
        {
            // Overshoot is clamped: useMil 95, milMax 100, step 10 gives 105, stored as 100.
            useMil = Mathf.Clamp(useMil, BattleFriendList.MIN_MIL, milMax);
            SetMilText ();
            mil_data.mil = useMil;
            Singleton<GameDataManagerN>.Instance.SetData(mil_data, GameDataManagerN.GAME_DATA_TAG.MIL_DATA);
        }


	}

    void SetMilText()
    {
        useMilLabel.ChangeDigits (useMil);
        maxMilLabel.ChangeDigits (milMax);
    }

    public void OnHoverOver()
    {
        time = 0;
        // Preloads the throttle so the very next Update applies a step at once.
        delay = delayMax;
        if (UIEventTrigger.current.name == "PopUP_MilPlus")
        {
            updatingMilPlus = true;
        }
        else if (UIEventTrigger.current.name == "PopUP_MilMainasu")
        {
            updatingMilMinus = true;
        }
    }

    public void OnHoverOut()
    {
        // Resets acceleration so the next hold starts again at step 1.
        time = 0;
        if (UIEventTrigger.current.name == "PopUP_MilPlus")
        {
            updatingMilPlus = false;
        }
        if (UIEventTrigger.current.name == "PopUP_MilMainasu")
        {
            updatingMilMinus = false;
        }
    }

    public void OnButtonMax()
    {
		// Gives the smaller of 99999 and milMax when milMax is at least MIN_MIL.
		useMil = Mathf.Clamp(99999, BattleFriendList.MIN_MIL, milMax);
        SetMilText ();
        mil_data.mil = useMil;
        Singleton<GameDataManagerN>.Instance.SetData(mil_data, GameDataManagerN.GAME_DATA_TAG.MIL_DATA);
    }
}

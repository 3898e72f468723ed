/*
 * Shows level-up stats as eight before-and-after strings read under the LEVELUP_DATA tag, and
 * closes the dialog on button press.
 */
using UnityEngine;

public class PopUpLevelUp : MonoBehaviour
{
    public class PopUPData
    {
        public string mil1 = string.Empty;
        public string mil2 = string.Empty;
        public string attack1 = string.Empty;
        public string attack2 = string.Empty;
        public string spd1 = string.Empty;
        public string spd2 = string.Empty;
        public string skill1 = string.Empty;
        public string skill2 = string.Empty;
    }

    public UILabel[] labels;

    void Start(){

        PopUPData data = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.LEVELUP_DATA);
        // Order sets label mapping: label 0 gets mil1, label 1 gets mil2, and so on through
        // skill2. labels may hold at most eight entries, since each index is read from this array.
        string[] text = new string[]{
            data.mil1,
            data.mil2,
            data.attack1,
            data.attack2,
            data.spd1,
            data.spd2,
            data.skill1,
            data.skill2
        };

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = text[i];
        }
    }

    public void OnButton(){

        Singleton<DialogN>.Instance.DellDialogWindow ();
    }

}

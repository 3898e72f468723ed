/*
 * Drives a generic dialog from a PopUPData object that is read from the shared game data manager
 * under the POPUPDATA tag. Start fills the title and text labels and hides buttons according to
 * TypeFlg. Update can count frames down to an automatic close. OnButton runs the callback tied to
 * the pressed button's name and then closes the dialog. The data object must be stored before the
 * dialog starts, and OnButton reads it again at click time.
 */
using UnityEngine;

public class PopUP : MonoBehaviour
{
    public class PopUPData
    {
        /// <summary>
        /// Chooses which entries of i_ButtonObj Start hides: 0 hides index 1; 1 hides 0 and 2; 3
        /// and 4 both hide 0, 1 and 2. Any other value leaves every button shown.
        /// </summary>
        public int TypeFlg;
		public int no;
        public string title = string.Empty;
        public string text = string.Empty;
        public CallOKButton Ok;
        public CallNGButton Ng;
        public CallNGButton Sp;
        public CallNGButton Sp2;
        /// <summary>
        /// Number of frames before Update closes the dialog on its own; any value not above zero,
        /// such as the default -1, means no automatic close.
        /// </summary>
        public int DeleteCount = -1;
        public bool notBackCover;
    }

    public delegate void CallOKButton();
    public delegate void CallNGButton();

    PopUPData popup;

    public UILabel[] i_label = null;
    public GameObject[] i_ButtonObj = null;
    
    // Use this for initialization
    void Start () 
    {
        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
        if(popup != null)
        {
            if(popup.notBackCover)
            {
                GameObject background = GameObject.Find("DialogBackgroundN_UI Root");
                if(background != null)
                {
                    Destroy(background);
                }
            }
            
            // A label keeps its prefab text when the matching string is empty.
            if(popup.title != string.Empty)
            {
                i_label[0].text = popup.title;
            }
            if(popup.text != string.Empty)
            {
                i_label[1].text = popup.text;
            }

            if(popup.TypeFlg == 0)
            {
                i_ButtonObj[1].SetActive(false);
            }
            else if(popup.TypeFlg == 1)
            {
                i_ButtonObj[0].SetActive(false);
                i_ButtonObj[2].SetActive(false);
            }
            else if(popup.TypeFlg == 3)
            {
                i_ButtonObj[0].SetActive(false);
                i_ButtonObj[1].SetActive(false);
                i_ButtonObj[2].SetActive(false);
            }
            else if(popup.TypeFlg == 4)
            {
                i_ButtonObj[0].SetActive(false);
                i_ButtonObj[1].SetActive(false);
                i_ButtonObj[2].SetActive(false);
            }
        }
        else
        {
            GameObject background = GameObject.Find("DialogBackgroundN_UI Root");
            if(background != null)
            {
                Destroy(background);
            }
        }

	}
	
	// Update is called once per frame
	void Update () 
    {
	    // Counts down one per frame. With DeleteCount 3, frames leave 2, 1, then 0, and that third
	    // frame resets it to -1 so the close fires only once.
	    if(popup !=null && 0 < popup.DeleteCount)
        {
            popup.DeleteCount--;
            if(popup.DeleteCount == 0)
            {
                popup.DeleteCount = -1;
                Singleton<DialogN>.Instance.DellDialogWindow();
            }
        }
	}
	
	public void OnButton()
    {
        // Clicks during a screen fade are ignored entirely, so neither the callback nor the close
        // runs.
        if (Singleton<FadeMan>.Instance.isFading) return;

        Singleton<SoundMan>.Instance.PlaySE("OK",1.0f);

        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
        Logger.Log(UIButton.current.name);
        if(UIButton.current.name == "PopUP_OkButton")
        {
            if(popup.Ok != null)
            {
                popup.Ok();
            }
        }
        else if (UIButton.current.name == "PopUP_OkButton2")
        {
            // This button and PopUP_BackButton both route to the Ng callback.
            if(popup.Ng != null)
            {
                popup.Ng();
            }
        }
        else if (UIButton.current.name == "PopUP_BackButton")
        {
            if (popup.Ng != null)
            {
                popup.Ng();
            }
        }
        else if (UIButton.current.name == "PopUP_SpButton")
        {
            if (popup.Sp != null)
            {
                popup.Sp();
            }
        }
        else if (UIButton.current.name == "PopUP_SpButton2")
        {
            if (popup.Sp2 != null)
            {
                popup.Sp2();
            }
        }

        // Runs for every click that passes the fade check, even for names that match no branch, so
        // the dialog closes with or without a callback.
        Singleton<DialogN>.Instance.DellDialogWindow();
	}
}

/*
 * Shows a search confirmation dialog with title, description and two coin cost texts, and offers
 * search, speed search and close actions. Start copies the four strings from a PopUPData object
 * stored under the POPUPDATA tag into the labels, or removes the dialog background if no data is
 * stored. OnButton looks the data up again, runs the callback named by the pressed button and then
 * closes the dialog.
 */
using UnityEngine;

public class PopUPSearchStart : MonoBehaviour
{
    public class PopUPData
    {
        public int TypeFlg;
        public string title = string.Empty;
        public string text = string.Empty;
        /// <summary>
        /// Shown as plain text in the third label; no number is parsed.
        /// </summary>
        public string searchCoin = string.Empty;
        public string speedSearchCoin = string.Empty;
        public CallOKButton SearchBtn;
        public CallNGButton SpeedSearchBtn;
        public CallNGButton Close;
        public int DeleteCount = -1;
        public bool notBackCover;
    }
    public delegate void CallOKButton();
    public delegate void CallNGButton();

    PopUPData popup;

    public UILabel[] i_label = null;
    public GameObject ISpeedObject = null;
    public UIGrid IGrid = null;

    // Use this for initialization
    void Start () 
    {
        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
        if(popup != null)
        {
            // Assigned unconditionally, so empty strings blank the prefab text, unlike the generic
            // dialog. i_label needs at least four entries.
            i_label[0].text = popup.title;
            i_label[1].text = popup.text;
            i_label[2].text = popup.searchCoin;
            i_label[3].text = popup.speedSearchCoin;
            // Re-lays out the grid's children after the label texts have changed.
            IGrid.Reposition();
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
	}
	
	public void OnButton()
    {
        // Clicks during a fade are dropped without closing.
        if (Singleton<FadeMan>.Instance.isFading) return;

        Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
        Logger.Log(UIButton.current.name);
        if(UIButton.current.name == "PopUP_SearchButton")
        {
            if(popup.SearchBtn != null)
            {
                popup.SearchBtn();
            }
        }
        else if (UIButton.current.name == "PopUP_SpeedSearchButton")
        {
            if(popup.SpeedSearchBtn != null)
            {
                popup.SpeedSearchBtn();
            }
        }
        else if (UIButton.current.name == "PopUP_CloseButton")
        {
            if (popup.Close != null)
            {
                popup.Close();
            }
        }

        // Closes after any accepted click, including names outside the three branches.
        Singleton<DialogN>.Instance.DellDialogWindow();
	}
}

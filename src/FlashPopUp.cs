/*
 * Shows a popup whose data is read from the game data store under POPUPDATA. Start fills in the
 * title and removes the background dialog root. Update counts DeleteCount down once per frame and
 * closes the dialog when it reaches zero. OnButton runs the Ok or Ng callback chosen by the
 * pressed button's name, then closes the dialog.
 */
using UnityEngine;

public class FlashPopUp : MonoBehaviour {

	public UILabel[] i_label;
	public GameObject[] i_ButtonObj;


    public delegate void CallOKButton();

    public delegate void CallNGButton();
   
    public class PopUPData
    {
        public string title = "";

        public string text = "";

        public int TypeFlg;

        public int no = 0;

        public CallOKButton Ok;
        public CallNGButton Ng;

        /// <summary>
        /// -1 turns off auto-close. A positive value closes the dialog after that many frames.
        /// </summary>
        public int DeleteCount = -1;
    }

    PopUP.PopUPData popup;

    void Start ()
    {
        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUP.PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);

        if(popup != null)
        {
            i_label[0].text = popup.title;

            GameObject background = GameObject.Find ("DialogBackgroundN_UI Root");
            if (background != null)
            {
                Destroy (background);
            }
        }
    }

    void Update()
    {
        if (popup != null)
        {
            // A count of 3 closes the dialog on the third Update. The count is set back to -1 so
            // it cannot fire again.
            if(0 < popup.DeleteCount)
            {
                popup.DeleteCount--;
                if(popup.DeleteCount == 0)
                {
                    popup.DeleteCount = -1;
                    Singleton<DialogN>.Instance.DellDialogWindow();
                }
            }
        }
    }

	public void OnButton()
	{
		// Presses during a fade are ignored: no sound, no callback, and the dialog stays open.
		if(Singleton<FadeMan>.Instance.isFading)
		{
			return;

		}
		 
		Singleton<SoundMan>.Instance.PlaySE("OK");
		// The data is read again here instead of relying on the copy taken in Start.
		popup = Singleton<GameDataManagerN>.Instance.GetData<PopUP.PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);

        Logger.Log(UIButton.current.name);

        if (UIButton.current.name == "PopUP_OkButton")
        {
            if (popup.Ok != null)
            {
                popup.Ok();
            }
        }
        else if (UIButton.current.name == "PopUP_OkButton2")
        {
            if (popup.Ng != null)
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

        // The dialog closes for every button, whether or not it matched a name or had a callback.
        Singleton<DialogN>.Instance.DellDialogWindow();
	}


}

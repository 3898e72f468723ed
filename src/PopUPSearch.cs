/*
 * Works like the generic dialog but also carries an optional sprite. Start reads a PopUPData
 * object stored under the POPUPDATA tag, fills the title and text labels, hides buttons by TypeFlg
 * and shows the sprite if one is given. Update can close the dialog after a frame countdown.
 * OnButton dispatches on the pressed button's name to one of four callbacks and then always closes
 * the dialog. The data object is fetched again at click time, so it must still be stored when a
 * button is pressed.
 */
using UnityEngine;

public class PopUPSearch : MonoBehaviour
{
    public class PopUPData
    {
        /// <summary>
        /// Selects the hidden buttons: 0 hides index 1; 1 hides 0 and 2; 3 and 4 hide indexes 0 to
        /// 2. Other values hide none.
        /// </summary>
        public int TypeFlg;
        public int no;
        public string title = string.Empty;
        public string text = string.Empty;
        public CallOKButton Ok;
        public CallNGButton Ng;
        public CallNGButton Sp;
        public CallNGButton Sp2;
        public int DeleteCount = -1;
        public bool notBackCover;
        /// <summary>
        /// Image put into the sprite widget; when null, the widget keeps its prefab image.
        /// </summary>
        public Sprite sprite; 

        public PopUPData() { }
        /// <summary>
        /// Sets only type, texts and two callbacks. DeleteCount stays -1, notBackCover stays false,
        /// and Sp, Sp2 and sprite stay null.
        /// </summary>
        public PopUPData(int _type, string _title, string _text, CallOKButton _ok, CallNGButton _ng)
        {
            TypeFlg = _type;
            title = _title;
            text = _text;
            Ok = _ok;
            Ng = _ng;
        }
    }

    public delegate void CallOKButton();
    public delegate void CallNGButton();

    PopUPData popup;

    public UILabel[] i_label = null;
    public GameObject[] i_ButtonObj = null;
    public UI2DSprite sprite = null; 
    
    // Use this for initialization
    void Start () 
    {
        popup = Singleton<GameDataManagerN>.Instance.GetData<PopUPData>(GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
        if(popup != null)
        {
            // Removes the shared dialog background. The same object is also removed when no data
            // is found.
            if(popup.notBackCover)
            {
                GameObject background = GameObject.Find("DialogBackgroundN_UI Root");
                if(background != null)
                {
                    Destroy(background);
                }
            }
            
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

            if( popup.sprite != null)
            {
                sprite.sprite2D = popup.sprite;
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
	    // With DeleteCount 2, the first frame leaves 1 and the second leaves 0, closes the dialog
	    // and sets -1 so the close cannot repeat.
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
        // A click during a fade does nothing, and the dialog stays open.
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
            // Same callback as PopUP_BackButton.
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

        // Closes after any click that passes the fade check, whether or not a callback matched.
        Singleton<DialogN>.Instance.DellDialogWindow();
	}
}

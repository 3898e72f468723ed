/*
 * Shows one-time tutorial pages and general error or notice dialogs, and handles the
 * quit-or-return end dialog. One instance is kept across scene loads. A save record of
 * shown-flags, indexed by tutorial id, is loaded in Start and read by ChTutrialFlg. SetMessege2
 * shows a page only when its flag is unset, then sets the flag and saves it at once. Each OK press
 * advances MStart through message rows up to MEnd, and after the last page it closes the dialog
 * and runs the stored callback. Error dialogs come from an additively loaded scene whose OK button
 * may send the game back to the title scene.
 */
using UnityEngine;
using System.Collections;

public class Tutrial2N : Singleton<Tutrial2N> {
    
    public enum TUTRIAL_ID
    {
        TUTRIAL_START_0=0,
    };
    public enum TUTRIAL_MESSEGE
    {
        TUTRIAL_MESS_START_0=20,
    };
    
    
    public class TutrialSaveData
    {
        /// <summary>
        /// One shown-flag per tutorial id, so valid ids run from 0 to 1023; a new record starts
        /// with every flag false, meaning nothing has been shown yet.
        /// </summary>
        public bool[] flg = new bool[1024];
    }

    public delegate void onEnd();

    public GameObject I_dialog;
    public GameObject I_enddialog;
    public UILabel I_EnddialogLabel;
    public GameObject I_Tutrial2;
    public GameObject I_Tutrial3;


    private TutrialSaveData tutrialFlgData;	//アプリ起動の一回もののメッセージ用

    private UILabel TextData;
    private UILabel TitleTextData;
    private GameObject TutrialRoot;
    private int DialogType;
    private int DialogID;

    /// <summary>
    /// Run once after the last page of a sequence is dismissed. StartTutrial2Dialog does not change
    /// it, so a callback stored by an earlier StartTutrial2DialogCall stays in place.
    /// </summary>
    private onEnd callbackCall;

    /// <summary>
    /// MStart is the message row now shown and MEnd is the last row of the sequence, inclusive;
    /// OKButtonOn steps MStart until it passes MEnd.
    /// </summary>
    private int MStart = 0;
    private int MEnd = 0;
    /// <summary>
    /// Set by SetEndButtonOn and read by OKEndButtonOn: 0 quits the application, and any other
    /// value returns to the title scene.
    /// </summary>
    private int endtype;

#pragma warning disable 0168
    #region Awake
    void Awake()
    {
        
        // A second copy, for example one created when a scene holding this object is loaded again,
        // removes itself so only the first instance survives across loads.
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        base.Awake();
        
    }
#pragma warning restore 0168
     
   
    #endregion

    private string Tname = "TutrialN";
    private string Tname2 = "TutrialNMessN";

    private string SetDialogTitle = string.Empty;
    private string SetDialogMes = string.Empty;
    private string SetDialogImage = string.Empty;

    /// <summary>
    /// Each row holds a text entry and a sprite name from TexturesNew/Tutrial. An empty sprite name
    /// selects the text-only dialog; any other value selects the image dialog.
    /// </summary>
    private string[][] message = new string[][]{
        #region vsnormal1
        new string[] { "まずは、一人でプレイする「マネーミッション」モードにチャレンジして「資金」を貯めてね。", "" },
        
        #endregion

        };



    // Use this for initialization
    void Start() {
        tutrialFlgData =  Singleton<SaveDataN>.Instance.LoadData<TutrialSaveData>(SaveDataN.DATA_TAG.TUTRIAL_DATA, true, string.Empty);
        
        // With no saved record, a fresh all-false record is created and written back, so later
        // loads find it.
        if ((tutrialFlgData == null))
        {
            tutrialFlgData = new TutrialSaveData();
            //最初に読まないとする場合
            Singleton<SaveDataN>.Instance.SaveData<TutrialSaveData>(tutrialFlgData, SaveDataN.DATA_TAG.TUTRIAL_DATA, true, string.Empty);
        }
    }
	
	// Update is called once per frame
	void Update () {
       
        ScaleUpDialog();
	}


    /// <summary>
    /// Returns true while the record is not loaded yet, so callers treat every tutorial as already
    /// shown until Start has run. An id outside 0..1023 throws.
    /// </summary>
    public bool ChTutrialFlg(int id)
    {
        bool ret = true;
        
        if(tutrialFlgData!=null)
        {
            ret = tutrialFlgData.flg[id];
            
        }
        return ret;
    }

    /// <summary>
    /// Marks every tutorial as shown and saves, so no later SetMessege2 call will display anything.
    /// </summary>
    public void AllSetTutrialFlg()
    {
        for (int cnt = 0; cnt < tutrialFlgData.flg.Length; cnt++)
        {
            tutrialFlgData.flg[cnt] = true;
        }
        Singleton<SaveDataN>.Instance.SaveData<TutrialSaveData>(tutrialFlgData, SaveDataN.DATA_TAG.TUTRIAL_DATA, true, string.Empty);
    }



    #region seter

    #region SetMessege
    public void StartTutrialDialog(int id)
    {
    }
    #endregion

    //--------------------
    private void SetMessege2(int id, int start, int end)
    {
        // Already-seen tutorials are skipped without any effect, and callbackCall is not invoked
        // in that case.
        if(!tutrialFlgData.flg[id])
        {
            MStart = start;
            // end is a page count, not an index. For example, start 0 and end 1 give MEnd 0, a
            // single page; start 0 and end 3 would give rows 0 to 2.
            MEnd = start+end-1;

            SetDialogTitle = "【チュートリアル】";
            SetDialogMes = string.Empty;
            SetDialogImage = message[start][1];
            DialogID = id;

            // Both show methods set DialogType (-1 for text, -2 for image), and the panel lookup
            // just below depends on that value.
            if (SetDialogImage == string.Empty) ShowDiarogT2();
            else ShowDiarogT3();

            GameObject obj;
            if (DialogType == -1) obj = GameObject.Find("Tutrial2textN_Panel");
            else obj = GameObject.Find("Tutrial3ImageN_Panel");
            // Scaling to exactly 0.1 is the signal that ScaleUpDialog() watches every frame to start
            // the grow-in tween.
            obj.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
            // The flag is saved as soon as the dialog opens, so closing the app mid-sequence still
            // counts the tutorial as seen.
            tutrialFlgData.flg[DialogID] = true;
            
            Singleton<SaveDataN>.Instance.SaveData<TutrialSaveData>(tutrialFlgData, SaveDataN.DATA_TAG.TUTRIAL_DATA, true, string.Empty);
        }
        
    }
    
  
    //スケール大きくする
    void ScaleUpDialog()
    {
        GameObject obj;
        // Runs every frame and looks up the panel that matches the last DialogType; nothing
        // happens when that panel is not in the scene.
        if (DialogType == -1) obj = GameObject.Find("Tutrial2textN_Panel");
        else obj = GameObject.Find("Tutrial3ImageN_Panel");

        if(obj!=null)
        {
            // The check succeeds only on the exact 0.1 that SetMessege2 assigns. Once the tween
            // starts changing the scale, it fails again, so each open starts one tween, which
            // grows the panel to full size over 0.5 seconds.
            if (obj.transform.localScale.x == 0.1f)
            {
                if (obj.transform.localScale.y == 0.1f)
                {
                    Hashtable param = new Hashtable();
                    param.Add("x", 1);
                    param.Add("y", 1);
                    param.Add("time", 0.5f);
                    param.Add("easetype", iTween.EaseType.easeOutElastic);
                    iTween.ScaleTo(obj, param);
                }
            }
        }
    }
    //--------------------

    public void StartTutrial2Dialog(int id, int start,int end)
    {
        SetMessege2(id, start,end);
    }
    public void StartTutrial2DialogCall(int id, int start, int end,onEnd callback)
    {
        callbackCall = callback;
        SetMessege2(id, start, end);
    }


    #region 一行メッセージ
    #region SetDialogTextX

    //エラーダイアログ用
    public void StartErrorDialogText(int type, string title, string mes)
    {
        // Only MESSEGE_N uses the second dialog scene; every other type, including errors, loads
        // the first.
        if (type == (int)DialogN.DIALOG_STATE.MESSEGE_N)
            Application.LoadLevelAdditive(Tname2);
        else
            Application.LoadLevelAdditive(Tname);
        
        SetDialogTitle = title;
        SetDialogMes = mes;
        
        DialogType = type;
        MStart =0;
        MEnd = 0;

        // The delay gives the additively loaded scene time to appear before ShowDiarogT1 looks up
        // its label and button objects by name.
        Invoke("ShowDiarogT1", 0.1f);
    }

    #endregion



    //エラー、チュートリアル共通
    //タイトル使用可能なダイアログ
    public void ShowDiarogT1()
    {
        GameObject parent = GameObject.Find("TutrialN_UI_Root");

        TextData = GameObject.Find("TutrialN_Label").GetComponent<UILabel>();
        TitleTextData = GameObject.Find("TutrialN_TitleLabel").GetComponent<UILabel>();
        TitleTextData.text = SetDialogTitle;
        TextData.text = SetDialogMes;
        UIButton bt = GameObject.Find("TutrialN_OKButton").GetComponent<UIButton>();
        EventDelegate.Add(bt.onClick, OKButtonOn);

        // An ERROR_2 dialog has its button disabled, so it cannot be dismissed through OKButtonOn.
        if (DialogType == (int)DialogN.DIALOG_STATE.ERROR_2)
        {
            bt.isEnabled = false;
        }
    }

    //文言表示
    public void ShowDiarogT2()
    {
        DialogType = -1;
        I_Tutrial2.SetActive(true);
        GameObject parent = GameObject.Find("Tutrial2textN_UI_Root");

        TextData = GameObject.Find("Tutrial2textN_Label").GetComponent<UILabel>();

        TextData.text = SetDialogMes;
        UIButton bt = GameObject.Find("Tutrial2textN_OKButton").GetComponent<UIButton>();
        EventDelegate.Add(bt.onClick, OKButtonOn);

        if (DialogType == (int)DialogN.DIALOG_STATE.ERROR_2)
        {
            bt.isEnabled = false;
        }
    }




    //文言＋画像表示
    public void ShowDiarogT3()
    {
        DialogType = -2;
        I_Tutrial3.SetActive(true);
        GameObject parent = GameObject.Find("Tutrial3ImageN_UI_Root");

        TextData = GameObject.Find("Tutrial3ImageN_Label").GetComponent<UILabel>();

        //テキストをセット
        TextData.text = SetDialogMes;

        //ボタンにOKボタンを押したときのイベントをセットする
        UIButton bt = GameObject.Find("Tutrial3ImageN_OKButton").GetComponent<UIButton>();

        //OKボタンを押した時のイベントをセット
        EventDelegate.Add(bt.onClick, OKButtonOn);


        // Array.Find returns null when no sprite matches SetDialogImage, which leaves the sprite
        // empty.
        UI2DSprite sprite2d = GameObject.Find("Tutrial3ImageN_2DSprite").gameObject.GetComponent<UI2DSprite>();
        Sprite[] allSprites = Resources.LoadAll<Sprite>("TexturesNew/Tutrial");
        Sprite NextSprite = System.Array.Find(allSprites, sprite => sprite.name.Equals(SetDialogImage));
        sprite2d.sprite2D = NextSprite;
    
        //エラー時Retryを消す
        if (DialogType == (int)DialogN.DIALOG_STATE.ERROR_2)
        {
            bt.isEnabled = false;
        }
    }

    #endregion


    #region DialogButtonOnch
    public void OKButtonOn()
    {
        Singleton<SoundMan>.Instance.PlaySE("SE16", 1.0f);
        // The error-dialog button is told apart from the tutorial buttons by its object name. Only
        // the UNDEFINED and UPDATE_INFO types leave the current scene; other types just close.
        if(UIButton.current.name == "TutrialN_OKButton")
        {
            DellDialog();
            //タイトルに遷移
            if (DialogType == (int)DialogN.DIALOG_STATE.UNDEFINED)
            {
                TitleBack();
            }
            else if (DialogType == (int)DialogN.DIALOG_STATE.UPDATE_INFO)
            {
                Application.OpenURL(Singleton<GameDataManagerN>.Instance.Maintenance);
                TitleBack();
            }
        }
        else
        {
            // Example: with MStart 0 and MEnd 1, the first press shows row 1 and the second press
            // ends the sequence.
            MStart++;
            if (MStart <= MEnd)
            {
                SetDialogMes = string.Empty;
                SetDialogImage = message[MStart][1];
                DellDialog();
                if (SetDialogImage == string.Empty) ShowDiarogT2();
                else ShowDiarogT3();
                GameObject obj;
                if (DialogType == -1) obj = GameObject.Find("Tutrial2textN_Panel");
                else obj = GameObject.Find("Tutrial3ImageN_Panel");
            }
            else
            {
                DellDialog();
                if (DialogType == (int)DialogN.DIALOG_STATE.UNDEFINED)
                {
                    TitleBack();
                }
                // Runs after TitleBack when the type is UNDEFINED. The stored callback is not
                // cleared, so it stays set for later sequences.
                if(callbackCall!=null)callbackCall();

            }
        }
    }
    #endregion

    /// <summary>
    /// Closes all three dialog kinds at once: it destroys the additive error-dialog root and hides
    /// both tutorial panels.
    /// </summary>
    public void DellDialog()
    {
        Destroy(GameObject.Find("TutrialN_UI_Root"));
        I_Tutrial2.SetActive(false);
        I_Tutrial3.SetActive(false);
    }

    #endregion


    #region チュートリアルの終了ダイアログ

    public void SetEndButtonOn(string mes, int type)
    {
        I_enddialog.SetActive(true);

        
        I_EnddialogLabel.text = mes;

        endtype = type;
        
    }

    public void OKEndButtonOn()
    {
        Singleton<SoundMan>.Instance.PlaySE("SE16", 1.0f);
        if (UIButton.current.name == "END_BACK_Button")
        {
            Singleton<Tutrial2N>.Instance.I_enddialog.SetActive(false);
        }
        
        else if (UIButton.current.name == "END_Button")
        {
            // An endtype of 0 quits the application; any other value returns to the title scene.
            if (endtype == 0)
            {
                Application.Quit();
            }
            else 
            {
                TitleBack();
            }
        }
    }

    #endregion

    /// <summary>
    /// タイトルに戻る
    /// </summary>
    private void TitleBack()
    {
        
        // Removes these objects before the title scene CiN loads. A missing Admob, Noah,
        // HederFooterSclipt or PuzzleGameData object gives Destroy a null argument, while Adjust
        // is checked first.
        Destroy(Singleton<SaveDataN>.Instance.gameObject);
        Destroy(Singleton<FadeMan>.Instance.gameObject);
        Destroy(GameObject.Find("Admob"));
		Destroy(GameObject.Find("Noah"));
        Destroy(GameObject.Find("HederFooterSclipt"));
        Destroy(GameObject.Find("PuzzleGameData"));
        GameObject go = GameObject.Find("Adjust");
        if(go!=null)
        {
            Destroy(go);
        }

		Application.LoadLevel("CiN");
    }

}

/*
 * Manages one persistent modal dialog at a time, made of an additively loaded dialog scene over a
 * shared background scene. SetDialogWindow removes any earlier dialog root, remembers the new
 * root's name, and clears DiarogShoweFlgf. DellDialogWindow destroys both roots, restores
 * Time.timeScale to 1 and sets the flag again. OnDestroy also puts timeScale back to 1 if it was
 * left changed.
 */
using UnityEngine;

public class DialogN : Singleton<DialogN>
{
    //Tutrial2N.StartErrorDialogTextのtype
    public enum DIALOG_STATE
    {
        UNDEFINED = 0,
        MESSEGE_N = 1,      //通信エラー
        ERROR_2 = 2,
        UPDATE_INFO = 99,   //メンテナンス
    }

    private bool Status;

    private string backrootname = "DialogBackgroundN_UI Root";
    private string rootname = string.Empty;
    private string attachname = string.Empty;
    public bool DiarogShoweFlgf = true;

    #region M

    private void Awake()
    {
        // Any instance other than the one the Singleton base reports destroys its own game object
        // and returns before base.Awake, so only that instance survives scene loads.
        if (this != Singleton<DialogN>.Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Status)
        {
        }
    }
    #endregion
    #region setDialogWindow
    public void SetDialogWindow(string seen, string root, string attch)
    {
        // Destroys the root of the dialog opened by the previous call, so opening a new dialog
        // replaces the old one instead of stacking on it.
        if (rootname != string.Empty && GameObject.Find(rootname) != null)
        {
            Destroy(GameObject.Find(rootname));
        }
        DiarogShoweFlgf = false;
        attachname = attch;
        rootname = root;
        // Loads the background scene only when its root is absent, so consecutive dialogs share
        // one background.
        if (GameObject.Find(backrootname) == null)
        {
            Application.LoadLevelAdditive("DialogBackgroundN");
        }
        Application.LoadLevelAdditive(seen);
    }
    void CompleteHandler()
    {
        Time.timeScale = 0;
    }
    #endregion
    #region delDialogWindow
    public void DellDialogWindow()
    {
        // Does nothing until SetDialogWindow has stored a root name.
        if (rootname != string.Empty)
        {
            Time.timeScale = 1f;
            Logger.Log("root name : " + rootname);
            Destroy(GameObject.Find(rootname));
            var rootobj = GameObject.Find("DialogBackgroundN_UI Root");
            if (rootobj != null)
            {
                Destroy(rootobj);
            }
            DiarogShoweFlgf = true;
        }
    }
    #endregion
    private void OnDestroy()
    {
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
            Logger.Log("タイムスケール修正");
        }
    }
}

/*
 * Pages through the help panels. ShowPagee shows only the panel at Pageno and hides the back or
 * forward button on the first and last page. OnButton moves the page, or closes the dialog and
 * clears the tutorial flag.
 */
using UnityEngine;

public class Help : MonoBehaviour
{

	public GameObject[] HelpPanel;

	public GameObject[] HelpButtonPanel;

	int Pageno;
	bool flg;
	// Use this for initialization
	void Start ()
	{
		ShowPagee ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void ShowPagee ()
	{
		for (int i = 0; i < HelpPanel.Length; i++) {
			HelpPanel [i].SetActive (false);
		}

		// Pageno starts at 0, so Start shows the first page; HelpButtonPanel needs two entries.
		HelpPanel [Pageno].SetActive (true);
		HelpButtonPanel [0].SetActive (true);
		HelpButtonPanel [1].SetActive (true);	
		if (Pageno == 0)
			HelpButtonPanel [0].SetActive (false);	
		if (Pageno == HelpPanel.Length - 1)
			HelpButtonPanel [1].SetActive (false);	
	}
	public void OnButton ()
	{
        if(Singleton<FadeMan>.Instance.isFading) return;
        Singleton<SoundMan>.Instance.PlaySE("OK", 1.0f);

		// Help_OkButton steps back and Help_BackButton steps forward, each bounded by the page
		// range; any other button closes the dialog.
		if (UIButton.current.name == "Help_OkButton") {
			if (Pageno > 0) {
				Pageno --;
			}
		} else if (UIButton.current.name == "Help_BackButton") {
			
			if (Pageno < HelpPanel.Length - 1) {
				Pageno ++;
				
			}
		} else 
    {
			Singleton<DialogN>.Instance.DellDialogWindow ();
			Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG=false;
	
		}
		// Also runs after closing, redrawing the current page.
		ShowPagee ();
	}

}

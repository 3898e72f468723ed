/*
 * Closes the current dialog window when its close control is clicked.
 */
using UnityEngine;

public class PopUpTokushoMain : MonoBehaviour
{

    public void OnClickClose()
    {
        Singleton<DialogN>.Instance.DellDialogWindow ();
    }
}

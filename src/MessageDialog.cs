using UnityEngine;

public class MessageDialog : MonoBehaviour
{
  /// <summary>
  /// Counts down each frame but is never read, so the dialog only closes through the button.
  /// </summary>
  float closeCount = 180;
  // Use this for initialization
  void Start ()
  {
    int type = Singleton<GameDataManagerN>.Instance.GetData<int>(GameDataManagerN.GAME_DATA_TAG.MESSAGE_TEXT);

	// Pauses game time while open; Finish must restore it, or the game stays frozen.
	Time.timeScale = 0;
  }
  
  // Update is called once per frame
  void Update ()
  {
    closeCount --;
  }


  private void Finish(){
    Time.timeScale = 1;
	Singleton<DialogN>.Instance.DellDialogWindow();
  }

  public void OnCloseButton(){
    Finish();
  }

}

/// <summary>
/// 画面切り替え先 (SeenSelectSysN.SelectSeen)
/// </summary>
public enum CHANGE_SEEN_ID
{
	SEEN_FRIEND = SeenSelectSysN.SEEN_DATA.FRIEND_LIST_SET,	//メンバー設定
}

//経験値・他キャラ経験値アップ・スキルアップのアイテム
public class ItemData
{
	/// <summary>
	/// Plain settable values; ItemMaster keeps a list of these.
	/// </summary>
	public int id {
		get;
		set;
	}

	public string name { get; set; }

	public int exp { get; set; }

	public int skill_type { get; set; }

	public int skill_add { get; set; }
	
	public int sale { get; set; }
}

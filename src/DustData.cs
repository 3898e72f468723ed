/// <summary>
/// Record of one dust entry with four settable values and no behavior.
/// </summary>
public class DustData
{
	public string name {get; set;}

	public int type { get; set; }

	public int add { get; set; }

	public int need_int { get; set;}
}

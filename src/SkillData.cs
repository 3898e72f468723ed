/// <summary>
/// Record of one skill; SkillMaster reads rate as a percent per level.
/// </summary>
public class SkillData
{
	public int id { get; set; }

	public string text { get; set; }

	public string text2{get; set;}

	public int num{ get; set; }

	public int rate { get; set; }
}

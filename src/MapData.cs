/// <summary>
/// Record of one map entry: area name and id, its own id, a name and a rate.
/// </summary>
public class MapData
{
	public string    area_name    {  get; set;  }
	
	public int       area_id      {  get; set;  }
	
	public int       id           {  get; set;  }

	public string    name         {  get; set;  }

	public int rate { get; set; }
}

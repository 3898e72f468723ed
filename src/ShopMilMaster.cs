/*
 * Holds shop entries, each an id, name, text and two integer parameters, as plain settable
 * records.
 */
using System.Collections.Generic;

public class ShopMilMaster
{
	public List<ShopMilData> shop_mil_data { get; set; }
}

public class ShopMilData
{
	public int id { get; set; }

	public string name { get; set; }

	public string text { get; set; }

	public int para01 { get; set; }

	public int para02 { get; set; }
}

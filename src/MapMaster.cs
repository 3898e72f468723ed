/*
 * Holds the list of map entries, with no lookup logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMaster
{
	public List<MapData> map_data { get; set; }
}

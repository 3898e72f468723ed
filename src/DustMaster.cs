/*
 * Holds the list of dust entries, with no lookup logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class DustMaster
{
	public List<DustData> dust_data { get; set; }
}

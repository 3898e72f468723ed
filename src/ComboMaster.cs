/*
 * Holds combo lists; GetComboDataByID takes a 1-based id and returns that list as a new array.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboMaster
{
	
	public List< List <int> > combo_data { get; set; }

	public int[] GetComboDataByID( int _id)
	{
		return combo_data[_id-1].ToArray();
	}
	
}

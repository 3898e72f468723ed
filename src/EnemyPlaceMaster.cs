/*
 * Holds enemy placement lists; GetEnemyPlaceDataByID takes a 1-based id and returns a new array.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPlaceMaster
{
	
	public List< List <int> > enemy_place_data { get; set; }
	
	public int[] GetEnemyPlaceDataByID( int _id)
	{
		return enemy_place_data[_id-1].ToArray();
	}
	
}

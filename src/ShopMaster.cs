/*
 * Plain data holders: ShopMaster exposes a list of ShopData entries, each with a name, a type and
 * two integer parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopData{
	// name para01 type para02
	public ShopData()
	{

	}
	public string name{get;set;}
	public int para01{get;set;}
	public int type{get;set;}
	public int para02{get;set;}
}
public class ShopMaster {
	public ShopMaster()
	{

	}
	public List<ShopData> shop_data{get;set;}
}

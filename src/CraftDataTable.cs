/*
 * Stores rows made of an id and four ITEM_ID values, and moves them to and from '|'-separated text
 * through CsvDataTable, with each item id written and read as enum text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CraftDataRow
{
	public int n_id = 0 ;
	public ITEM_ID item_id_1 ;
	public ITEM_ID item_id_2 ;
	public ITEM_ID item_id_3 ;
	public ITEM_ID item_id_crafted ;
}

public class CraftDataTable : CsvDataTable
{
	public List<CraftDataRow> items = new List<CraftDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"item_id_1"
		,"item_id_2"
		,"item_id_3"
		,"item_id_crafted"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "craft_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			arr_value[0] = item.n_id.ToString() ;
			// Enum ToString writes the member name, or the number if the value has no defined
			// name, and Enum.Parse accepts either form when the file is loaded.
			arr_value[1] = item.item_id_1.ToString() ;
			arr_value[2] = item.item_id_2.ToString() ;
			arr_value[3] = item.item_id_3.ToString() ;
			arr_value[4] = item.item_id_crafted.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new CraftDataRow() ;
		
		item.n_id = int.Parse( arr_line[0] ) ;
		// Enum.Parse is case-sensitive here and throws ArgumentException for text that matches no
		// ITEM_ID name and is not a number.
		item.item_id_1 = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[1] )  ;
		item.item_id_2 = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[2] )  ;
		item.item_id_3 = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[3] )  ;
		item.item_id_crafted = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[4] )  ;

		items.Add( item ) ;
	}

}

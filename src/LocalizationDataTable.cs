/*
 * Holds text rows, each made of an id string and five language columns, and reads and writes them
 * as '|'-separated lines through CsvDataTable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]
public class LocalizationDataRow
{
	public string str_id ;
	public string eng ;
	public string kor ;
	public string chn ;
	public string jpn ;
	public string twn ;
}

public class LocalizationDataTable : CsvDataTable
{
	public List<LocalizationDataRow> items = new List<LocalizationDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"eng"
		,"kor"
		,"chn"
		,"jpn"
		,"twn"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "localization_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			arr_value[0] = item.str_id ;
			arr_value[1] = item.eng ;
			arr_value[2] = item.kor ;
			arr_value[3] = item.chn ;
			arr_value[4] = item.jpn ;
			arr_value[5] = item.twn ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new LocalizationDataRow() ;
		
		// Every column is kept as raw text with no parsing, so a line fails to load only if it has
		// fewer than six fields. A translation containing '|' would shift every column after it.
		item.str_id = arr_line[0] ;
		item.eng = arr_line[1] ;
		item.kor = arr_line[2] ;
		item.chn = arr_line[3] ;
		item.jpn = arr_line[4] ;
		item.twn = arr_line[5] ;
		
		items.Add( item ) ;
	}
}

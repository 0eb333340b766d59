/*
 * Base component for every table. Load clears the table through Init, opens Application.dataPath +
 * "/Data/" + fileName, drops the first line as the header and passes each remaining line, split on
 * '|', to AddValue. Save writes each array from GetValues, joined with '|'.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;




[ExecuteInEditMode]
public abstract class CsvDataTable : MonoBehaviour
{
	/// <summary>
	/// Fields are split and joined on this character with no quoting, so no stored value may
	/// contain it.
	/// </summary>
	private const char CSV_SEP = '|' ;

	public abstract string fileName { get;}
	
	public void Load()
	{
		Init() ;
		
		// Init has already run at this point, so if the file cannot be opened the exception leaves
		// the table empty.
		using( StreamReader sr = new System.IO.StreamReader( Application.dataPath + "/Data/" + fileName ) )
		{
			sr.ReadLine() ;

			while( !sr.EndOfStream )
			{
				string line = sr.ReadLine();
				string[] arr_line = line.Split( CSV_SEP ) ;
				AddValue( arr_line ) ;
			}
		}
	}

	public void Save()
	{
		using( StreamWriter sw = new System.IO.StreamWriter( Application.dataPath + "/Data/" + fileName ) )
		{
			foreach( string[] arr_line in GetValues() )
			{
				StringBuilder sb = new StringBuilder() ;
				
				for( int i = 0 ; i < arr_line.Length; ++i )
				{
					string value = arr_line[i] ;
					
					sb.Append( value ) ;
					
					if( i < arr_line.Length - 1 )
						sb.Append( CSV_SEP ) ;
				}
				
				sw.WriteLine( sb.ToString() ) ;
				sw.Flush() ;
			}
		}
	}

	public abstract void Init() ;
	public abstract void AddValue( string[] arr_line ) ;
	
	public abstract List<string[]> GetValues();
}

/*
 * Enums and a CSV table for story script rows kept in story_table.csv. Each row holds a content, a
 * direct kind and an actor, plus a prefab name and three free-text arguments. GetValues writes the
 * enum columns by name and AddValue parses them by name, so a written file reads back to the same
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public enum STORY_CONTENT_TYPE
{
    STORY_BEGIN,
    STORY_END,
    
    NONE,
        
    MAX
}

public enum STORY_ACTOR_TYPE
{
    SANTA,
    DEALER,
    DIRECTOR,
    WARRIOR,
    MAGICIAN,
    ARCHER,
    ARMY,
    
    MOABEE,

    PLAYER,
    MONSTER,
    BOSS,

    MAX
}

public enum STORY_DIRECT_TYPE
{
    Talk,
    Anim,
    
    SPEECH,
    ANIMATION,
    EFFECT,
    SOUND_BGM,
    SOUND_EFX,
    CAMERA_SHAKE,
    APPEAR_CHAR,
    DISAPPEAR_CHAR,
    
    MAX
}

[System.Serializable]
public class StoryDataRow
{
    public int n_id;
    public STORY_CONTENT_TYPE   content_type;
    public STORY_DIRECT_TYPE    direct_type;
    public STORY_ACTOR_TYPE     actor_type;
    /// <summary>
    /// The string fields default to empty rather than null, so a row built in code writes empty
    /// fields for unset text.
    /// </summary>
    public string actor_prf_name = string.Empty;
    public string arg1 = string.Empty;
    public string arg2 = string.Empty;
    public string arg3 = string.Empty;
}

public class StoryDataTable : CsvDataTable
{
    public List<StoryDataRow> items = new List<StoryDataRow>();
    
    public StoryDataTable() : base ()
    {
	}
    
    /// <summary>
    /// Eight columns. Their order must match the indices 0 to 7 used in GetValues and AddValue.
    /// </summary>
    public static string[] headers = { 
    "id",
    "content_type",
    "direct_type",
    "actor_type",
    "actor_prf_name",
    "arg1",
    "arg2",
    "arg3"};
    
    public override void Init()
    {
        items.Clear();
    }
    
    public override string fileName
    {
        get { return "story_table.csv"; }
    }
    
    public override List<string[]> GetValues()
    {
        List<string[]> content = new List<string[]>();
        content.Add(headers);
        
        foreach (var row in items)
        {
            var arr_value = new string[headers.Length];
            arr_value[0] = row.n_id.ToString();
            arr_value[1] = row.content_type.ToString();
            arr_value[2] = row.direct_type.ToString();
            arr_value[3] = row.actor_type.ToString();
            arr_value[4] = row.actor_prf_name;
            arr_value[5] = row.arg1;
            arr_value[6] = row.arg2;
            arr_value[7] = row.arg3;
            content.Add(arr_value);
        }
        
        return content;
    }
   
	public override void AddValue(string[] arr_line)
	{
	    StoryDataRow row = new StoryDataRow();
	    
	    row.n_id = int.Parse(arr_line[0]);
		// Enum.Parse without an ignoreCase argument is case-sensitive, so "SPEECH" parses and
		// "speech" throws ArgumentException. It also accepts numeric strings. On any throw,
		// including int.Parse or a line shorter than eight fields, the row is not added.
		row.content_type = (STORY_CONTENT_TYPE)System.Enum.Parse(typeof(STORY_CONTENT_TYPE), arr_line[1]);
		row.direct_type = (STORY_DIRECT_TYPE)System.Enum.Parse(typeof(STORY_DIRECT_TYPE), arr_line[2]);
		row.actor_type = (STORY_ACTOR_TYPE)System.Enum.Parse(typeof(STORY_ACTOR_TYPE), arr_line[3]);
		row.actor_prf_name = arr_line[4];
		row.arg1 = arr_line[5];
		row.arg2 = arr_line[6];
		row.arg3 = arr_line[7];
	    
	    items.Add (row);
	}
}

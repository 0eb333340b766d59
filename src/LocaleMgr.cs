using UnityEngine;

public class LocaleMgr : SingleTon<LocaleMgr>
{
    #region Function
    /// <summary>
    /// The text of the key in the system language's column (English for a language without one);
    /// an unknown key comes back as itself.
    /// </summary>
    public string Get(string str_id)
    {
        LocalizationDataTable ldt = SingleTon<DbMgr>.inst.gameObject.GetComponent<LocalizationDataTable>();
        LocalizationDataRow ldr = ldt.items.Find(x => x.str_id == str_id);
        if (ldr == null)
        {
            return str_id;
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean: return ldr.kor;
            case SystemLanguage.Chinese: return ldr.chn;
            case SystemLanguage.ChineseTraditional: return ldr.twn;
            case SystemLanguage.Japanese: return ldr.jpn;
            default: return ldr.eng;
        }
    }
    #endregion
}

/*
 * Holds the player's progress for the run in memory: user level, current stage and reward, one-off
 * flags, counts of class items keyed by ITEM_ID, and individually leveled object items keyed by
 * generated uid strings. Awake keeps the object across scene loads and creates the level holder
 * that userLevel reads and writes, so userLevel depends on Awake having run. Start instantiates
 * the resource manager prefab and then enters the intro state.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game's start and its user data. Nothing is saved: the data lives as long as the run.
/// </summary>
public class GlobalApp : SingleTon<GlobalApp>
{
    public class LocalSaveData
    {
        public ObscuredInt n_user_level = 1;
    }

    private class OwnObjectItem
    {
        public ITEM_ID item_id;
        public int n_level;
    }

    #region Data Member
    public LocalSaveData m_lsd;
    public ObscuredInt m_n_cur_stage_number = 0;
    public ObscuredInt m_n_cur_reward_gold = 0;

    public int bufferedCurRewardGold;
    public int userBestStageNum;
    public bool winLastBossStage;
    public bool seenPrologueFirstPlay;
    public bool seenEpillogueFirstPlay;
    public bool rewardedFirstRate;
    public bool rewardedFacebookLike;
    public bool rewardedTwitterFollow;
    public bool removeAd;

    private Dictionary<ITEM_ID, ObscuredInt> m_d_class_item_values = new Dictionary<ITEM_ID, ObscuredInt>();
    public Dictionary<ITEM_ID, ObscuredInt> m_d_class_item_levels = new Dictionary<ITEM_ID, ObscuredInt>();
    private Dictionary<string, OwnObjectItem> m_d_object_items = new Dictionary<string, OwnObjectItem>();
    private int m_n_last_uid;
    #endregion


    #region Data Member Property
    public int userLevel
    {
        get { return m_lsd.n_user_level; }
        set { m_lsd.n_user_level = value; }
    }
    #endregion


    #region Function
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_lsd = new LocalSaveData();
    }

    void Start()
    {
        Instantiate(Resources.Load("ExportedAssets/resources_asset_mgr"));

        SingleTon<GameStateMgr>.inst.ForwardState(GAME_STATE_TYPE.IntroState, true);
    }

    public int GetOwnClassItemValue(ITEM_ID item_id)
    {
        ObscuredInt n_value;
        // An item never added reads as 0, so counts start from zero without setup.
        return m_d_class_item_values.TryGetValue(item_id, out n_value) ? (int)n_value : 0;
    }

    /// <summary>
    /// Level 1 until raised.
    /// </summary>
    public int GetOwnClassItemLevel(ITEM_ID item_id)
    {
        ObscuredInt n_level;
        return m_d_class_item_levels.TryGetValue(item_id, out n_level) ? (int)n_level : 1;
    }

    /// <summary>
    /// Returns the new value. With b_notice the gain is announced with the item's level.
    /// </summary>
    public int AddOwnClassItemValue(ITEM_ID item_id, int n_value, bool b_notice = false)
    {
        // n_value may be negative to spend, and the result is not clamped: 5 owned plus -8 stores
        // -3. Callers such as the upgrade button check the balance first.
        int n_new_value = GetOwnClassItemValue(item_id) + n_value;
        m_d_class_item_values[item_id] = n_new_value;

        if (b_notice)
        {
            SingleTon<NoticeMgr>.inst.NoticeGetItem(item_id, GetOwnClassItemLevel(item_id), 1f);
        }

        return n_new_value;
    }

    /// <summary>
    /// Returns the new item's uid. A level of 0 or less takes the current stage number, at least 1.
    /// </summary>
    public string AddOwnObjectItem(ITEM_ID item_id, int n_level)
    {
        OwnObjectItem ooi = new OwnObjectItem();
        ooi.item_id = item_id;
        // Example: level 0 during stage 4 gives 4; while the stage number is still 0 the clamp
        // gives 1.
        ooi.n_level = n_level > 0 ? n_level : Mathf.Clamp(m_n_cur_stage_number, 1, int.MaxValue);

        // The pre-increment makes the first uid "uid_1", and the counter only grows, so each call
        // yields a new key.
        string uid = "uid_" + (++m_n_last_uid);
        m_d_object_items.Add(uid, ooi);

        return uid;
    }

    public int GetOwnObjectItemLevel(string uid)
    {
        // An unknown uid makes the dictionary indexer throw KeyNotFoundException.
        return m_d_object_items[uid].n_level;
    }
    #endregion
}

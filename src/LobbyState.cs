/*
 * Lobby game state. On entry it first hides the loading screen and diverts to the epilogue once if
 * the last boss stage was won. Otherwise it shows the hero map, spawns the lobby character and
 * zeroes the run's gold and stage counter. It opens either one action reward prompt or the home
 * panel, then posts at most one upgrade hint. The spawned character lives in m_info_character
 * until UpdateCharacter replaces it or OnLeave destroys it.
 */
using UnityEngine;

public class LobbyState : GameStateBase
{
    /// <summary>
    /// The lobby character now on screen. It is set in OnEnter and UpdateCharacter, and destroyed
    /// before each replacement and in OnLeave.
    /// </summary>
    public GameObject m_info_character;
    
	// Use this for initialization
	void Start ()
	{
	    m_state = GAME_STATE_TYPE.LobbyState;
	}
	
	public override void OnEnter (GAME_STATE_TYPE gst_prev)
    {
        // Runs before the epilogue check, so the loading screen is hidden even when the state
        // diverts.
        SingleTon<GuiMgr>.inst.HideModalLoadingScreen(null);
        
        // StoryEndState sets seenEpillogueFirstPlay on entry, so later lobby entries skip this
        // branch. The early return skips the map, music, panel and hints.
        if (SingleTon<GlobalApp>.inst.winLastBossStage && !SingleTon<GlobalApp>.inst.seenEpillogueFirstPlay)
        {
            SingleTon<GameStateMgr>.inst.GotoEpilogueState();
            return;
        }
    
        SingleTon<MapMgr>.inst.ShowMap(MapMgr.MAP_TYPE.HeroMap);
        SingleTon<CameraMgr>.inst.SetMainCamera(MapMgr.MAP_TYPE.HeroMap, null);
        
        m_info_character = SingleTon<InfoCharacterMgr>.inst.CreatePlayerOnLobby(SingleTon<GlobalApp>.inst.m_lsd.n_user_level);
        
        // StageState.OnEnter increments the stage number before opening a stage, so resetting it
        // to 0 here makes the next stage entered stage 1.
        SingleTon<GlobalApp>.inst.m_n_cur_reward_gold = 0;
        SingleTon<GlobalApp>.inst.m_n_cur_stage_number = 0;
        
        SingleTon<SoundMgr>.inst.PlayBgm("snd_bgm_lobby", 0f);
        
        // The three prompts are tried in order. Each needs a best stage of at least 6, its reward
        // not yet granted and a return from StageState, and each calls GetProbOfPercent(30) anew.
        // Because of && short-circuiting, a roll happens only when the earlier tests pass. For
        // example, if the rate reward is unclaimed but its roll fails, the Facebook branch rolls
        // again. At most one prompt opens, else LobbyHome.
        if (SingleTon<GlobalApp>.inst.userBestStageNum >= 6 && 
            !SingleTon<GlobalApp>.inst.rewardedFirstRate && 
            gst_prev == GAME_STATE_TYPE.StageState && 
            SingleTon<DbMgr>.inst.GetProbOfPercent(30))
        {
            SingleTon<GuiMgr>.inst.UpdateActionRewardType(ActionRewardType.RateApp);
            SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.ActionReward);
        }
        else if (SingleTon<GlobalApp>.inst.userBestStageNum >= 6 && 
                !SingleTon<GlobalApp>.inst.rewardedFacebookLike && 
                gst_prev == GAME_STATE_TYPE.StageState && 
                SingleTon<DbMgr>.inst.GetProbOfPercent(30))
        {
            SingleTon<GuiMgr>.inst.UpdateActionRewardType(ActionRewardType.FacebookLike);
            SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.ActionReward);
        }
        else if (SingleTon<GlobalApp>.inst.userBestStageNum >= 6 && 
                !SingleTon<GlobalApp>.inst.rewardedTwitterFollow && 
                gst_prev == GAME_STATE_TYPE.StageState && 
                SingleTon<DbMgr>.inst.GetProbOfPercent(30))
        {
            SingleTon<GuiMgr>.inst.UpdateActionRewardType(ActionRewardType.TwitterFollow);
            SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.ActionReward);
        }
        else
        {
            SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
        }

        // Runs whichever panel was opened above, so a hint can appear together with a reward
        // prompt.
        NoticeHelpForBeingStrong();
    }
    
    public void OnFinishedVideoAd()
    {
        
    }
    
    public override void OnLeave (GAME_STATE_TYPE gst_next)
    {
        // Closes the map-bound managers, then destroys the lobby character.
        RemoveMapChildResources();
        
        SingleTon<InfoCharacterMgr>.inst.DestroyCharacter(m_info_character);
    }
    
    /// <summary>
    /// A null m_info_character is only logged, and the method goes on. It raises userLevel by one,
    /// rebuilds the character from m_lsd.n_user_level and submits userLevel as an achievement.
    /// </summary>
    public void UpdateCharacter()
    {
        if (m_info_character == null)
        {
            Debug.LogError("Invalid Info Character");
        }

        SingleTon<GlobalApp>.inst.userLevel++;
        
        SingleTon<InfoCharacterMgr>.inst.DestroyCharacter(m_info_character);
        
        m_info_character = SingleTon<InfoCharacterMgr>.inst.CreatePlayerOnLobby(SingleTon<GlobalApp>.inst.m_lsd.n_user_level);
        
        SingleTon<PlatformMgr>.inst.SubmitAchievement(SingleTon<GlobalApp>.inst.userLevel);
    }
    
    private void NoticeHelpForBeingStrong()
    {
        // The item hint is checked only when no character hint was posted.
        if (NoticeHelpForBeingStrongChar()) return;
        
        if (NoticeHelpForBeingStrongConsumeItem()) return;
    }
    
    private bool NoticeHelpForBeingStrongChar()
    {
        bool isNoticed = false;
        
        // Looks at the next level, userLevel + 1. For example, userLevel 4 checks level 5. If
        // level 5 is not a rarity-up step, gold is compared with its level-up cost. If it is, blue
        // stars are compared with its rarity-up cost. Both branches post the same message.
        if (!SingleTon<DbMgr>.inst.IsCharRarityUpTime(SingleTon<GlobalApp>.inst.userLevel + 1) &&
            SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold) >= SingleTon<DbMgr>.inst.GetCharLevelUpCost(SingleTon<GlobalApp>.inst.userLevel + 1))
        {
            SingleTon<NoticeMgr>.inst.Notice(SingleTon<LocaleMgr>.inst.Get("YouNeedToUpgradeCharacterToBeStronger"), 1f);
            
            isNoticed = true;
        }
        else if (SingleTon<DbMgr>.inst.IsCharRarityUpTime(SingleTon<GlobalApp>.inst.userLevel + 1) &&
            SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Bluestar) >= SingleTon<DbMgr>.inst.GetCharRarityUpCost(SingleTon<GlobalApp>.inst.userLevel + 1))
        {
            SingleTon<NoticeMgr>.inst.Notice(SingleTon<LocaleMgr>.inst.Get("YouNeedToUpgradeCharacterToBeStronger"), 1f);
            
            isNoticed = true;
        }
        
        return isNoticed;
    }
    
    private bool NoticeHelpForBeingStrongConsumeItem()
    {
        bool isNoticed = false;

        // Reads the ItemDataTable component on the DbMgr object. Its row order decides which item
        // a hint names.
        ItemDataTable itemDataTable = SingleTon<DbMgr>.inst.gameObject.GetComponent<ItemDataTable>();
        
        foreach (var itemDataRow in itemDataTable.items)
        {
            // except the consume items which has not been unlocked yet
            if (itemDataRow.n_type != ITEM_TYPE.Consume) continue;
            // Skips consume items the player owns none of.
            if (SingleTon<GlobalApp>.inst.GetOwnClassItemValue(itemDataRow.n_id) <= 0) continue;
            
            // Same split as for the character, but it uses the item's own rarity-up check, always
            // pays in gold and prices at owned item level + 1. The first affordable item posts its
            // hint and stops the loop.
            if (!SingleTon<DbMgr>.inst.IsClassItemRarityUpTime(itemDataRow.n_id) &&
                SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold) >= SingleTon<DbMgr>.inst.GetItemLevelUpCost(itemDataRow.n_id, SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(itemDataRow.n_id) + 1))
            {
                SingleTon<NoticeMgr>.inst.Notice(string.Format(SingleTon<LocaleMgr>.inst.Get("YouNeedToUpgradeConsumeItemToBeStronger"), SingleTon<LocaleMgr>.inst.Get(itemDataRow.name)), 1f);
                
                isNoticed = true;
                break;
            }
            else if (SingleTon<DbMgr>.inst.IsClassItemRarityUpTime(itemDataRow.n_id) &&
                SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold) >= SingleTon<DbMgr>.inst.GetItemRarityUpCost(itemDataRow.n_id, SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(itemDataRow.n_id) + 1))
            {
                SingleTon<NoticeMgr>.inst.Notice(string.Format(SingleTon<LocaleMgr>.inst.Get("YouNeedToUpgradeConsumeItemToBeStronger"), SingleTon<LocaleMgr>.inst.Get(itemDataRow.name)), 1f);
                
                isNoticed = true;
                break;
            }
        }
        
        return isNoticed;
    }
}

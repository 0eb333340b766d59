/*
 * Stage game state. Entering increments the stage number and opens that stage through StageMgr.
 * Once loading and the loading screen's hide finish, it adds any pending reward to the run's gold,
 * updates the HUD and starts all field character FSMs. A win leads to a countdown and a continue
 * or stop prompt, and a loss leads to the revive panel. Continuing re-enters StageState through
 * GameStateMgr with the reward held in m_n_continue_reward. Leaving closes story resources and the
 * stage.
 */
using UnityEngine;
using System.Collections;

public class StageState : GameStateBase
{
    /// <summary>
    /// Stays NONE from OnEnter until OnBattleStageResult sets WIN or LOSE.
    /// </summary>
    public enum BATTLE_RESULT
    {
        NONE,
        WIN,
        LOSE
    };
    
    StoryEngine m_story_engine;
    
    public bool m_b_result_showed = false;
    public BATTLE_RESULT m_battle_result = BATTLE_RESULT.NONE;
    
    /// <summary>
    /// Gold owed for choosing to continue. ContinueStage sets it, and the next _OnLoadStageComplete
    /// adds it to the run's gold and zeroes it.
    /// </summary>
    public int m_n_continue_reward = 0;
    
    /// <summary>
    /// Countdown length in seconds before the win prompt. The lose value below is a WaitForSeconds
    /// delay before the revive panel.
    /// </summary>
    public float DURATION_FOR_WAITING_WIN_DLG = 5f;
    public float DURATION_FOR_WAITING_LOSE_DLG = 1f;
    
    // Use this for initialization
	void Start ()
	{
	    m_state = GAME_STATE_TYPE.StageState;
	}
	
	void Awake()
    {
        m_story_engine = gameObject.SafeAddComponent<StoryEngine>();
    }
    
    /// <summary>
    /// Restarts the FSMs stopped in _OnLoadStageComplete, then shows the battle panel and the stage
    /// banner. The banner name is the localized stage name only on boss stages and is empty
    /// otherwise.
    /// </summary>
    public void _OnCompleteStoryPlay()
    {
        SingleTon<FieldCharacterMgr>.inst.StartAllFSM();
       
        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StageBattle);
        
        var boss_name = string.Empty;
        if (SingleTon<StageMgr>.inst.isBoss)
        {
            var stage_row = SingleTon<DbMgr>.inst.GetStageDataRow(SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
            boss_name = SingleTon<LocaleMgr>.inst.Get(stage_row.name_locale);
        }
            
        SingleTon<NoticeMgr>.inst.NoticeStageInfo(boss_name, SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
        
        // Each appearance notice is posted only when GetCharacter returns a value that tests true
        // for that role.
        if (SingleTon<FieldCharacterMgr>.inst.GetCharacter(CHAR_ROLE.Santa))
        {
            SingleTon<NoticeMgr>.inst.Notice(SingleTon<LocaleMgr>.inst.Get("SANTA_APPEAR_NOTICE"), 1f);
        }
        
        if (SingleTon<FieldCharacterMgr>.inst.GetCharacter(CHAR_ROLE.Dealer))
        {
            SingleTon<NoticeMgr>.inst.Notice(SingleTon<LocaleMgr>.inst.Get("DEALER_APPEAR_NOTICE"), 1f);
        }
    }
    
    public void _OnLoadStageComplete()
    {
        // FSMs stay stopped while rewards and HUD are updated. _OnCompleteStoryPlay at the end
        // starts them again.
        SingleTon<FieldCharacterMgr>.inst.StopAllFSM();
        
        // Adds the buffered gold and clears the buffer so it counts only once. For example, a
        // continue reward of 50 with a buffer of 0 and run gold of 120 gives 170, and the pending
        // reward is then reset to 0.
        m_n_continue_reward += SingleTon<GlobalApp>.inst.bufferedCurRewardGold;
        SingleTon<GlobalApp>.inst.bufferedCurRewardGold = 0;
        
        // Only a positive total is applied and reset. Zero leaves everything as it was.
        if (m_n_continue_reward > 0)
        {
            SingleTon<GlobalApp>.inst.m_n_cur_reward_gold += m_n_continue_reward;
            
            m_n_continue_reward = 0;
        }
        SingleTon<GuiMgr>.inst.SetRewardGold(SingleTon<GlobalApp>.inst.m_n_cur_reward_gold);
        SingleTon<GuiMgr>.inst.SetStageNum(SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
        
        _OnCompleteStoryPlay();
    }
    
    /// <summary>
    /// Result fields are reset because ContinueStage also brings control back here. Since the
    /// number goes up before Open, a lobby run that starts at 0 opens stage 1, and each continue
    /// opens the next stage.
    /// </summary>
    public override void OnEnter (GAME_STATE_TYPE gst_prev)
    {
        m_b_result_showed = false;
        m_battle_result = BATTLE_RESULT.NONE;
        
        SingleTon<GlobalApp>.inst.m_n_cur_stage_number++;
        
        // Completion runs as a chain: Open's callback hides the loading screen, and that hide's
        // callback runs _OnLoadStageComplete. HideAllPanels below is called as soon as Open
        // returns.
        SingleTon<StageMgr>.inst.Open(SingleTon<GlobalApp>.inst.m_n_cur_stage_number, () => {   
            SingleTon<GuiMgr>.inst.HideModalLoadingScreen(() => {
                _OnLoadStageComplete();
            });
        });
        
        SingleTon<GuiMgr>.inst.HideAllPanels();
    }
    
    public override void OnLeave (GAME_STATE_TYPE gst_next)
    {
        if (m_story_engine)
        {
            m_story_engine.CloseResources();
        }
        
        // Closes the stage, then unloads the deactivated pooled objects.
        SingleTon<StageMgr>.inst.Close();
        SingleTon<GameObjectPoolMgr>.inst.UnLoadDeactives();
    }
    
    /// <summary>
    /// Win path. The run's gold is copied into the buffer, and the real work runs in the countdown
    /// callback after DURATION_FOR_WAITING_WIN_DLG. The coroutine itself only yields one frame.
    /// </summary>
    private IEnumerator CoShowContinueDlg()
    {
        SingleTon<GlobalApp>.inst.bufferedCurRewardGold = SingleTon<GlobalApp>.inst.m_n_cur_reward_gold;

        SingleTon<NoticeMgr>.inst.NoticeCountDown(DURATION_FOR_WAITING_WIN_DLG, () => {
            
            RemoveMapChildResources();
            
            // On the last boss stage, setting winLastBossStage makes the next LobbyState entry
            // divert to the epilogue, and the result panel opens with no continue offer.
            if (SingleTon<DbMgr>.inst.IsLastBossStage(SingleTon<GlobalApp>.inst.m_n_cur_stage_number))
            {
                SingleTon<GlobalApp>.inst.winLastBossStage = true;
                OnBtnStopStage();
            }
            else
            {
                // ContinueStage looks the reward up again from the same stage number, which is not
                // incremented until the next OnEnter, so the number shown matches the amount paid.
                var n_continue_reward = SingleTon<DbMgr>.inst.GetContinueReward(SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
                var str_conitnue_msg = string.Format(SingleTon<LocaleMgr>.inst.Get("Continue???"), n_continue_reward);
                
                SingleTon<PopupDlgMgr>.inst.ShowYesNoDlg(str_conitnue_msg, OnBtnContinueStage, OnBtnStopStage);
            }
            
            // Clears the buffer whichever branch ran, right after the prompt or result panel is
            // shown.
            SingleTon<GlobalApp>.inst.bufferedCurRewardGold = 0;
        });
        
        yield return null;
    }

    /// <summary>
    /// Lose path. Waits DURATION_FOR_WAITING_LOSE_DLG seconds, closes the map-bound managers and
    /// opens the revive panel.
    /// </summary>
    private IEnumerator CoShowReviveDlg()
    {
        yield return new WaitForSeconds(DURATION_FOR_WAITING_LOSE_DLG);
        
        RemoveMapChildResources();

        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.ReviveChoose);
    }
    
    public void OnBattleStageResult(bool b_win)
    {
        // The pause button is turned off for either result before the branch.
        SingleTon<GuiMgr>.inst.UpdatePauseGameBtn(false);
        
        if (b_win)
        {
            // Keeps the highest stage won as the best stage. LobbyState's reward prompts require
            // it to be at least 6.
            SingleTon<GlobalApp>.inst.userBestStageNum = Mathf.Max(SingleTon<GlobalApp>.inst.userBestStageNum, SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
            
            m_battle_result = BATTLE_RESULT.WIN;
            StartCoroutine(CoShowContinueDlg());
        }
        else
        {
            m_battle_result = BATTLE_RESULT.LOSE;
            StartCoroutine(CoShowReviveDlg());
        }
    }

    /// <summary>
    /// Stores the reward for the next load, then forwards to StageState again. That entry
    /// increments the stage and adds the reward in _OnLoadStageComplete.
    /// </summary>
    public void ContinueStage ()
    {
        m_n_continue_reward = SingleTon<DbMgr>.inst.GetContinueReward(SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
        SingleTon<GameStateMgr>.inst.ForwardState(GAME_STATE_TYPE.StageState, true);
    }
    
    //--------------------- stage result ---------------------//
    public void OnBtnContinueStage()
    {
        // ContinueStage is passed to ShowModalLoadingScreen as its callback.
        SingleTon<GuiMgr>.inst.ShowModalLoadingScreen(ContinueStage);
    }
    
    public void OnBtnStopStage()
    {
        // Stopping only opens the result panel. No state change is made here.
        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StageResult);
    }
}

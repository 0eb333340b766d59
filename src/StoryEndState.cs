/*
 * Epilogue state. It mirrors the prologue state but opens the engine for STORY_END, opens the
 * StoryEnd panel and plays the epilogue music. Entry sets seenEpillogueFirstPlay, which stops
 * LobbyState from diverting here again. After one second the story replays from its first step,
 * and completion goes back to the previous state. Leaving closes the story resources.
 */
using UnityEngine;
using System.Collections;

public class StoryEndState : GameStateBase
{
    private StoryEngine m_story_engine;
    
    // Use this for initialization
	void Start ()
	{
	    m_state = GAME_STATE_TYPE.StoryEndState;
	}
	
	public void _OnCompleteStoryPlay()
    {
        SingleTon<GameStateMgr>.inst.BackwardState(true);
    }
	
	void Awake()
    {
        m_story_engine = gameObject.SafeAddComponent<StoryEngine>();
        
        m_story_engine.Open(STORY_CONTENT_TYPE.STORY_END, MapMgr.MAP_TYPE.StoryMap, _OnCompleteStoryPlay);
    }
    
    private IEnumerator CoStartStoryEngine()
    {
        yield return new WaitForSeconds(1f);

        // Plays only if this is still the current state after the one-second wait, so leaving
        // earlier never starts the story.
        if (SingleTon<GameStateMgr>.inst.CurState == GAME_STATE_TYPE.StoryEndState)
        {
            m_story_engine.Rewind();
            m_story_engine.PlayNext();
        }
    }
    
    //--------------------- state ---------------------//
    
    public override void OnEnter (GAME_STATE_TYPE gst_prev)
    {
        SingleTon<GlobalApp>.inst.seenEpillogueFirstPlay = true;
        
        SingleTon<MapMgr>.inst.ShowMap(MapMgr.MAP_TYPE.HeroMap);
        SingleTon<CameraMgr>.inst.SetMainCamera(MapMgr.MAP_TYPE.StoryMap, 
                                                SingleTon<MapMgr>.inst.GetHeroMapSpawnPoint(4));
        
        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StoryEnd);
        
        SingleTon<SoundMgr>.inst.PlayBgm("snd_bgm_epilogue", 0f);
        
        StartCoroutine(CoStartStoryEngine());
    }
    
    public override void OnLeave (GAME_STATE_TYPE gst_next)
    {
        if (m_story_engine)
        {
            m_story_engine.CloseResources();
        }
    }
}

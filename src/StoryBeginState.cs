/*
 * Prologue state. Awake adds a story engine, opens it once for STORY_BEGIN on the story map and
 * has it go back to the previous state when the story completes. Each entry marks the prologue as
 * seen, shows the hero map, points the camera at hero spawn point 4, opens the StoryBegin panel
 * and starts the music. After one second the story replays from its first step. Leaving closes the
 * story resources.
 */
using UnityEngine;
using System.Collections;

public class StoryBeginState : GameStateBase
{   
    private StoryEngine m_story_engine;
    
    // Use this for initialization
	void Start ()
	{
	    m_state = GAME_STATE_TYPE.StoryBeginState;
	}
    
    public void _OnCompleteStoryPlay()
    {
        SingleTon<GameStateMgr>.inst.BackwardState(true);
    }
	
	void Awake()
    {
        m_story_engine = gameObject.SafeAddComponent<StoryEngine>();
        
        m_story_engine.Open(STORY_CONTENT_TYPE.STORY_BEGIN, MapMgr.MAP_TYPE.StoryMap, _OnCompleteStoryPlay);
    }
    
    private IEnumerator CoStartStoryEngine()
    {
        yield return new WaitForSeconds(1f);

        // Plays only if this is still the current state after the delay, so leaving within that
        // second never starts the story.
        if (SingleTon<GameStateMgr>.inst.CurState == GAME_STATE_TYPE.StoryBeginState)
        {
            m_story_engine.Rewind();
            m_story_engine.PlayNext();
        }
    }
    
    //--------------------- state ---------------------//
    
    public override void OnEnter (GAME_STATE_TYPE gst_prev)
    {
        SingleTon<GlobalApp>.inst.seenPrologueFirstPlay = true;
        
        SingleTon<MapMgr>.inst.ShowMap(MapMgr.MAP_TYPE.HeroMap);
        SingleTon<CameraMgr>.inst.SetMainCamera(MapMgr.MAP_TYPE.StoryMap, 
                                                SingleTon<MapMgr>.inst.GetHeroMapSpawnPoint(4));

        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StoryBegin);
        
        SingleTon<SoundMgr>.inst.PlayBgm("snd_bgm_prologue", 0f);
        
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

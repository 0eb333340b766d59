/*
 * Intro game state. Entering starts the intro music at once, and at the end of that frame it turns
 * on the camera title animation, shows the intro map, sets its camera and opens the intro panel.
 * Leaving turns the title animation off.
 */
using UnityEngine;
using System.Collections;

public class IntroState : GameStateBase
{
	// Use this for initialization
	void Start ()
	{
	    m_state = GAME_STATE_TYPE.IntroState;
	}
	
	private IEnumerator CoOpen()
    {
        // Defers the setup until the end of the frame in which OnEnter ran, so PlayBgm in OnEnter
        // runs before any of it.
        yield return new WaitForEndOfFrame();
        
        SingleTon<CameraMgr>.inst.OperateTitleAnimation(true);
        SingleTon<MapMgr>.inst.ShowMap(MapMgr.MAP_TYPE.IntroMap);
        SingleTon<CameraMgr>.inst.SetMainCamera(MapMgr.MAP_TYPE.IntroMap, null);
        SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.Intro);
    }
    
    public override void OnEnter (GAME_STATE_TYPE gst_prev)
    {
        StartCoroutine(CoOpen());
        
        SingleTon<SoundMgr>.inst.PlayBgm("snd_bgm_intro", 0f);
    }
    
    public override void OnLeave (GAME_STATE_TYPE gst_next)
    {
        SingleTon<CameraMgr>.inst.OperateTitleAnimation(false);
    }
}

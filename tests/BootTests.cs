using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void GlobalAppBootsIntoTheIntro()
    {
        World.Boot();

        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
        Assert.True(MapMgr.inst.m_intro_map.activeSelf);
        Assert.False(MapMgr.inst.m_hero_map.activeSelf);
        Assert.Equal("panel_intro", World.Panels());
        Assert.Equal("snd_bgm_intro", MasterAudio.playlistClip);
        Assert.True(CameraMgr.inst.m_main_camera.animation.IsPlaying("ani_camera_title"));
    }
}

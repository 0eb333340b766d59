/*
 * Plays the prologue and epilogue scenes and steps through story rows, both through taps and by
 * calling StoryEngine directly. A scene entered from the intro or game state sets the hero map,
 * camera, panel and music, and begins speaking after one second. Each tap on the speech bubble
 * runs rows up to the next speech. Two tests append their own rows to StoryDataTable and drive a
 * new StoryEngine with Open, PlayNext and Close, checking characters through InfoCharacterMgr and
 * sounds through MasterAudio.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoryTests
{
    static GameObject Bubble()
    {
        // GameObject.Find sees only active objects, so null means the bubble is hidden or absent.
        return GameObject.Find("hud_char_speech");
    }

    static GameObject HeroMapChild(string name)
    {
        Transform t = MapMgr.inst.m_hero_map.transform.FindChild(name);
        // Null when the hero map has no child of that name.
        return t == null ? null : t.gameObject;
    }

    [Fact]
    public void EnteringThePrologueSetsTheSceneAndPlaysAfterASecond()
    {
        World.Boot();
        // Boot, unlike BootToLobby, leaves the prologue unseen, so Start enters the prologue.
        World.Tap("panel_intro", "OnBtnStart");

        Assert.True(GlobalApp.inst.seenPrologueFirstPlay);
        Assert.True(MapMgr.inst.m_hero_map.activeSelf);
        // The camera starts at hero spawn point 4, offset by (0, 10, −8).
        Assert.Equal(MapMgr.inst.GetHeroMapSpawnPoint(4).position + new Vector3(0, 10, -8), CameraMgr.inst.m_main_camera.transform.position);
        Assert.Equal("panel_story_begin", World.Panels());
        Assert.Equal("snd_bgm_prologue", MasterAudio.playlistClip);
        // Nothing speaks until one second has passed.
        Assert.Null(Bubble());

        World.Wait(1f);
        Assert.Equal("Where am I?", World.Labels("lbl_speech"));
    }

    [Fact]
    public void EnteringTheEpilogueSetsTheSceneAndPlaysAfterASecond()
    {
        World.BootToLobby();
        GameStateMgr.inst.GotoEpilogueState();

        Assert.True(GlobalApp.inst.seenEpillogueFirstPlay);
        Assert.Equal("panel_story_end", World.Panels());
        Assert.Equal("snd_bgm_epilogue", MasterAudio.playlistClip);
        World.Wait(1f);
        Assert.Equal("The golem king has fallen.", World.Labels("lbl_speech"));
    }

    [Fact]
    public void LeavingWithinTheFirstSecondPlaysNothing()
    {
        World.Boot();
        World.Tap("panel_intro", "OnBtnStart");
        World.Wait(0.5f);
        World.Tap("panel_story_begin", "OnBtnHome");
        // The prologue is now marked seen, so this Start goes to the lobby.
        World.Tap("panel_intro", "OnBtnStart");
        World.Wait(1f);

        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
        Assert.Null(Bubble());
        // No bubble and no knight appear after the second, so leaving early cancels the pending
        // start.
        Assert.Null(InfoCharacterMgr.inst.GetCharacter("cha_enemy_knight"));
    }

    [Fact]
    public void EachTapRunsTheRowsUpToTheNextSpeechThroughEveryDirectType()
    {
        World.Boot();
        World.Tap("panel_intro", "OnBtnStart");
        World.Wait(1f);

        GameObject player = InfoCharacterMgr.inst.GetCharacter(CHAR_ROLE.Player);
        GameObject knight = InfoCharacterMgr.inst.GetCharacter("cha_enemy_knight");
        Assert.Equal(Vector3.zero, player.transform.localPosition);
        Assert.Equal(new Vector3(0, 180, 0), player.transform.localEulerAngles);
        Assert.Equal(new Vector3(2, 0, 3), knight.transform.localPosition);
        // The spawn effect is attached as the knight's last child.
        Assert.Equal("eff_spawn_light", knight.transform.GetChild(knight.transform.childCount - 1).name);
        Assert.Contains("snd_efx_Judgment_of_origin", MasterAudio.playingSounds);
        Assert.Same(player.transform.FindChild("tag_hud_char_info"), Bubble().GetComponent<UIFollowTarget>().target);
        World.Wait(2f);
        // After two seconds the camera has reached the player's position plus (0, 2, −4), within
        // 0.1.
        Assert.True(Vector3.Distance(player.transform.position + new Vector3(0, 2, -4), CameraMgr.inst.m_main_camera.transform.position) < 0.1f);

        // This tap runs the knight's attack animation and swing sound before stopping at the next
        // speech.
        World.Tap("btn_char_speech", "OnClick");
        Assert.True(knight.animation.IsPlaying("attack"));
        Assert.Contains("snd_efx_swing", MasterAudio.playingSounds);
        Assert.Equal("Leave this land, stranger!", World.Labels("lbl_speech"));

        World.Tap("btn_char_speech", "OnClick");
        Assert.NotNull(player.transform.FindChild("eff_blue_ring_spark"));
        Assert.Equal("snd_bgm_battle_normal_2", MasterAudio.playlistClip);
        Assert.False(knight.activeSelf);
        Assert.Equal("I have to find the golem.", World.Labels("lbl_speech"));
        Vector3 v_cam = CameraMgr.inst.m_main_camera.transform.position;
        Engine.Frame();
        // The camera is still moving on the next frame.
        Assert.NotEqual(v_cam, CameraMgr.inst.m_main_camera.transform.position);

        World.Tap("btn_char_speech", "OnClick");
        // The final tap ends the story, returns to the intro state, and deactivates and
        // unregisters the player.
        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
        Assert.Null(Bubble());
        Assert.False(player.activeSelf);
        Assert.Null(InfoCharacterMgr.inst.GetCharacter(CHAR_ROLE.Player));
    }

    [Fact]
    public void HomeOnAStoryPanelStepsBackAndClosesTheStorysCharacters()
    {
        World.Boot();
        World.Tap("panel_intro", "OnBtnStart");
        World.Wait(1f);
        GameObject knight = InfoCharacterMgr.inst.GetCharacter("cha_enemy_knight");

        // Home steps back to the intro state and deactivates the knight.
        World.Tap("panel_story_begin", "OnBtnHome");

        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
        Assert.False(knight.activeSelf);
        Assert.Null(Bubble());
    }

    /// <summary>
    /// Rows ANIMATION, SOUND_EFX, SPEECH, EFFECT: the first call runs three, the second one, the
    /// third completes; a bubble's button advances once however often it is clicked.
    /// </summary>
    [Fact]
    public void PlayNextStopsAfterEachSpeechAndTheBubbleAdvancesOnce()
    {
        World.Boot();
        StoryDataTable table = DbMgr.inst.gameObject.GetComponent<StoryDataTable>();
        string[][] rows = { new[] { "ANIMATION", "die" }, new[] { "SOUND_EFX", "snd_efx_test" }, new[] { "SPEECH", "STORY_END_1" }, new[] { "EFFECT", "eff_hit" } };
        // The row type is in the third column and its value in the sixth.
        foreach (string[] r in rows) table.AddValue(new[] { "99", "NONE", r[0], "PLAYER", "", r[1], "", "" });
        MapMgr.inst.ShowMap(MapMgr.MAP_TYPE.StoryMap);
        GameObject player = InfoCharacterMgr.inst.CreatePlayerOnStory(Vector3.zero, Vector3.zero);
        int n_completed = 0;
        StoryEngine engine = new GameObject("story").AddComponent<StoryEngine>();
        // The callback counts completions, so the test can see exactly when the story ends.
        engine.Open(STORY_CONTENT_TYPE.NONE, MapMgr.MAP_TYPE.StoryMap, () => n_completed++);

        engine.PlayNext();
        Assert.True(player.animation.IsPlaying("die"));
        Assert.Contains("snd_efx_test", MasterAudio.playingSounds);
        Assert.Null(player.transform.FindChild("eff_hit"));
        Bubble().transform.FindChild("btn_char_speech").SendMessage("OnClick");
        Bubble().transform.FindChild("btn_char_speech").SendMessage("OnClick");
        Assert.NotNull(player.transform.FindChild("eff_hit"));
        Assert.Equal(0, n_completed);

        engine.PlayNext();
        Assert.Equal(1, n_completed);
    }

    [Fact]
    public void AnActorAppearsAgainAfterADisappearRowAndCloseDestroysIt()
    {
        World.Boot();
        StoryDataTable table = DbMgr.inst.gameObject.GetComponent<StoryDataTable>();
        // The SPEECH row's value is a locale key; every other row gets "0,0,0" in its sixth and
        // seventh columns.
        foreach (string r in new[] { "APPEAR_CHAR", "DISAPPEAR_CHAR", "APPEAR_CHAR", "SPEECH" }) table.AddValue(new[] { "99", "NONE", r, "PLAYER", "", r == "SPEECH" ? "STORY_END_1" : "0,0,0", "0,0,0", "" });
        MapMgr.inst.ShowMap(MapMgr.MAP_TYPE.StoryMap);
        StoryEngine engine = new GameObject("story").AddComponent<StoryEngine>();
        engine.Open(STORY_CONTENT_TYPE.NONE, MapMgr.MAP_TYPE.StoryMap);

        // Runs appear, disappear and appear, then stops at the speech, so the player ends up
        // active.
        engine.PlayNext();
        GameObject player = InfoCharacterMgr.inst.GetCharacter(CHAR_ROLE.Player);
        Assert.True(player.activeSelf);

        engine.Close();
        // Close unregisters the player and deactivates the object the test still holds.
        Assert.Null(InfoCharacterMgr.inst.GetCharacter(CHAR_ROLE.Player));
        Assert.False(player.activeSelf);
    }
}

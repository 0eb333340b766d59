/*
 * Drives the game through its screens with xUnit facts that boot the world through World, tap
 * panel buttons by name and then assert GameStateMgr's current state, the shown panel names, label
 * texts, camera and player positions and the playlist clip. Most tests start from World.Boot,
 * BootToLobby or BootToStage and set GlobalApp fields before the first tap so that the transition
 * sees them. ForwardState and BackwardState move along a stack of states, and the tests check what
 * each move resets, redirects or shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlowTests
{
    /// <summary>
    /// seenPrologueFirstPlay is not set here, so the first Start plays the prologue with the camera
    /// animation stopped. Home from it goes back to the intro, and a second Start then reaches the
    /// lobby.
    /// </summary>
    [Fact]
    public void IntroStartPlaysThePrologueFirstThenGoesToTheLobby()
    {
        World.Boot();
        World.Tap("panel_intro", "OnBtnStart");
        Assert.Equal(GAME_STATE_TYPE.StoryBeginState, GameStateMgr.inst.CurState);
        Assert.False(CameraMgr.inst.m_main_camera.animation.isPlaying);

        World.Tap("panel_story_begin", "OnBtnHome");
        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
        World.Tap("panel_intro", "OnBtnStart");
        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
    }

    [Fact]
    public void LobbyEntryShowsTheHeroMapAndPlayerAndResetsTheRun()
    {
        World.Boot();
        // Setting seenPrologueFirstPlay sends the first Start straight to the lobby. The nonzero
        // stage number and reward gold are planted so the asserts can show that lobby entry zeroes
        // them.
        GlobalApp.inst.seenPrologueFirstPlay = true;
        GlobalApp.inst.userLevel = 7;
        GlobalApp.inst.m_n_cur_stage_number = 3;
        GlobalApp.inst.m_n_cur_reward_gold = 40;
        World.Tap("panel_intro", "OnBtnStart");

        Assert.Equal("panel_lobby_home", World.Panels());
        Assert.True(MapMgr.inst.m_hero_map.activeSelf);
        Assert.False(MapMgr.inst.m_intro_map.activeSelf);
        // The camera must sit at the hero map's pt_camera child, and the player at hero-map spawn
        // point 0.
        Assert.Equal(MapMgr.inst.m_hero_map.transform.FindChild("pt_camera").position, CameraMgr.inst.m_main_camera.transform.position);
        GameObject player = InfoCharacterMgr.inst.GetCharacter(CHAR_ROLE.Player);
        Assert.Equal(MapMgr.inst.GetHeroMapSpawnPoint(0).position, player.transform.position);
        Assert.Equal("7", World.Labels("lbl_level"));
        Assert.Equal(0, (int)GlobalApp.inst.m_n_cur_stage_number);
        Assert.Equal(0, (int)GlobalApp.inst.m_n_cur_reward_gold);
        Assert.Equal("snd_bgm_lobby", MasterAudio.playlistClip);
    }

    [Fact]
    public void SettingTheCameraDuringAShakeLeavesItAtItsPointOnceTheShakeEnds()
    {
        World.BootToLobby();
        // SetMainCamera is called 0.25 s into a running shake, and the check comes 0.5 s later.
        // The camera must end at pt_camera, not at a position left behind by the shake.
        CameraMgr.inst.ShakeCamera(0.2f, 0.1f, 0.5f);
        World.Wait(0.25f);
        CameraMgr.inst.SetMainCamera(MapMgr.MAP_TYPE.HeroMap, null);
        World.Wait(0.5f);
        Assert.Equal(MapMgr.inst.m_hero_map.transform.FindChild("pt_camera").position, CameraMgr.inst.m_main_camera.transform.position);
    }

    /// <summary>
    /// Each row gives the level, gold, bluestar and hearts owned, and the single hud_notice text
    /// expected. At level 1, 200 gold shows the hero hint and 199 shows nothing. At level 9 the
    /// hero hint needs 10 bluestar: 9 bluestar with 5000 gold and a heart shows the heart hint
    /// instead. With a heart, 150 gold shows the heart hint and 99 shows nothing.
    /// </summary>
    [Theory]
    [InlineData(1, 200, 0, 0, "Upgrade your hero to be stronger!")]
    [InlineData(1, 199, 0, 0, "")]
    [InlineData(9, 0, 10, 0, "Upgrade your hero to be stronger!")]
    [InlineData(9, 5000, 9, 1, "Upgrade Heart to be stronger!")]
    [InlineData(1, 150, 0, 1, "Upgrade Heart to be stronger!")]
    [InlineData(1, 99, 0, 1, "")]
    public void LobbyGivesAtMostOneUpgradeHintInOrder(int level, int gold, int bluestar, int hearts, string hint)
    {
        World.Boot();
        GlobalApp.inst.seenPrologueFirstPlay = true;
        GlobalApp.inst.userLevel = level;
        GlobalApp.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Gold, gold);
        GlobalApp.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Bluestar, bluestar);
        GlobalApp.inst.AddOwnClassItemValue(ITEM_ID.Consume_Heart, hearts);
        World.Tap("panel_intro", "OnBtnStart");

        Assert.Equal(hint, World.Labels("hud_notice"));
    }

    [Fact]
    public void StartFromTheLobbyEntersStageOneAndHomeReturnsToTheLobby()
    {
        World.BootToLobby();
        World.Tap("panel_lobby_home", "OnBtnStart");
        Assert.True(World.Shown("panel_loading"));
        World.Wait(1f);

        Assert.Equal(GAME_STATE_TYPE.StageState, GameStateMgr.inst.CurState);
        Assert.Equal(1, (int)GlobalApp.inst.m_n_cur_stage_number);
        Assert.Equal("panel_stage_battle", World.Panels());

        GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StageResult);
        World.Tap("panel_stage_result", "OnBtnHome");
        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
        Assert.Equal("panel_lobby_home", World.Panels());
    }

    /// <summary>
    /// Each prompt not yet rewarded draws its own 30% only after the one before it failed; seeds
    /// are tried until all four outcomes have been seen, each checked against the draws the seed
    /// gives. OK (on all but the first prompt, which is cancelled) rewards the prompt shown, which
    /// is then drawn no more.
    /// </summary>
    [Fact]
    public void AfterAStageTheRewardPromptsChainThirtyPercentDrawsUntilOkRewardsThem()
    {
        World.BootToStage();
        GlobalApp.inst.userBestStageNum = 6;
        string[] texts = { "Rate the game!", "Like us!", "Follow us!" };
        bool[] rewarded = new bool[3];
        HashSet<string> outcomes = new HashSet<string>();
        // Seeds are tried until the empty outcome and all three texts have each appeared. The loop
        // stops after 60 seeds, and if that cap is reached first the final count assert fails.
        for (int seed = 0; seed < 60 && outcomes.Count < 4; seed++)
        {
            UnityEngine.Random.seed = seed;
            int shown = -1;
            for (int i = 0; i < 3 && shown < 0; i++) if (!rewarded[i] && UnityEngine.Random.Range(0, 100) < 30) shown = i;
            string expected = shown < 0 ? "" : texts[shown];

            // Reseeding with the same seed makes BackwardState consume the same Range draws as the
            // prediction loop above, so its prompt must match the predicted text.
            UnityEngine.Random.seed = seed;
            GameStateMgr.inst.BackwardState(true);
            Assert.Equal(expected == "" ? "panel_lobby_home" : "panel_action_reward", World.Panels());
            Assert.Equal(expected, World.Labels("lbl_msg"));
            outcomes.Add(expected);
            // outcomes.Count already includes this outcome, so a prompt is cancelled only when it
            // is the very first outcome seen. Every later prompt gets OK and is marked rewarded on
            // the next line.
            if (expected != "") World.Tap("panel_action_reward", outcomes.Count > 1 ? "OnBtnOk" : "OnBtnCancel");
            if (expected != "" && outcomes.Count > 1) rewarded[shown] = true;
            Assert.Equal("panel_lobby_home", World.Panels());
            // The flags are compared position by position with the local array, in the order rate,
            // like, follow.
            Assert.Equal(rewarded, new[] { GlobalApp.inst.rewardedFirstRate, GlobalApp.inst.rewardedFacebookLike, GlobalApp.inst.rewardedTwitterFollow });

            // Another stage is started so that the next seed's BackwardState again leaves a stage.
            World.Tap("panel_lobby_home", "OnBtnStart");
            World.Wait(1f);
        }
        Assert.Equal(4, outcomes.Count);
    }

    [Fact]
    public void WinningTheLastBossRedirectsTheLobbyToTheEpilogueOnce()
    {
        World.BootToStage();
        // winLastBossStage is set before the stage is left, so the pop lands in StoryEndState with
        // the epilogue playlist. Home from there then reaches the lobby.
        GlobalApp.inst.winLastBossStage = true;
        GameStateMgr.inst.BackwardState(true);

        Assert.Equal(GAME_STATE_TYPE.StoryEndState, GameStateMgr.inst.CurState);
        Assert.Equal("panel_story_end", World.Panels());
        Assert.Equal("snd_bgm_epilogue", MasterAudio.playlistClip);

        World.Tap("panel_story_end", "OnBtnHome");
        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
        Assert.Equal("panel_lobby_home", World.Panels());
    }

    [Fact]
    public void UpgradeIsRefusedWithoutItsGoldElsePaidRebuildsThePlayerAndSubmitsTheLevel()
    {
        // With the boot gold the upgrade is refused and the level stays 1. After adding 210 gold,
        // the upgrade costs 200 of it, leaving 10, and raises the level to 2.
        World.BootToLobby();
        World.Tap("panel_lobby_home", "OnBtnUpgrade");
        Assert.Equal("Not enough gold.", World.Labels("lbl_msg"));
        Assert.Equal(1, GlobalApp.inst.userLevel);
        GlobalApp.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Gold, 210);

        // World.Output captures the log written during the tap. The log must name the level-2
        // achievement and report submitting level 2 while not signed in.
        string log = World.Output(() => World.Tap("panel_lobby_home", "OnBtnUpgrade"));

        Assert.Equal(10, GlobalApp.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold));
        Assert.Equal(2, GlobalApp.inst.userLevel);
        Assert.Equal("2", World.Labels("lbl_level"));
        Assert.Contains("achievement_user_level_2", log);
        Assert.Contains("level: 2, not signed in", log);
        // Exactly one active cha_player must remain under the hero map, so the player is rebuilt
        // and not duplicated.
        int n_players = 0;
        foreach (Transform t in MapMgr.inst.m_hero_map.transform) if (t.name == "cha_player" && t.gameObject.activeSelf) n_players++;
        Assert.Equal(1, n_players);
    }

    [Fact]
    public void StateStackPushesReentersWithoutASecondEntryAndPops()
    {
        // After BootToStage, pops go Stage, then Lobby, then Intro. ForwardState into StageState
        // while already in it advances the stage number to 2 without adding an entry, so one pop
        // reaches the lobby. A pop at the intro, the bottom of the stack, stays there.
        World.BootToStage();
        Assert.Equal(GAME_STATE_TYPE.StageState, GameStateMgr.inst.CurState);

        GameStateMgr.inst.ForwardState(GAME_STATE_TYPE.StageState, true);
        World.Wait(1f);
        Assert.Equal(2, (int)GlobalApp.inst.m_n_cur_stage_number);

        GameStateMgr.inst.BackwardState(true);
        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
        GameStateMgr.inst.BackwardState(true);
        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
        GameStateMgr.inst.BackwardState(true);
        Assert.Equal(GAME_STATE_TYPE.IntroState, GameStateMgr.inst.CurState);
    }

    [Fact]
    public void LocaleUsesTheSystemLanguageColumnElseEnglishElseTheKey()
    {
        // Lookups follow Application.systemLanguage. Korean and traditional Chinese get their own
        // text, Unknown falls back to English, and a key missing from the table comes back
        // unchanged.
        World.Boot();
        Assert.Equal("Watch a video for a reward!", LocaleMgr.inst.Get("GREAT_CHANCE"));
        Application.systemLanguage = SystemLanguage.Korean;
        Assert.Equal("동영상을 보고 보상을 받으세요!", LocaleMgr.inst.Get("GREAT_CHANCE"));
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        Assert.Equal("觀看影片獲得獎勵!", LocaleMgr.inst.Get("GREAT_CHANCE"));
        Application.systemLanguage = SystemLanguage.Unknown;
        Assert.Equal("Watch a video for a reward!", LocaleMgr.inst.Get("GREAT_CHANCE"));
        Assert.Equal("NO_SUCH_KEY", LocaleMgr.inst.Get("NO_SUCH_KEY"));
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the one engine world as the host does: boot through GlobalApp, frames, taps.
/// </summary>
static class World
{
    /// <summary>A fresh world booted to the intro, Random seeded.</summary>
    public static void Boot(int seed = 1)
    {
        Engine.Reset();
        UnityEngine.Random.seed = seed;
        Application.systemLanguage = SystemLanguage.English;
        Application.platform = RuntimePlatform.LinuxPlayer;
        new GameObject("GlobalApp").AddComponent<GlobalApp>();
        Engine.Run(0.1f);
    }

    /// <summary>Booted, prologue already seen, then Start on the intro: the lobby.</summary>
    public static void BootToLobby(int seed = 1)
    {
        Boot(seed);
        GlobalApp.inst.seenPrologueFirstPlay = true;
        Tap("panel_intro", "OnBtnStart");
    }

    /// <summary>From the lobby, Start: the stage after stage_before, loaded.</summary>
    public static StageState BootToStage(int stage_before = 0, int seed = 1)
    {
        BootToLobby(seed);
        GlobalApp.inst.m_n_cur_stage_number = stage_before;
        Tap("panel_lobby_home", "OnBtnStart");
        Engine.Run(1f);
        return UnityEngine.Object.FindObjectOfType<StageState>();
    }

    /// <summary>Sends the message to the active object of that name, then runs a frame.</summary>
    public static void Tap(string name, string message, object arg = null)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        go.SendMessage(message, arg);
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>The active panels under the GUI root, space separated.</summary>
    public static string Panels()
    {
        string s = "";
        foreach (Transform t in GuiMgr.inst.transform)
        {
            if (t.gameObject.activeSelf && (t.name.StartsWith("panel_") || t.name.StartsWith("popup_"))) s += (s.Length > 0 ? " " : "") + t.name;
        }
        return s;
    }

    /// <summary>The texts of the active labels of that name.</summary>
    public static string Labels(string name)
    {
        string s = "";
        foreach (UILabel lbl in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (lbl.name == name && lbl.gameObject.activeInHierarchy) s += (s.Length > 0 ? "|" : "") + lbl.text;
        }
        return s;
    }

    /// <summary>What the action wrote to standard output.</summary>
    public static string Output(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        try { act(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }
}

// Stand-in for MasterAudio (the sound package). Sound is a device: this plays nothing. It keeps
// what plays, the playlist clip, volumes, fades and mutes so they can be read back, and logs each
// call. Every sound stands on the one effect bus. Written for this project from its callers.
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio
{
    public static List<string> playingSounds = new List<string>();
    public static List<string> pausedSounds = new List<string>();
    public static string playlistClip;
    static float s_f_playlist_volume = 1f;
    static float s_f_fade_from = 1f, s_f_fade_to = 1f, s_f_fade_start, s_f_fade_time;
    static bool s_b_playlists_muted;
    static Dictionary<string, float> s_d_bus_volumes = new Dictionary<string, float>();
    static List<string> s_l_muted_buses = new List<string>();

    public static void ResetState()
    {
        playingSounds.Clear();
        pausedSounds.Clear();
        playlistClip = null;
        s_f_playlist_volume = 1f;
        s_f_fade_from = s_f_fade_to = 1f;
        s_f_fade_time = 0f;
        s_b_playlists_muted = false;
        s_d_bus_volumes.Clear();
        s_l_muted_buses.Clear();
    }

    static void Play(string sType, float delay)
    {
        Debug.Log("MasterAudio: play " + sType + (delay > 0f ? " after " + delay : ""));
        if (delay > 0f) Engine.Schedule(delay, () => playingSounds.Add(sType));
        else playingSounds.Add(sType);
    }

    /// <summary>
    /// Volume percentage and pitch are ignored in this stub, which records only the name, whereas
    /// MasterAudio applies both to the voice it plays.
    /// </summary>
    public static void PlaySound(string sType, float volumePercentage = 1f, float pitch = 1f, float delaySoundTime = 0f)
    {
        Play(sType, delaySoundTime);
    }

    /// <summary>
    /// The source transform and, in the next method, the source position are not used here, whereas
    /// MasterAudio places the 3D sound there.
    /// </summary>
    public static void PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float pitch = 1f, float delaySoundTime = 0f)
    {
        Play(sType, delaySoundTime);
    }

    public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float pitch = 1f, float delaySoundTime = 0f)
    {
        Play(sType, delaySoundTime);
    }

    public static void PauseSoundGroup(string sType)
    {
        Debug.Log("MasterAudio: pause " + sType);
        if (playingSounds.Contains(sType)) pausedSounds.Add(sType);
    }

    public static void StopAllOfSound(string sType)
    {
        Debug.Log("MasterAudio: stop " + sType);
        playingSounds.RemoveAll(s => s == sType);
        pausedSounds.RemoveAll(s => s == sType);
    }

    public static void TriggerPlaylistClip(string clipName)
    {
        Debug.Log("MasterAudio: playlist " + clipName);
        playlistClip = clipName;
    }

    public static void StopPlaylist()
    {
        Debug.Log("MasterAudio: stop playlist");
        playlistClip = null;
    }

    /// <summary>The playlists' own volume goes linearly to the target over the fade time.</summary>
    public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
    {
        Debug.Log("MasterAudio: fade playlists to " + targetVolume + " over " + fadeTime);
        s_f_fade_from = PlaylistsVolume;
        s_f_fade_to = targetVolume;
        s_f_fade_start = Time.time;
        s_f_fade_time = fadeTime;
    }

    public static float PlaylistsVolume
    {
        get { return s_f_fade_from + (s_f_fade_to - s_f_fade_from) * (s_f_fade_time <= 0f ? 1f : Mathf.Clamp01((Time.time - s_f_fade_start) / s_f_fade_time)); }
    }

    /// <summary>
    /// The bus name is ignored, so every playing and paused sound is dropped, whereas MasterAudio
    /// stops only the sounds routed to the named bus.
    /// </summary>
    public static void StopBus(string busName)
    {
        Debug.Log("MasterAudio: stop bus " + busName);
        playingSounds.Clear();
        pausedSounds.Clear();
    }

    public static void SetBusVolumeByName(string busName, float newVolume)
    {
        Debug.Log("MasterAudio: bus " + busName + " volume " + newVolume);
        s_d_bus_volumes[busName] = newVolume;
    }

    public static float GetBusVolume(string busName)
    {
        float v;
        return s_d_bus_volumes.TryGetValue(busName, out v) ? v : 1f;
    }

    public static void MuteBus(string busName)
    {
        Debug.Log("MasterAudio: mute bus " + busName);
        if (!s_l_muted_buses.Contains(busName)) s_l_muted_buses.Add(busName);
    }

    public static void UnmuteBus(string busName)
    {
        Debug.Log("MasterAudio: unmute bus " + busName);
        s_l_muted_buses.Remove(busName);
    }

    public static bool IsBusMuted(string busName)
    {
        return s_l_muted_buses.Contains(busName);
    }

    public static float PlaylistMasterVolume
    {
        get { return s_f_playlist_volume; }
        set { Debug.Log("MasterAudio: playlist volume " + value); s_f_playlist_volume = value; }
    }

    public static bool PlaylistsMuted
    {
        get { return s_b_playlists_muted; }
        set { Debug.Log("MasterAudio: playlists muted " + value); s_b_playlists_muted = value; }
    }
}

/*
 * A wrapper over MasterAudio. Sound effects play by name, either following a transform or at a
 * fixed point, while background music goes through playlists. Effect volume, mute and stop act on
 * the bus named EFX_BUS_NAME. Each play method uses the delayed overload only when the delay is
 * positive, and Close stops both the playlist and that bus.
 */
using UnityEngine;
using System.Collections;

public class SoundMgr : SingleTon<SoundMgr> {

	private const string EFX_BUS_NAME = "bus_efx";

	public void PlaySound3DAtTransform(string str_snd_name, Transform tf_src, float f_delay = 0)
	{
		if (f_delay > 0)
		{
			// The two 1f values fill the arguments that come before the delay.
			MasterAudio.PlaySound3DFollowTransform(	str_snd_name, tf_src, 1f, 1f, f_delay);
		}
		else
		{
			MasterAudio.PlaySound3DFollowTransform(	str_snd_name, tf_src, 1f);
		}
	}

	public void PlaySound3DAtVector(string str_snd_name, Vector3 v_pos, float f_delay = 0)
	{
		if (f_delay > 0)
		{
			MasterAudio.PlaySound3DAtVector3(str_snd_name, v_pos, 1f, 1f, f_delay);
		}
		else
		{
			MasterAudio.PlaySound3DAtVector3(str_snd_name, v_pos, 1f );
		}
	}

	public void PlaySound(string str_snd_name, float f_delay = 0)
	{
		if (f_delay > 0)
		{
			MasterAudio.PlaySound(str_snd_name, 1f, 1f, f_delay);
		}
		else
		{
			MasterAudio.PlaySound(str_snd_name);
		}
	}

	public void PauseSound (string str_snd_name)
	{
		MasterAudio.PauseSoundGroup (str_snd_name);
	}

	public void StopSound (string str_snd_name)
	{
		MasterAudio.StopAllOfSound (str_snd_name);
	}

	IEnumerator CoPlayBgm(string str_snd_name, float f_delay)
	{
		if (f_delay > 0)
		{
			// With a delay of zero or less the clip is triggered at once, inside the same
			// StartCoroutine call.
			yield return new WaitForSeconds(f_delay);
		}

		MasterAudio.TriggerPlaylistClip(str_snd_name);
	}

	public void PlayBgm (string str_snd_name, float f_delay = 0f)
	{
		// The coroutine runs on this component, so a pending delayed start is lost if its
		// GameObject is deactivated or destroyed first.
		StartCoroutine(CoPlayBgm(str_snd_name, f_delay));
	}

	public void StopBgm ()
	{
		MasterAudio.StopPlaylist();
	}

	public void FadeOutBgm (float f_fade_time = 1f)
	{
		// Only the volume is faded; the playlist keeps running.
		MasterAudio.FadeAllPlaylistsToVolume(0f, f_fade_time);
	}

	public void Close ()
	{
		MasterAudio.StopPlaylist();
		MasterAudio.StopBus(EFX_BUS_NAME);
	}

	public void SetSoundVolume(float f_value)
	{
		MasterAudio.SetBusVolumeByName(EFX_BUS_NAME, f_value);
		Debug.Log("SetSoundVolume, value: " + f_value);
	}
	
	public void SetBgmVolume(float f_value)
	{
		MasterAudio.PlaylistMasterVolume = f_value;
	}

	public void SetSoundOn(bool b_on)
	{
		if (b_on)
		{
			MasterAudio.UnmuteBus(EFX_BUS_NAME);
		}
		else
		{
			MasterAudio.MuteBus(EFX_BUS_NAME);
		}
	}
	
	public void SetBgmOn(bool b_on)
	{
		// The value is inverted: passing false mutes the playlists.
		MasterAudio.PlaylistsMuted = !b_on;
	}
}

// Stands in for the audio toolkit (AudioController, AudioObject, AudioItem): it keeps what plays and the
// volumes in memory and makes no sound. With no clips, a sound ends once its delay has passed; music and
// ambience loop until stopped.
using System.Collections.Generic;
using UnityEngine;

public class AudioItem
{
	public enum LoopMode
	{
		None,
		LoopSubitem
	}

	public LoopMode Loop;
	public int loopSequenceCount;
}

public class AudioSubItem
{
	public int _subItemID;
}

/// <summary>One playing instance of an audio id, on its own GameObject.</summary>
public class AudioObject : MonoBehaviour
{
	public delegate void AudioEventDelegate(AudioObject audioObject);

	public AudioEventDelegate completelyPlayedDelegate;

	private bool m_Playing;
	private bool m_Paused;

	public string audioID { get; private set; }
	public float volume { get; set; }
	public AudioItem audioItem { get; private set; }
	public AudioSubItem subItem { get; private set; }
	public double startedPlayingAtTime { get; private set; }

	/// <summary>There is no clip, so nothing is left to play once started.</summary>
	public float timeUntilEnd
	{
		get { return 0f; }
	}

	internal static AudioObject Create(string aAudioID, float aVolume, float aDelay, AudioItem.LoopMode aLoop)
	{
		GameObject lGameObject = new GameObject("AudioObject " + aAudioID);
		// Like the controller that owns them, playing objects outlive scene changes.
		DontDestroyOnLoad(lGameObject);
		AudioObject lObject = lGameObject.AddComponent<AudioObject>();
		lObject.audioID = aAudioID;
		lObject.volume = aVolume;
		lObject.audioItem = new AudioItem { Loop = aLoop };
		lObject.subItem = new AudioSubItem();
		lObject.Play(aDelay);
		return lObject;
	}

	public void Play(float aDelay)
	{
		startedPlayingAtTime = AudioController.systemTime + aDelay;
		m_Playing = true;
		m_Paused = false;
	}

	public void Stop(float aFadeOutLength = 0f, float aStartToFadeTime = 0f)
	{
		if (!m_Playing)
		{
			return;
		}
		m_Playing = false;
		AudioController.Forget(this);
		Destroy(gameObject);
	}

	public void Pause(float aFadeOutTime = 0f)
	{
		m_Paused = m_Playing;
	}

	public void Unpause(float aFadeInTime = 0f)
	{
		m_Paused = false;
	}

	public bool IsPaused(bool returnTrueIfStillFadingOut = true)
	{
		return m_Paused;
	}

	public bool IsPlaying()
	{
		return m_Playing && !m_Paused;
	}

	private void Update()
	{
		if (m_Playing && !m_Paused && audioItem.Loop == AudioItem.LoopMode.None && AudioController.systemTime >= startedPlayingAtTime)
		{
			Stop();
			if (completelyPlayedDelegate != null)
			{
				completelyPlayedDelegate(this);
			}
		}
	}
}

public static class AudioController
{
	private static readonly List<AudioObject> s_Objects = new List<AudioObject>();
	private static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();
	private static AudioObject s_Music;
	private static AudioObject s_Ambience;
	private static float s_GlobalVolume = 1f;
	private static bool s_MusicEnabled = true;
	private static bool s_AmbienceEnabled = true;
	private static bool s_SoundMuted;

	public static double systemTime
	{
		get { return Time.realtimeSinceStartup; }
	}

	/// <summary>Returns null while sounds are muted.</summary>
	public static AudioObject Play(string audioID, float volume, float delay, float startTime)
	{
		return s_SoundMuted ? null : Track(AudioObject.Create(audioID, volume, delay, AudioItem.LoopMode.None));
	}

	/// <summary>Replaces the current music; returns null while music is disabled.</summary>
	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		return PlayLoop(ref s_Music, s_MusicEnabled, audioID, volume, delay);
	}

	/// <summary>Replaces the current ambience; returns null while ambience is disabled.</summary>
	public static AudioObject PlayAmbienceSound(string audioID, float volume, float delay, float startTime)
	{
		return PlayLoop(ref s_Ambience, s_AmbienceEnabled, audioID, volume, delay);
	}

	public static AudioObject GetCurrentMusic()
	{
		return s_Music != null ? s_Music : null;
	}

	public static AudioObject GetCurrentAmbienceSound()
	{
		return s_Ambience != null ? s_Ambience : null;
	}

	public static bool StopMusic(float fadeOut)
	{
		return StopCurrent(GetCurrentMusic());
	}

	public static bool StopAmbienceSound(float fadeOut)
	{
		return StopCurrent(GetCurrentAmbienceSound());
	}

	public static bool PauseMusic(float fadeOut)
	{
		return PauseCurrent(GetCurrentMusic(), true);
	}

	public static bool UnpauseMusic(float fadeIn)
	{
		return PauseCurrent(GetCurrentMusic(), false);
	}

	public static bool PauseAmbienceSound(float fadeOut)
	{
		return PauseCurrent(GetCurrentAmbienceSound(), true);
	}

	public static bool UnpauseAmbienceSound(float fadeIn)
	{
		return PauseCurrent(GetCurrentAmbienceSound(), false);
	}

	public static bool IsMusicPaused()
	{
		return GetCurrentMusic() != null && s_Music.IsPaused();
	}

	public static bool IsAmbienceSoundPaused()
	{
		return GetCurrentAmbienceSound() != null && s_Ambience.IsPaused();
	}

	public static void PauseAll(float fadeOut)
	{
		foreach (AudioObject lObject in Alive())
		{
			lObject.Pause(fadeOut);
		}
	}

	public static void UnpauseAll(float fadeIn)
	{
		foreach (AudioObject lObject in Alive())
		{
			lObject.Unpause(fadeIn);
		}
	}

	public static void Stop(string audioID, float fadeOutLength)
	{
		foreach (AudioObject lObject in GetPlayingAudioObjects(audioID, true))
		{
			lObject.Stop();
		}
	}

	public static bool IsPlaying(string audioID)
	{
		return GetPlayingAudioObjects(audioID, false).Count > 0;
	}

	public static List<AudioObject> GetPlayingAudioObjects(string audioID, bool includePausedAudio)
	{
		return Alive().FindAll(o => o.audioID == audioID && (includePausedAudio || !o.IsPaused()));
	}

	public static void EnableMusic(bool enabled)
	{
		s_MusicEnabled = enabled;
		if (!enabled)
		{
			StopMusic(0f);
		}
	}

	public static void EnableAmbienceSound(bool enabled)
	{
		s_AmbienceEnabled = enabled;
		if (!enabled)
		{
			StopAmbienceSound(0f);
		}
	}

	/// <summary>While muted, Play starts nothing; music and ambience are not affected.</summary>
	public static void MuteSound(bool mute)
	{
		s_SoundMuted = mute;
	}

	public static float GetCategoryVolume(string name)
	{
		float lVolume;
		return s_CategoryVolumes.TryGetValue(name, out lVolume) ? lVolume : 1f;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		s_CategoryVolumes[name] = volume;
	}

	public static float GetGlobalVolume()
	{
		return s_GlobalVolume;
	}

	public static void SetGlobalVolume(float volume)
	{
		s_GlobalVolume = volume;
	}

	/// <summary>Called when an object stops (it is destroyed only at the end of the frame).</summary>
	internal static void Forget(AudioObject aObject)
	{
		s_Objects.Remove(aObject);
		if (ReferenceEquals(aObject, s_Music))
		{
			s_Music = null;
		}
		if (ReferenceEquals(aObject, s_Ambience))
		{
			s_Ambience = null;
		}
	}

	private static AudioObject Track(AudioObject aObject)
	{
		s_Objects.Add(aObject);
		return aObject;
	}

	/// <summary>The objects still alive (a scene change may have destroyed some).</summary>
	private static List<AudioObject> Alive()
	{
		s_Objects.RemoveAll(o => o == null);
		return new List<AudioObject>(s_Objects);
	}

	/// <summary>Stops aCurrent (music or ambience) and, when enabled, starts aAudioID looping in its place.</summary>
	private static AudioObject PlayLoop(ref AudioObject aCurrent, bool aEnabled, string aAudioID, float aVolume, float aDelay)
	{
		StopCurrent(aCurrent);
		aCurrent = aEnabled ? Track(AudioObject.Create(aAudioID, aVolume, aDelay, AudioItem.LoopMode.LoopSubitem)) : null;
		return aCurrent;
	}

	private static bool StopCurrent(AudioObject aObject)
	{
		if (aObject == null)
		{
			return false;
		}
		aObject.Stop();
		return true;
	}

	private static bool PauseCurrent(AudioObject aObject, bool aPause)
	{
		if (aObject == null || aObject.IsPaused() == aPause)
		{
			return false;
		}
		if (aPause)
		{
			aObject.Pause();
		}
		else
		{
			aObject.Unpause();
		}
		return true;
	}
}

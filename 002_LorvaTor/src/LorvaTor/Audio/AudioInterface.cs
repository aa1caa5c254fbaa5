using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using LorvaTor.Audio;

namespace LorvaTor.Audio
{
	/// <summary>
	/// Static facade over AudioController; every call forwards to it, and only
	/// PauseAllAudio/ResumeAllAudio keep state here (IsAudioPaused).
	/// </summary>
	public static class AudioInterface
	{
		/// <summary>
		/// Wraps one playing AudioObject so callers get IAudioObj and a CompletelyPlayed event;
		/// every member assumes the wrapped object is not null.
		/// </summary>
		private class AudioObj : IAudioObj
		{
			AudioObject m_AudioObject;
			public event System.Action<IAudioObj> CompletelyPlayed;

			public string AudioID {
				get { return m_AudioObject.audioID; }
			}
			/// <summary>
			/// Only checks the reference held here; it says nothing about whether the sound is
			/// still playing.
			/// </summary>
			public bool IsValid { get { return m_AudioObject != null; } }

			public float Volume
			{
				set
				{
					m_AudioObject.volume = value;
				}
				get
				{
					return m_AudioObject.volume;
				}
			}
			public void Play (float aDelay=0)
			{
				m_AudioObject.Play(aDelay);
			}
			public void Stop ()
			{
				m_AudioObject.Stop();
			}
			public void Stop (float aFadeOutLength)
			{
				m_AudioObject.Stop(aFadeOutLength);
			}
			public void Stop (float aFadeOutLength, float aStartToFadeTime)
			{
				m_AudioObject.Stop(aFadeOutLength, aStartToFadeTime);
			}
			public void Pause ()
			{
				m_AudioObject.Pause();
			}
			public void Pause(float aFadeOutTime)
			{
				m_AudioObject.Pause(aFadeOutTime);
			}
			public void Resume (float aFadeInTime)
			{
				m_AudioObject.Unpause(aFadeInTime);
			}
			public bool IsPaused ()
			{
				return m_AudioObject.IsPaused(true);
			}
			public bool IsLooping ()
			{
				// LoopSubitem always counts as looping and None never does; any other mode depends
				// on loopSequenceCount below.
				AudioItem.LoopMode loopingMode = m_AudioObject.audioItem.Loop;
				if (loopingMode == AudioItem.LoopMode.LoopSubitem) return true;
				if (loopingMode == AudioItem.LoopMode.None) return false;

				// if we don't want to have the sound looped but for some reason it has a loopSequenceCount
				// of 0 it makes sense to consider it a looping sound
				if (m_AudioObject.audioItem.loopSequenceCount == 0) return true; 

				return false;
			}
			public bool IsWaitingToPlay ()
			{
				// A start time later than the current system time means a delay from Play is still
				// pending.
				return  m_AudioObject.startedPlayingAtTime - AudioController.systemTime > 0;
			}
			public float GetRemainingPlayTime ()
			{
				// Clamped at 0 so a sound that has already started adds no negative wait. Example:
				// starting in 0.5s with 2s to its end gives 2.5s; already playing with 2s left
				// gives 2s.
				float timeUntilStart = (float)Math.Max(m_AudioObject.startedPlayingAtTime - AudioController.systemTime, 0);
				return m_AudioObject.timeUntilEnd + timeUntilStart;
			}
			public bool IsPlaying ()
			{
				return m_AudioObject.IsPlaying();
			}
            /// <summary>
            /// Raises CompletelyPlayed once, then unhooks itself so later completions of the same
            /// AudioObject do not call this wrapper again.
            /// </summary>
            private void OnSoundCompleted(AudioObject aCompleted)
            {
                if (CompletelyPlayed != null)
                {
                    CompletelyPlayed(this);
                }
                m_AudioObject.completelyPlayedDelegate -= OnSoundCompleted;
            }

			public AudioObj(AudioObject aObj)
			{
				m_AudioObject = aObj;
				// Appends to an existing delegate instead of replacing it, so a callback set
				// earlier (as PlaySound does) still runs.
				if (aObj.completelyPlayedDelegate == null)
				{
					aObj.completelyPlayedDelegate = new AudioObject.AudioEventDelegate(OnSoundCompleted);
				}
				else aObj.completelyPlayedDelegate += OnSoundCompleted;
			}
		}

		/// <summary>
		/// If the audio have been paused with PauseAllAudio()
		/// </summary>
		public static bool IsAudioPaused { get; private set; }

        /// <summary>
        /// Resume all the audio playing in the game. use aFadeIn to control how soon it fades back.
        /// </summary>
        /// <param name="aFadeIn"></param>
        public static void ResumeAllAudio(float aFadeIn = 0)
        {
            AudioController.UnpauseAll(aFadeIn);
            // The flag is set after the controller call, so it only tracks calls made through this
            // class.
            IsAudioPaused = false;
        }

        /// <summary>
        /// Pause all the audio playing in the game. use aFadeOut to fade it slowly.
        /// </summary>
        /// <param name="aFadeOut"></param>
        public static void PauseAllAudio(float aFadeOut = 0)
        {
            AudioController.PauseAll(aFadeOut);
            IsAudioPaused = true;
        }

		/// <summary>
		/// Plays a music given its ID and returns an IAudioObj object associated with its playing instance.
		/// If another music is already playing, it should be stopped first with a call to StopMusic
		/// </summary>
		/// <param name="aAudioId"></param>
		/// <param name="aVolume"></param>
		/// <param name="aDelay"></param>
		/// <param name="aStartTime"></param>
		public static IAudioObj PlayMusic(string aAudioId, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0)
		{
			AudioObject music = AudioController.PlayMusic(aAudioId, aVolume, aDelay, aStartTime);
			if (music == null) return null;
			return new AudioObj(music);
		}

        /// <summary>
        /// Returns whether any music is currently playing
        /// </summary>
        public static bool IsMusicPlaying()
        {
            return AudioController.GetCurrentMusic() != null;
        }

        /// <summary>
        /// Returns whether the music with given ID is currently playing
        /// </summary>
        /// <param name="aMusicID"></param>
        /// <returns></returns>
        public static bool IsMusicPlaying(string aMusicID)
        {
            return AudioController.GetCurrentMusic() != null && AudioController.GetCurrentMusic().audioID.Equals(aMusicID);
        }

        /// <summary>
        /// Stops the currently playing music.
        /// </summary>
        /// <param name="aFadeOut"></param>
        public static void StopMusic(float aFadeOut=0.0f)
		{
			// The fade is passed straight through; a false result only logs a warning and never
			// throws.
			bool isMusicStopped = AudioController.StopMusic(aFadeOut);
			if (!isMusicStopped) Debug.LogWarning("Stop Music was called but no music was playing");
		}

		/// <summary>
		/// Resumes the currently paused music with given fade in length
		/// </summary>
		/// <param name="fadeIn"></param>
		public static void ResumeMusic (float fadeIn = 0.0f)
		{
			bool isMusicUnpaused = AudioController.UnpauseMusic(fadeIn);
			if (!isMusicUnpaused) Debug.LogWarning("Resume Music was called but no music was paused");
		}

		/// <summary>
		/// Pauses the currently playing music with given fade out length
		/// </summary>
		/// <param name="fadeOut"></param>
		public static void PauseMusic (float fadeOut = 0.0f)
		{
			bool wasMusicPaused = AudioController.PauseMusic(fadeOut);
			// This warning reuses the Resume wording even though it is reached from PauseMusic.
			if (!wasMusicPaused) Debug.LogWarning("Resume Music was called but no music was paused");
		}


		/// <summary>
		/// Returns whether the music was paused
		/// </summary>
		/// <returns></returns>
		public static bool IsMusicPaused ()
		{
			return AudioController.IsMusicPaused();
		}


		/// <summary>
		/// Plays a background loop given its ID and returns an IAudioObj object associated with its playing instance.
		/// there can only be one background sound playing at the time. PlayAmbience will stop any other music that's playing
		/// that means the sound must be stopped first.
		/// </summary>
		/// <param name="audioID"></param>
		/// <param name="volume"></param>
		/// <param name="delay"></param>
		/// <param name="startTime"></param>
		public static IAudioObj PlayAmbience(string audioID, float volume = 1.0f, float delay = 0.0f, float startTime = 0)
		{
			AudioObject ambience = AudioController.PlayAmbienceSound(audioID, volume, delay, startTime);
			if (ambience == null) return null;
			return new AudioObj(ambience);
		}

		/// <summary>
		/// Stops the currently playing background sound
		/// </summary>
		/// <param name="fadeOut"></param>
		public static void StopAmbience(float fadeOut = 0.0f)
		{
			bool isAmbienceStopped = AudioController.StopAmbienceSound(fadeOut);
			if (!isAmbienceStopped) Debug.LogWarning("Stop Ambience was called but no ambience sound was playing");
		}

		/// <summary>
		/// Resumes the currently paused background sound with given fade in length
		/// </summary>
		/// <param name="fadeIn"></param>
		public static void ResumeAmbience (float fadeIn = 0.0f)
		{
			bool isAmbienceUnpaused = AudioController.UnpauseAmbienceSound(fadeIn);
			if (!isAmbienceUnpaused) Debug.LogWarning("Resume Ambience was called but no ambience sound was paused");
		}

		/// <summary>
		/// Pauses the currently playing background sound with given fade out length
		/// </summary>
		/// <param name="fadeOut"></param>
		public static void PauseAmbience (float fadeOut = 0.0f)
		{
			bool wasAmbiencePaused = AudioController.PauseAmbienceSound(fadeOut);
			// This warning reuses the Resume wording even though it is reached from PauseAmbience.
			if (!wasAmbiencePaused) Debug.LogWarning("Resume Ambience was called but no ambience sound was paused");
		}

		/// <summary>
		/// Returns whether the background sound was paused
		/// </summary>
		/// <returns></returns>
		public static bool IsAmbiencePaused ()
		{
			return AudioController.IsAmbienceSoundPaused();
		}

        /// <summary>
        /// Returns whether any ambiance sound is currently playing
        /// </summary>
        public static bool IsAmbiencePlaying()
        {
            AudioObject ambience = AudioController.GetCurrentAmbienceSound();
            // A paused ambience counts as not playing here, unlike IsMusicPlaying, which only
            // checks that a current music exists.
            return ambience != null && !ambience.IsPaused(true) ;
        }

        /// <summary>
        /// Returns whether the ambiance sound with given ID is currently playing
        /// </summary>
        /// <param name="aAmbianceID"></param>
        /// <returns></returns>
        public static bool IsAmbiencePlaying(string aAmbianceID)
        {
            AudioObject ambience = AudioController.GetCurrentAmbienceSound();
            return ambience != null && !ambience.IsPaused(true) && ambience.audioID.Equals(aAmbianceID);
        }

		/// <summary>
		/// Plays a sound given its ID and returns an IAudioObj object associated with its playing instance.
		/// Multiple sounds can be played in parallel.
		/// </summary>
		/// <param name="aAudioID"></param>
		/// <param name="aVolume"></param>
		/// <param name="aDelay"></param>
		/// <param name="aStartTime"></param>
		public static IAudioObj PlaySound(string aAudioID
										, float aVolume = 1.0f
										, float aDelay = 0.0f, float aStartTime = 0, System.Action<string> aCompletelyPlayedCallback = null)
		{
			AudioObject soundObj = AudioController.Play(aAudioID, aVolume, aDelay, aStartTime);
			if (soundObj == null) return null;
			if (aCompletelyPlayedCallback != null)
			{
				// Set before the wrapper is built so the AudioObj constructor appends its handler
				// and both run on completion.
				soundObj.completelyPlayedDelegate = (completedSound) =>
				{
					aCompletelyPlayedCallback(completedSound.audioID);
				};
			}
			return new AudioObj(soundObj);
		}

		/// <summary>
		/// Pauses all sounds associated with given ID.
		/// </summary>
		/// <param name="aAudioId"></param>
		public static void PauseSound(string aAudioId)
		{
			// The false argument leaves paused instances out of the list, so pausing twice does
			// not touch them again.
			List<AudioObject> aPlaying = AudioController.GetPlayingAudioObjects(aAudioId, false);
			for (int i = 0; i < aPlaying.Count; i++)
			{
				aPlaying[i].Pause();
			}
		}


		/// <summary>
		/// Resumes all paused sounds associated with given ID.
		/// </summary>
		/// <param name="aAudioId"></param>
		public static void ResumeSound(string aAudioId)
		{
			// Asks for paused instances too, then unpauses only the ones that are actually paused.
			List<AudioObject> aPlaying = AudioController.GetPlayingAudioObjects(aAudioId, true);
			for (int i = 0; i < aPlaying.Count; i++)
			{
				if (aPlaying[i].IsPaused(true))
				{
					aPlaying[i].Unpause();
				}
			}
		}

		/// <summary>
		/// Stops a sound by ID, with an optional fade out length. The AudioItem associated with the sound
		/// determines how it gets stopped by default (timestretch, instant cut, fade out...). Passing a fade
		/// out value overrides the method and uses a regular fade out.
		/// </summary>
		/// <param name="audioID"></param>
		/// <param name="fadeOutLength"></param>
		public static void StopSound(string audioID, float fadeOutLength = -1)
		{
			// The default of -1 lets the AudioItem's own stop behaviour apply; any other value
			// requests a plain fade out.
			AudioController.Stop(audioID, fadeOutLength);
		}

		/// <summary>
		/// Returns whether sound with given ID is being played.
		/// </summary>
		/// <param name="audioID"></param>
		public static bool IsPlaying (string audioID)
		{
			return AudioController.IsPlaying(audioID);
		}

		/// <summary>
		/// Enables playing of music
		/// </summary>
		public static void EnableMusic()
		{
			AudioController.EnableMusic(true);
		}

		/// <summary>
		/// Disables playing of music
		/// </summary>
		public static void DisableMusic()
		{
			AudioController.EnableMusic(false);
		}

		/// <summary>
		/// Enables playing of ambience
		/// </summary>
		public static void EnableAmbience()
		{
			AudioController.EnableAmbienceSound(true);
		}

		/// <summary>
		/// Disables playing of ambience
		/// </summary>
		public static void DisableAmbience()
		{
			AudioController.EnableAmbienceSound(false);
		}

		/// <summary>
		/// Mutes all sounds
		/// </summary>
		public static void MuteSounds ()
		{
			AudioController.MuteSound(true);
		}

		/// <summary>
		/// Unmutes all sounds
		/// </summary>
		public static void UnmuteSounds()
		{
			AudioController.MuteSound(false);
		}

		/// <summary>
		/// Changes the volume of all audio item currently playing with given filename. If sub item id is -1,
		/// The volume is applied to all sub item of the AudioItem currently playing. Otherwise only
		/// the required sub item volume is changed.
		/// </summary>
		/// <param name="aAudioFileName"></param>
		/// <param name="aVolume"></param>
		/// <param name="aSubItemID"></param>
		public static void ChangePlayingItemVolume(string aAudioFileName, float aVolume, int aSubItemID = -1)
		{
			// The value is clamped to [0,1] here, while category and global volume are passed to
			// the controller as given.
			float volume = AdjustingVolume(aVolume);
			// -1 is the sentinel for every sub item; any other value must match the sub item's
			// _subItemID.
			bool allSubitems = aSubItemID == -1;
			List<AudioObject> aPlaying = AudioController.GetPlayingAudioObjects(aAudioFileName, false);
			for (int i = 0; i < aPlaying.Count; i++)
			{
				if (allSubitems || aPlaying[i].subItem._subItemID == aSubItemID)
				{
					aPlaying[i].volume = volume;
				}
			}
		}

		/// <summary>
		/// Changes the volume of given category
		/// </summary>
		/// <param name="aName"></param>
		/// <param name="aVolume"></param>
		public static void ChangeCategoryVolume(string aName, float aVolume)
		{
			AudioController.SetCategoryVolume(aName, aVolume);
		}

		/// <summary>
		/// Returns volume of category with given ID
		/// </summary>
		/// <param name="aName"></param>
		/// <returns></returns>
		public static float GetCategoryVolume(string aName)
		{
			return AudioController.GetCategoryVolume(aName);
		}

		/// <summary>
		/// Changes broad volume of the game
		/// </summary>
		/// <param name="aVolume"></param>
		public static void ChangeGlobalVolume(float aVolume)
		{
			AudioController.SetGlobalVolume(aVolume);
		}

		/// <summary>
		/// Returns the broad volume of the game
		/// </summary>
		/// <returns></returns>
		public static float GetGlobalVolume()
		{
			return AudioController.GetGlobalVolume();
		}

		/// <summary>
		/// Clamps to the range 0..1, for example -0.2 gives 0 and 1.5 gives 1.
		/// </summary>
		private static float AdjustingVolume(float aValue)
		{
			if (aValue < 0) return 0;
			if (aValue > 1) return 1;
			return aValue;
		}
	}
}

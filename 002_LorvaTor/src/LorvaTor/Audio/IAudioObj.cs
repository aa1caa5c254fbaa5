using System;

namespace LorvaTor.Audio
{
	/// <summary>
	/// Handle on one playing sound, music or ambience, as returned by AudioInterface.
	/// </summary>
	public interface IAudioObj
	{
		event Action<IAudioObj> CompletelyPlayed;
		string AudioID { get; }
		bool IsValid { get; }
		float Volume { get; set; }
		void Play(float aDelay = 0);
		void Stop();
		void Stop(float aFadeOutLength);
		void Stop(float aFadeOutLength, float aStartToFadeTime);
		void Pause();
		void Pause(float aFadeOutTime);
		void Resume(float aFadeInTime);
		bool IsPaused();
		bool IsLooping();
		bool IsWaitingToPlay();
		float GetRemainingPlayTime();
		bool IsPlaying();
	}
}

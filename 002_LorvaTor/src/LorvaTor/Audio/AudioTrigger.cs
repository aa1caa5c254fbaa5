/*
 * Component that plays a configured sound, music or ambience ID through AudioInterface when the
 * Button on the same object is clicked. Start adds the click listener unless the button already
 * has a persistent TriggerSound listener set in the Inspector, so the sound does not fire twice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace LorvaTor.Audio
{
    public class AudioTrigger : MonoBehaviour
    {
        [SerializeField]
        private EAudioType SoundCategory;

        [SerializeField]
        private string AudioID;

        [SerializeField]
        private bool StopPreviousSound = true;

        public enum EAudioType
        {
            Sound,
            Music,
            Ambience
        }

        public void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                int persistentCount = button.onClick.GetPersistentEventCount();
                for (int i = 0; i < persistentCount; i++)
                {
                    if (button.onClick.GetPersistentMethodName(i).Equals("TriggerSound"))
                    {
                        return;
                    }
                }
                button.onClick.AddListener(TriggerSound);
            }
        }

        private void TriggerSound()
        {
            // An empty ID makes the trigger do nothing.
            if (string.IsNullOrEmpty(AudioID))
            {
                return;
            }

            switch (SoundCategory)
            {
                case EAudioType.Sound: PlaySound(); break;
                case EAudioType.Music: PlayMusic(); break;
                case EAudioType.Ambience: PlayAmbience(); break;
            }
        }

        private void PlaySound()
        {
            AudioInterface.PlaySound(AudioID, 1, 0, 0);
        }

        private void PlayMusic()
        {
            // Music is stopped first only when this same ID is playing and StopPreviousSound is
            // set; otherwise PlayMusic is called without stopping anything.
            if (AudioInterface.IsMusicPlaying(AudioID) && StopPreviousSound)
            {
                AudioInterface.StopMusic(0);
            }
            AudioInterface.PlayMusic(AudioID, 1, 0, 0);
        }

        private void PlayAmbience()
        {
            // Same rule as music: ambience with this ID is stopped before it is played again.
            if (AudioInterface.IsAmbiencePlaying(AudioID) && StopPreviousSound)
            {
                AudioInterface.StopAmbience(0);
            }
            AudioInterface.PlayAmbience(AudioID, 1, 0, 0);
        }
    }
}

/*
 * Tutorial dependency that is met once the game flow reports an ended event whose name equals the
 * configured EEventType, or any ended event when that is NoEvent. Initialize attaches the handler
 * to the current game's flow and marks the current tutorial step ready. Verify reports the flag
 * that the handler sets, and Cease detaches the handler.
 */
using LorvaTor;
using System;
using UnityEngine;

namespace LorvaTor.TutorialModule
{
    [Serializable]
    public class AwaitEndOfGameEventDependency : TutorialDependency
    {
        /// <summary>
        /// Stored as an int for serialization; the EventType property converts in both directions.
        /// </summary>
        [SerializeField]
        public int m_EventType = (int)EEventType.NoEvent;
        public EEventType EventType { get { return (EEventType)m_EventType; } set { m_EventType = (int)value; } }

        protected override void Initialize()
        {
            MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.OnGameEventEnded += OnEventEndedHandler;
            MonoSingleton<TutorialManager>.Instance.CurrentTutorial.CurrentStep.ReadyForNextFlowAction = true;
        }

        public override bool Verify()
        {
            return mIsSatisfied;
        }

        public override void Cease()
        {
            MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.OnGameEventEnded -= OnEventEndedHandler;
        }

        void OnEventEndedHandler(string aEventEnded)
        {
            if ((EventType == EEventType.NoEvent) || (aEventEnded.Equals(EventType.ToString())))
            {
                mIsSatisfied = true;
            }
        }
    }
}

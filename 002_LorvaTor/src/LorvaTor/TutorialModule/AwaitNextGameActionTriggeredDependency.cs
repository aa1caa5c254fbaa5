/*
 * Tutorial dependency that is met when the game flow starts its next event and that event's
 * runtime class name equals the configured EEventType name, or on any event when that is NoEvent.
 * Initialize subscribes and marks the current tutorial step ready. Cease unsubscribes from the
 * same flow.
 */
using LorvaTor;
using System;
using UnityEngine;

namespace LorvaTor.TutorialModule
{
    using RentaBex.PlayReal.Plugin.Domain.GameState;

    [Serializable]
    public class AwaitNextGameActionTriggeredDependency : TutorialDependency
    {
        [SerializeField]
        public int m_EventType = (int)EEventType.NoEvent;
        public EEventType EventType { get { return (EEventType)m_EventType; } set { m_EventType = (int)value; } }

        protected override void Initialize()
        {
            MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.OnNextGameEventStarted += OnEventTriggeredHandler;
            MonoSingleton<TutorialManager>.Instance.CurrentTutorial.CurrentStep.ReadyForNextFlowAction = true;
        }

        public override bool Verify()
        {
            return mIsSatisfied;
        }

        public override void Cease()
        {
            MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.OnNextGameEventStarted -= OnEventTriggeredHandler;
        }

        void OnEventTriggeredHandler(IEvent aEventTriggered)
        {
            // Matching uses the class name without its namespace, so an enum member spelled
            // exactly like the awaited event class is required.
            if ((EventType == EEventType.NoEvent) || (aEventTriggered.GetType().Name.Equals(EventType.ToString())))
            {
                mIsSatisfied = true;
            }
        }
    }
}

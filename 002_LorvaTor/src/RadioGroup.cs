/*
 * Makes a set of child Toggles act as a fill-to-value selector. Choosing one turns on every toggle
 * up to and including it and turns off every toggle after it, then reports the chosen index
 * through OnValueChanged as a float. Start binds each toggle to its index unless SetMaxValue has
 * already built the list. SetMaxValue rebinds only the first toggles and locks the rest on.
 * SetCurrentValue selects an index from code by the same route as a click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// This class is meant to be attached to a "Toggle" parent with multiple "Toggle" children that
/// enables the "Toggle" children to behave like radio buttons.
/// If current value is 2, toggles 0, 1, and 2 will be on
/// </summary>

public class RadioGroup : MonoBehaviour 
{
    [SerializeField]
    private bool AllowSwitchOff;
    
    [Serializable]
    private class SerializableFloatEvent : UnityEvent<float> { }
    
    [SerializeField]
    private SerializableFloatEvent OnValueChanged;

    /// <summary>
    /// Set by SetMaxValue; once true, Start keeps that shorter list instead of binding every child.
    /// </summary>
    private bool m_InitializedList = false;
    /// <summary>
    /// Re-entry guard: each isOn write in OnToggleValueChanged raises that toggle's onValueChanged,
    /// which would call back into the method.
    /// </summary>
    private bool m_UpdatingChildren;
    struct ToggleEvent
    {
        public float value;
        public RadioGroup radioGroup;
        public Toggle toggle;

        public void OnToggleValueChanged(bool state)
        {
            radioGroup.OnToggleValueChanged(toggle, state);
        }
    }

    private ToggleEvent[] m_ToggleEvents;

    private void Start()
    {
        if (!m_InitializedList)
        {
            // GetComponentsInChildren also returns a Toggle on this GameObject itself, which then
            // takes index 0.
            Toggle[] allToggles = GetComponentsInChildren<Toggle>();
            if (allToggles != null)
            {
                m_ToggleEvents = new ToggleEvent[allToggles.Length];
                for (int i = 0; i < allToggles.Length; i++)
                {
                    Toggle toggle = allToggles[i];
                    ToggleEvent toggleEvent;
                    toggleEvent.value = i;
                    toggleEvent.radioGroup = this;
                    toggleEvent.toggle = toggle;
                    toggle.onValueChanged.AddListener(toggleEvent.OnToggleValueChanged);
                    m_ToggleEvents[i] = toggleEvent;
                }
            }
        }
    }

    /// <summary>
    /// With four toggles, clicking index 2 sets 0 and 1 on, keeps 2 on, sets 3 off and reports 2.
    /// If AllowSwitchOff lets index 2 turn off, 3 is still set off and the reported value is 1, the
    /// previous index.
    /// </summary>
    public void OnToggleValueChanged(Toggle aToggle, bool aValue)
    {
        if (m_UpdatingChildren)
            return;

        m_UpdatingChildren = true;
        bool isOn = true;
        // Starting from entry 0 makes index 0 report 0 even when it is switched off.
        ToggleEvent previousEvent = m_ToggleEvents[0];

        foreach (var toggleEvent in m_ToggleEvents)
        {
            if (toggleEvent.toggle != aToggle)
            {
                toggleEvent.toggle.isOn = isOn;
            }
            else
            {
                if (!AllowSwitchOff)
                    aToggle.isOn = true;

                if (OnValueChanged != null)
                    OnValueChanged.Invoke((aToggle.isOn ? toggleEvent.value : previousEvent.value));

                isOn = !isOn;
            }

            previousEvent = toggleEvent;
        }
        m_UpdatingChildren = false;
    }

    public void SetCurrentValue(int aCurrentValue)
    {
        aCurrentValue = Mathf.Clamp(aCurrentValue, 0, m_ToggleEvents.Length - 1);
        // A toggle already on raises no change, so the group is updated from it directly.
        if (m_ToggleEvents[aCurrentValue].toggle.isOn)
            OnToggleValueChanged(m_ToggleEvents[aCurrentValue].toggle, true);
        else
            m_ToggleEvents[aCurrentValue].toggle.isOn = true;
    }

    public void SetMaxValue(int aMaxValue)
    {
        Toggle[] allToggles = GetComponentsInChildren<Toggle>();
        // With five toggles, a max of 3 keeps entries 0 to 2 bound and interactable and locks 3
        // and 4 on. Values above five clamp to five.
        int max = Mathf.Clamp(aMaxValue, 0, allToggles.Length);
        Array.Resize(ref m_ToggleEvents, max);

        for (int i = 0; i < m_ToggleEvents.Length; i++)
        {
            Toggle toggle = allToggles[i];
            // RemoveAllListeners drops the runtime listener added in Start, so each toggle ends up
            // with exactly one group listener.
            toggle.onValueChanged.RemoveAllListeners();
            var toggleEvent = new ToggleEvent();
            toggleEvent.value = i;
            toggleEvent.radioGroup = this;
            toggleEvent.toggle = toggle;
            toggleEvent.toggle.interactable = true;
            m_ToggleEvents[i] = toggleEvent;
            toggle.onValueChanged.AddListener(m_ToggleEvents[i].OnToggleValueChanged);
        }

        // Restore the remaining toggles here
        m_UpdatingChildren = true;
        for (int i = max; i < allToggles.Length; i++)
        {
            Toggle toggle = allToggles[i];
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = true;
            toggle.interactable = false;
        }
        m_UpdatingChildren = false;

        m_InitializedList = true;
    }
}

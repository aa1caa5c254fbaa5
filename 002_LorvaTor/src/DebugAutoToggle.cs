/*
 * Checkbox element for bool parameters that returns the toggle state as the value.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class DebugAutoToggle : BaseAutoElement
{
    [SerializeField]
    Toggle m_Toggle = null;
    [SerializeField]
    TextMeshProUGUI m_text = null;

    public override object GetValue()
    {
        return m_Toggle.isOn;
    }

    public override void Initialize(ParameterInfo aParam)
    {
        if (aParam.ParameterType != typeof(bool))
        {
            throw new ArgumentException("Invalid parameter type");
        }
        // Optional parameters start with their declared default; otherwise the toggle keeps its
        // prefab state.
        if(aParam.IsOptional)
        {
            m_Toggle.isOn = (bool)aParam.RawDefaultValue;
        }

        m_text.text = aParam.Name;
    }
}

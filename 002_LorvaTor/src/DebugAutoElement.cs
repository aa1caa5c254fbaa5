/*
 * Debug panel entry that builds one input control for each supported parameter of the attributed
 * method. On execute, it passes the collected values to the base class invocation. Initialize must
 * run first: it creates the element list and spawns the controls, and OnExecuteClick later reads
 * them in creation order, which follows the parameter order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class DebugAutoElement : DebugElement
{
    [SerializeField]
    TMPro.TextMeshProUGUI m_TitleText = null;
    [SerializeField]
    BaseAutoElement m_TogglePrefab = null;
    [SerializeField]
    BaseAutoElement m_InputFieldPrefab = null;
    [SerializeField]
    BaseAutoElement m_DropDownPrefab = null;
    [SerializeField]
    VerticalLayoutGroup m_Content = null;

    List<BaseAutoElement> m_Parameters;

    public override EDebugType Type
    {
        get
        {
            return EDebugType.Auto;
        }
    }

    public override void Initialize()
    {
        m_Parameters = new List<BaseAutoElement>();
        m_TitleText.text = DebugAttribute.Title;

        AnalyseParameters();
    }

    void AnalyseParameters()
    {
        // A dropdown attribute takes priority over the type check, so an attributed int gets a
        // dropdown. Numeric and string types get an input field, bool gets a toggle, and any other
        // type gets no element.
        ParameterInfo[] parameters = DebugAttribute.Method.GetParameters();

        foreach (var param in parameters)
        {
            var type = param.ParameterType;
            var attributes = param.GetCustomAttributes(typeof(DebugDropdownAttribute), false);
            if (attributes.Length > 0)
            {
                AddParameter(m_DropDownPrefab, param);
            }
            else if (type.IsNumericType() || type == typeof(string))
            {
                AddParameter(m_InputFieldPrefab, param);
            }
            else if (type == typeof(bool))
            {
                AddParameter(m_TogglePrefab, param);
            }
        }
    }

    void AddParameter(MonoBehaviour aPrefab, ParameterInfo aInfo)
    {
        var comp = GameObject.Instantiate(aPrefab);
        m_Parameters.Add(comp.GetComponent<BaseAutoElement>());
        m_Parameters[m_Parameters.Count - 1].Initialize(aInfo);
        // Parenting with worldPositionStays false and resetting the scale lets the vertical layout
        // group place the control, instead of it keeping its spawned world transform.
        comp.transform.SetParent(m_Content.transform, false);
        comp.transform.localScale = Vector3.one;
    }

    public void OnExecuteClick()
    {
        object[] parameters = new object[m_Parameters.Count];
        for (int i = 0; i < m_Parameters.Count; i++)
        {
            parameters[i] = m_Parameters[i].GetValue();
        }
        InvokeMethod(parameters);
    }
}

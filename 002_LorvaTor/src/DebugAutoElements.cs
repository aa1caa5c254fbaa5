/*
 * Input controls for the debug panel: each element is initialized from one method parameter and
 * later supplies a value for it through GetValue. The dropdown variant reads the parameter's
 * DebugDropdownAttribute and calls the named list method by reflection to get its items. It shows
 * each item's ToString text and maps the selected position back to an item or an index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public abstract class BaseAutoElement : MonoBehaviour
{
    public abstract object GetValue();

    public abstract void Initialize(ParameterInfo aParam);
}

public class DebugAutoDropdown : BaseAutoElement
{
    [SerializeField]
    TextMeshProUGUI m_Text = null;
    [SerializeField]
    Dropdown m_Dropdown = null;

    IEnumerable m_Items;
    Type m_Type;
    bool m_TryReturnIndex;

    /// <summary>
    /// Walks the items up to the dropdown's selected position. Example: with items a, b, c and
    /// selection 1, a string parameter gets "b", and an int parameter gets 1 when TryReturnIndex is
    /// set. A null item list, or a type that neither matches nor is int, falls through to
    /// GetDefault.
    /// </summary>
    public override object GetValue()
    {
        if (m_Items != null)
        {
            int index = 0;
            bool found = false;
            foreach (var item in m_Items)
            {
                if (index == m_Dropdown.value)
                {
                    found = true;
                    if (m_TryReturnIndex && m_Type == typeof(int))
                    {
                        return index;
                    }
                    else
                    {
                        if (m_Type.IsAssignableFrom(item.GetType()))
                        {
                            return item;
                        }
                        else if (m_Type == typeof(int))
                        {
                            Debug.LogError("DebugAutoDropdown::GetValue - Cannot convert IEnumerable object to int. Send index instead. If you want the index, set TryReturnIndex to true in DropdownAttribute.");
                            return index;
                        }
                        else
                        {
                            Debug.LogError("DebugAutoDropdown::GetValue - Cannot convert item to destination type. Returning default value.");
                            break;
                        }
                    }
                }
                index++;
            }
            
            if(!found)
            {
                Debug.LogError("DebugAutoDropdown::GetValue - Item not found");
            }
        }

        return m_Type.GetDefault();
    }

    public override void Initialize(ParameterInfo aParam)
    {
        m_Text.text = aParam.Name;
        m_Type = aParam.ParameterType;
        var attributes = aParam.GetCustomAttributes(typeof(DebugDropdownAttribute), false);
        if (attributes.Length == 0)
        {
            throw new System.ArgumentException("No Dropdown attribute in parameter");
        }

        DebugDropdownAttribute dropDownAttribute = attributes[0] as DebugDropdownAttribute;
        // A missing ClassType is filled with the type that declares the parameter's method; this
        // writes into the attribute object itself.
        if(dropDownAttribute.ClassType == null)
        {
            dropDownAttribute.ClassType = aParam.Member.DeclaringType;
        }
        m_TryReturnIndex = dropDownAttribute.TryReturnIndex;
        m_Items = GetItems(dropDownAttribute);
        FillList();
    }

    IEnumerable GetItems(DebugDropdownAttribute aAttribute)
    {
        // Public, non-public, static and instance methods are all searched. A static method is
        // invoked with no target; an instance method is invoked on the scene object
        // FindObjectOfType returns for ClassType. Any failure yields null, which leaves the list
        // empty.
        var getMethod = aAttribute.ClassType.GetMethod(aAttribute.GetListMethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
        if (getMethod == null)
        {
            Debug.LogError("DebugAutoDropdow::GetItems - Cannot get items list. Method not found");
            return null;
        }
        if (!typeof(IEnumerable).IsAssignableFrom(getMethod.ReturnType))
        {
            Debug.LogError("DebugAutoDropdow::GetItems - Cannot use method defined by DropdownAttribute GetListMethodName. Method must return object of type IEnumerable");
            return null;
        }
        if (getMethod.IsStatic)
        {
            return getMethod.Invoke(null, null) as IEnumerable;
        }

        var instance = FindObjectOfType(aAttribute.ClassType);
        if (instance != null)
        {
            return getMethod.Invoke(instance, null) as IEnumerable;
        }

        return null;
    }

    void FillList()
    {
        // Options are cleared first, so a null item list shows an empty dropdown.
        m_Dropdown.ClearOptions();

        if (m_Items == null) return;

        List<string> displayItems = new List<string>();
        foreach (var item in m_Items)
        {
            displayItems.Add(item.ToString());
        }

        m_Dropdown.AddOptions(displayItems);
    }
}

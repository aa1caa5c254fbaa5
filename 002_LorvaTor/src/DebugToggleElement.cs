/*
 * Toggle row that shows the current value of a debug setting and sends changes to the debug
 * method. Initialize sets the title and then calls OnEnable itself, so the toggle is synced on
 * setup and again whenever the row is re-enabled. The value comes from the getter named in the
 * attribute when it can be found and run, otherwise from the value cached in DefaultToggleValue.
 */
using System;
using System.Reflection;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug toggle element.
/// </summary>
public class DebugToggleElement : DebugElement
{
    [ SerializeField ] private TextMeshProUGUI TitleText;
    [ SerializeField ] private Toggle Toggle;
	
    public override EDebugType Type { get { return EDebugType.Toggle; } }

    /// <summary>
    /// Initialize the DebugElement prefab instance.
    /// </summary>
    public override void Initialize()
    {
        TitleText.text = DebugAttribute.Title;

        OnEnable();
    }

    private void OnEnable()
    {
        Toggle.isOn = GetToggleValue();
    }

    private bool GetToggleValue()
    {
        // OnEnable can run when the prefab is instantiated, before SetAttribute, so in that case
        // the toggle shows off.
        if ( DebugAttribute == null )
        {
            return false;
        }

        // If get value function exists, execute it.
        // GetMethod virtual doesnt return new method which would've have been used
        if ( DebugAttribute.ToggleValueFunctionGetter != null )
        {
            // Only public methods of the declaring type are searched, matched by name.
            MethodInfo lGetToggleValueMethodInfo = DebugAttribute.Type.GetMethods().ToList().Find( mi => mi.Name == DebugAttribute.ToggleValueFunctionGetter );
            if ( lGetToggleValueMethodInfo != null )
            {
                if ( lGetToggleValueMethodInfo.IsStatic )
                {
                    DebugAttribute.DefaultToggleValue = (bool)lGetToggleValueMethodInfo.Invoke( null, null );
                }
                else
                {
                    object lTarget = Convert.ChangeType( UnityEngine.Object.FindObjectOfType( DebugAttribute.Type ), DebugAttribute.Type );
                    if ( lTarget != null )
                    {
                        DebugAttribute.DefaultToggleValue = (bool)lGetToggleValueMethodInfo.Invoke( lTarget, null );
                    }
                }
            }
        }

        return DebugAttribute.DefaultToggleValue;
    }
    
    public void OnToggleChanged(bool value)
    {
        if ( DebugAttribute == null )
        {
            return;
        }

        // Caching the value first lets the row show it again on re-enable, even when there is no
        // getter.
        DebugAttribute.DefaultToggleValue = value;
        InvokeMethod( new object[]{ value } );
    }
}

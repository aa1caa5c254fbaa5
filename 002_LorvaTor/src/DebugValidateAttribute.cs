using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Debug validate attribute. All function that validates whether a debug can be executed should have one.
/// </summary>
[AttributeUsage( AttributeTargets.All, AllowMultiple = true )]
public class DebugValidateAttribute : Attribute
{
    public DebugValidateAttribute( string aCheatName )
    {
        CheatName = aCheatName;
    }

    public string CheatName { get; private set; }
    public Type Type { get; private set; }
    public MethodInfo Method { get; private set; }

    /// <summary>
    /// Filled in by the debug screen's scan, since attribute constructors cannot see the method
    /// they are on.
    /// </summary>
    public void SetMethodInformation( Type aType, MethodInfo aMethod )
    {
        Type = aType;
        Method = aMethod;
    }
}

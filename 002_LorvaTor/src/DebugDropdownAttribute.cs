/*
 * Parameter-level attribute that records an optional declaring type, a method name and a
 * return-index flag. The three shorter constructors all forward to the full one, using a null type
 * and false as defaults.
 */
using System;

[AttributeUsage( AttributeTargets.Parameter, AllowMultiple = false )]
public class DebugDropdownAttribute : System.Attribute
{
    public DebugDropdownAttribute( System.Type aClassType, string aGetListMethodName ) : this( aClassType, aGetListMethodName, false )
    {
    }

    public DebugDropdownAttribute( string aGetListMethodName ) : this( null, aGetListMethodName, false )
    {
    }

    public DebugDropdownAttribute( string aGetListMethodName, bool aReturnIndex ) : this( null, aGetListMethodName, aReturnIndex )
    {
    }

    public DebugDropdownAttribute( Type aClassType, string aGetListMethodName, bool aReturnIndex )
    {
        ClassType = aClassType;
        GetListMethodName = aGetListMethodName;
        TryReturnIndex = aReturnIndex;
    }

    /// <summary>
    /// Unlike the other two properties, this one has a public setter, so the type can still be
    /// assigned after construction.
    /// </summary>
    public Type ClassType { get; set; }
    public string GetListMethodName { get; private set; }
    public bool TryReturnIndex { get; private set; }
}

/*
 * Attribute describing a debug entry with a category, title and type, plus optional toggle
 * settings. The constructors record the declared data. The target type, method and validation
 * attribute are attached afterward through the two setter methods, so they stay null until
 * something calls them.
 */
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class DebugAttribute : Attribute
{
    public DebugValidateAttribute Validate;

    public bool DefaultToggleValue;

    public EDebugType DebugType { get; private set; }
    public EDebugCategory Category { get; private set; }
    public string Title { get; private set; }
    public string ToggleValueFunctionGetter { get; private set; }
    public Type Type { get; private set; }
    public MethodInfo Method { get; private set; }

    /// <summary>
    /// The two-argument form sets the type to EDebugType.Auto and leaves DefaultToggleValue false.
    /// </summary>
    public DebugAttribute(EDebugCategory aCategory, string aTitle)
        : this(EDebugType.Auto, aCategory, aTitle)
    {
    }

    public DebugAttribute(EDebugType aType, EDebugCategory aCategory, string aTitle)
    {
        DebugType = aType;
        Category = aCategory;
        Title = aTitle;
        DefaultToggleValue = false;
    }

    public DebugAttribute(EDebugCategory aCategory, string aTitle, bool aDefaultToggleValue)
    : this(EDebugType.Auto, aCategory, aTitle, aDefaultToggleValue)
    {
    }

    public DebugAttribute(EDebugType aType, EDebugCategory aCategory, string aTitle, bool aDefaultToggleValue)
        : this(aType, aCategory, aTitle)
    {
        DefaultToggleValue = aDefaultToggleValue;
    }

    /// <summary>
    /// Only this overload sets ToggleValueFunctionGetter, which holds a function name as a string;
    /// DefaultToggleValue stays false here.
    /// </summary>
    public DebugAttribute(EDebugType aType, EDebugCategory aCategory, string aTitle, string aToggleValueGetFunction)
        : this(aType, aCategory, aTitle)
    {
        ToggleValueFunctionGetter = aToggleValueGetFunction;
    }

    public void SetMethodInformation(Type aType, MethodInfo aMethod)
    {
        Type = aType;
        Method = aMethod;
    }

    public void SetValidateFunction(DebugValidateAttribute aValidate)
    {
        Validate = aValidate;
    }
}

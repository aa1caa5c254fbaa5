/*
 * Text input element for numeric and string parameters that converts the entered text to the
 * parameter type when read.
 */
using System.ComponentModel;
using System.Reflection;
using TMPro;
using UnityEngine;

public class DebugAutoInputField : BaseAutoElement
{
    [SerializeField]
    TMP_InputField m_InputField = null;
    [SerializeField]
    TextMeshProUGUI m_PlaceHolder = null;
    [SerializeField]
    TextMeshProUGUI m_Text = null;

    System.Type m_Type;

    public override object GetValue()
    {
        // Empty text yields GetDefault for the type instead of a conversion attempt.
        if(string.IsNullOrEmpty(m_InputField.text))
        {
            return m_Type.GetDefault();
        }

        // Conversion uses the invariant culture, so "2.5" becomes 2.5 for a float parameter
        // whatever the system locale.
        TypeConverter converter = TypeDescriptor.GetConverter(m_Type);
        return converter.ConvertFromInvariantString(m_InputField.text);
    }

    public override void Initialize(ParameterInfo aParam)
    {
        m_Type = aParam.ParameterType;
        if (m_Type.IsNumericType())
        {
            m_PlaceHolder.text = "Enter value...";
            // Decimal types allow a fractional point in the field; other numeric types are limited
            // to integers.
            if (m_Type.IsDecimal())
            {
                m_InputField.contentType = TMP_InputField.ContentType.DecimalNumber;
            }
            else
            {
                m_InputField.contentType = TMP_InputField.ContentType.IntegerNumber;
            }
        }
        else
        {
            m_PlaceHolder.text = "Enter text...";
            m_InputField.contentType = TMP_InputField.ContentType.Standard;
        }

        m_Text.text = aParam.Name;
    }
}

using System;

public static class TypeExtensions
{
	/// <summary>
	/// default(T) of a runtime type: a zeroed value type, or null.
	/// </summary>
	public static object GetDefault(this Type aType)
	{
		return aType.IsValueType ? Activator.CreateInstance(aType) : null;
	}

	public static bool IsNumericType(this Type aType)
	{
		switch (Type.GetTypeCode(aType))
		{
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				return !aType.IsEnum;
			default:
				return IsDecimal(aType);
		}
	}

	/// <summary>
	/// True for the numeric types with a fractional part.
	/// </summary>
	public static bool IsDecimal(this Type aType)
	{
		TypeCode lCode = Type.GetTypeCode(aType);
		return lCode == TypeCode.Single || lCode == TypeCode.Double || lCode == TypeCode.Decimal;
	}
}

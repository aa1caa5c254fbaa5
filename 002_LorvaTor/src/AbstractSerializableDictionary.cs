using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary kept in serialized assets. The labels name the key, value and new-key columns of
/// the inspector that edits it; at run time it is a plain Dictionary.
/// </summary>
[Serializable]
public abstract class AbstractSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public readonly string KeyLabel;
	public readonly string ValueLabel;
	public readonly string NewKeyLabel;

	protected AbstractSerializableDictionary(string aKeyLabel, string aValueLabel, string aNewKeyLabel)
	{
		KeyLabel = aKeyLabel;
		ValueLabel = aValueLabel;
		NewKeyLabel = aNewKeyLabel;
	}
}

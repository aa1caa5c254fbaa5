using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary kept in serialized assets. The labels name the key, value and new-key columns of
/// the inspector that edits it, so nothing reads them at run time: it is a plain Dictionary.
/// </summary>
[Serializable]
public abstract class AbstractSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	protected AbstractSerializableDictionary(string aKeyLabel, string aValueLabel, string aNewKeyLabel)
	{
	}
}

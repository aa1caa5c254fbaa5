/*
 * A concrete [Serializable] form of the abstract dictionary; it passes its three labels to the
 * base.
 */
using System;

[Serializable]
public class SerializableDictionary<TKey, TValue> : AbstractSerializableDictionary<TKey, TValue>
{
	public SerializableDictionary(string aKeyLabel, string aValueLabel, string aNewKeyLabel) : base(aKeyLabel, aValueLabel, aNewKeyLabel)
	{
	}
}

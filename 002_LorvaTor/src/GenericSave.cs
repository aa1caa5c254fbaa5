/*
 * Key-value store for six value types, each kept in its own dictionary, so one name can hold a
 * separate value per type. The typed getters and setters forward to GetVariable and SetVariable,
 * which pick the dictionary by comparing T with each supported type. Any other T reads as its
 * default and writes nothing. For example, after SetInt("a", 3), GetInt("a") gives 3 while
 * GetFloat("a") gives 0f, because the float dictionary has no "a".
 */
using LorvaTor.LoggerModule;
using LorvaTor.SaveModule;
using System.Collections.Generic;
using System;
using UnityEngine;

public class GenericSave : BaseSave
{
    [SerializeField]
    public Dictionary<string, int> IntDictionary = new Dictionary<string, int>();
    [SerializeField]
    public Dictionary<string, float> FloatDictionary = new Dictionary<string, float>();
    [SerializeField]
    public Dictionary<string, string> StringDictionary = new Dictionary<string, string>();
    [SerializeField]
    public Dictionary<string, bool> BoolDictionary = new Dictionary<string, bool>();
    [SerializeField]
    public Dictionary<string, Vector2> Vector2Dictionary = new Dictionary<string, Vector2>();
    [SerializeField]
    public Dictionary<string, Vector3> Vector3Dictionary = new Dictionary<string, Vector3>();
	
	/// <summary>
	/// A missing name returns default(T) instead of throwing: 0, 0f, false, a zero vector, or null
	/// for strings.
	/// </summary>
	private T GetValueInDictionary<T>(Dictionary<string, T> aDict, string aVariableName)
	{
		if (aDict.ContainsKey(aVariableName))
		{
			return aDict[aVariableName];
		}

		return default(T);
	}

    public T GetVariable<T>(string aVariableName)
    {
        System.Type t = typeof(T);
        if (t == typeof(int))
        {
			// T has just been matched to this dictionary's value type, so ChangeType only hands
			// back the same value, passed through object so the generic cast to T compiles.
			return (T)Convert.ChangeType(GetValueInDictionary(IntDictionary, aVariableName), typeof(T));
        }
        else if (t == typeof(float))
        {
			return (T)Convert.ChangeType(GetValueInDictionary(FloatDictionary, aVariableName), typeof(T));
        }
        else if (t == typeof(string))
        {
			return (T)Convert.ChangeType(GetValueInDictionary(StringDictionary, aVariableName), typeof(T));
        }
        else if (t == typeof(bool))
        {
			return (T)Convert.ChangeType(GetValueInDictionary(BoolDictionary, aVariableName), typeof(T));
        }
        else if (t == typeof(Vector2))
        {
			return (T)Convert.ChangeType(GetValueInDictionary(Vector2Dictionary, aVariableName), typeof(T));
        }
        else if (t == typeof(Vector3))
        {
			return (T)Convert.ChangeType(GetValueInDictionary(Vector3Dictionary, aVariableName), typeof(T));
        }

        // This line is reached only for types without a dictionary, such as double or long, which
        // always read as their default.
        return default(T);
    }

    /// <summary>
    /// Writes with the indexer, so an existing name in the matching dictionary is overwritten and a
    /// new name is added. Types that are not supported fall through every branch and are dropped
    /// without error.
    /// </summary>
    public void SetVariable<T>(string aVariableName, T aVarValue)
    {
        System.Type t = typeof(T);
        if (t == typeof(int))
        {
            IntDictionary[aVariableName] = (int)Convert.ChangeType(aVarValue, typeof(int));
        }
        else if (t == typeof(float))
        {
            FloatDictionary[aVariableName] = (float)Convert.ChangeType(aVarValue, typeof(float));
        }
        else if (t == typeof(string))
        {
            StringDictionary[aVariableName] = (string)Convert.ChangeType(aVarValue, typeof(string));
        }
        else if (t == typeof(bool))
        {
            BoolDictionary[aVariableName] = (bool)Convert.ChangeType(aVarValue, typeof(bool));
        }
        else if (t == typeof(Vector2))
        {
            Vector2Dictionary[aVariableName] = (Vector2)Convert.ChangeType(aVarValue, typeof(Vector2));
        }
        else if (t == typeof(Vector3))
        {
            Vector3Dictionary[aVariableName] = (Vector3)Convert.ChangeType(aVarValue, typeof(Vector3));
        }
    }

    /// <summary>
    /// The Get and Set wrappers below fix T, so callers using them never reach the default-only or
    /// no-op paths for unsupported types.
    /// </summary>
    public int GetInt(string aVariableName)
    {
        return GetVariable<int>(aVariableName);
    }

    public bool GetBool(string aVariableName)
    {
        return GetVariable<bool>(aVariableName);
    }

    public float GetFloat(string aVariableName)
    {
        return GetVariable<float>(aVariableName);
    }

    public string GetString(string aVariableName)
    {
        return GetVariable<string>(aVariableName);
    }

    public Vector2 GetVector2(string aVariableName)
    {
        return GetVariable<Vector2>(aVariableName);
    }

    public Vector3 GetVector3(string aVariableName)
    {
        return GetVariable<Vector3>(aVariableName);
    }

    public void SetInt(string aVariableName, int aIntValue)
    {
        SetVariable<int>(aVariableName, aIntValue);
    }

    public void SetBool(string aVariableName, bool aBoolValue)
    {
        SetVariable<bool>(aVariableName, aBoolValue);
    }

    public void SetFloat(string aVariableName, float aFloatValue)
    {
        SetVariable<float>(aVariableName, aFloatValue);
    }

    public void SetString(string aVariableName, string aStringValue)
    {
        SetVariable<string>(aVariableName, aStringValue);
    }

    public void SetVector2(string aVariableName, Vector2 aVector2Value)
    {
        SetVariable<Vector2>(aVariableName, aVector2Value);
    }

    public void SetVector3(string aVariableName, Vector3 aVector3Value)
    {
        SetVariable<Vector3>(aVariableName, aVector3Value);
    }
}

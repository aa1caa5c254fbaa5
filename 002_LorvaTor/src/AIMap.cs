/*
 * Asset listing AI settings; lookups return the first entry matching a level, or log an error and
 * return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIMap : ScriptableObject
{
    public List<AISettings> Settings = new List<AISettings>();

    public AISettings GetAISettings(EAILevel aAILevelRequested)
    {
        foreach (AISettings lSettings in Settings)
        {
            if (lSettings.AILevel == aAILevelRequested)
            {
                return lSettings;
            }
        }
        Debug.LogError("(!) Problems with AISettings Map (!): Was not able to find " + aAILevelRequested + " in map.");
        return null;
    }

    public AISettings GetAISettings(int aAILevelValue)
    {
        // Casts without a range check, so unknown values reach the logged null path.
        return GetAISettings((EAILevel)aAILevelValue);
    }
}

/*
 * Serializable per-level AI configuration holding display data, search depth and integer scoring
 * weights. A board evaluator is built by reflection from a stored type name and receives the
 * settings object that is passed in.
 */
using LorvaTor.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AICardKeptBonus
{
    public string CardName;
    public int KeptBonus;
}

[Serializable]
public class AISettings
{
    public bool ShowParameters;
    public List<AICardKeptBonus> CardKeptBonuses = new List<AICardKeptBonus>();
    public bool UseCardKeptBonuses;
    public bool ShowCardKeptBonuses;
    /// <summary>
    /// Defaults to -1, which is outside any valid list index.
    /// </summary>
    public int CardKeptBonusToDelete = -1;

    public EAILevel AILevel;
    public string AILevelName;
    public string LocalizationKey;
    public string LocalizationCategory;
    public string AILocalizedName => LocalizationInterface.GetLocalizedText(AILocalizedTerm);
    /// <summary>
    /// The term joins category and key with a slash, so category "AI" and key "Easy" give
    /// "AI/Easy"; the localized name looks the term up on each read.
    /// </summary>
    public string AILocalizedTerm => LocalizationCategory + "/" + LocalizationKey;
    public Sprite AIIcon;
    public string BoardStateEvaluatorTypeName;
    public int Depth = 1;
    public int DepthIncrease;

    public int OwnPawnValue = 1000;

    public int OpponentPawnValue = 1000;

    public int WinGameValue = 10000;

    public int LosingThreshold = -6000;

    public int TigerKeptBonus = 90;

    public int DragonKeptBonus = 50;

    public int PawnReduction = 20;

    public int PawnDistanceFromKingPenalty = 5;

    public int EnnemyKingTempleDistancePenalty = 20;

    public int KingFarFromEndReduction = 3;

    public int KingCheckmateFirstMovePenalty = 100000;

    public int RangeModifierBottomValue = 100;
    public int RangeModifierTopValue = 100;
    public Color AIColor;

    public void SetAILevel(EAILevel aAILevel)
    {
        // Stores the enum's name alongside the enum, so AILevelName stays in step with AILevel
        // only when it is set through this method.
        AILevelName = aAILevel.ToString();
        AILevel = aAILevel;
    }

    public BoardStateEvaluator GetBoardStateEvaluatorInstance(AISettings aSettings)
    {
        var lSubClasses =
            typeof(BoardStateEvaluator).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(BoardStateEvaluator)))
                .ToList();
        // Dynamic reflection
        var classType = lSubClasses.FirstOrDefault(bt => bt.ToString().Equals(BoardStateEvaluatorTypeName));
        if (classType != null)
        {
            // Uses the first public constructor, which must take a single settings argument; if no
            // subclass matches, the method returns null.
            var constructor = classType.GetConstructors()[0];
            return (BoardStateEvaluator)constructor.Invoke(new object[] { aSettings });
        }

        return null;
    }
}

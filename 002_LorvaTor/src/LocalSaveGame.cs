/*
 * Holds a saved local match: mode flags, AI level, starting player, moves, five card names, skin
 * settings and the version it was saved with.
 */
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.SaveModule;
using LorvaTor.VersionModule;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class LocalSaveGame : BaseSave
{
    public bool   IsAIGame = false;
    [JsonProperty]
    private int    m_AIType = 0;
    public int    StartingPlayerID = 0;

    public int   GameID = 0;

    public List<PlayerMove> PlayerMoves = new List<PlayerMove>();

    public string[] CardsUsed = new string[5];

    public string SkinSettings = string.Empty;

    public bool IsTutorial = false;

    public string Version = "0.0";

    public EAILevel AIType
    {
        get { return (EAILevel)m_AIType; }
        set { m_AIType = (int)value; }
    }

    /// <summary>
    /// Splits Version on dots and passes the first two parts as integers, so the default "0.0"
    /// checks as 0.0. A value with no dot or with non-numeric parts makes the index or int.Parse
    /// throw.
    /// </summary>
    public bool IsSaveVersionValid()
    {
        string[] aVersionSplit = Version.Split('.');
        return VersionManager.ApplicationVersionNumber.IsValidVersion(int.Parse(aVersionSplit[0]), int.Parse(aVersionSplit[1]));
    }
}

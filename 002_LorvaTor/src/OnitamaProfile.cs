/*
 * Holds a player's win and play counts, store visits, tutorial flag and user id. GamesLost is
 * derived as played minus won, clamped at zero, so 10 played and 4 won gives 6.
 */
using DateTime = System.DateTime;
using LorvaTor;
using LorvaTor.SaveModule;
using System;
using UnityEngine;

[System.Serializable]
public class OnitamaProfile : BaseSave
{
    public int GamesWon = 0;
    public int GamesPlayed = 0;
    public int GamesLost
    {
        get { return Mathf.Max(0, GamesPlayed - GamesWon); }
    }
    public double LastSaveTime = 0;
    public int TimesInStore = 0;
    public bool IsTutorialCompleted = false;
    public string UserID = string.Empty;
}

/*
 * Holds the options of an online game, either set locally or rebuilt from a server game's details,
 * plus helpers for the game name and the time label.
 */
using System.Collections.Generic;
using System.Linq;
using LorvaTor;
using LorvaTor.EltaVio;
using UnityEngine;
using com.zenmerix;
using com.zenmerix.async;
using LorvaTor.Localization;

[System.Serializable]
public class OnlineGameParameters
{
    public const int MaxGameNameLength = 16;

    /// <summary>
    /// Maps a choice index to a unitless display number and a time in seconds. For example, key 3
    /// holds "1" with 3600 seconds and key 10 holds "24" with 86400.
    /// </summary>
    public static readonly Dictionary<int, Eppy.Tuple<string, int>> AllowedTimes = new Dictionary<int, Eppy.Tuple<string, int>>()
        {{0, new Eppy.Tuple<string, int>("15",15*60)}, //15mns
         {1, new Eppy.Tuple<string, int>("30",30*60)}, //30mns
         {2, new Eppy.Tuple<string, int>("45",45*60)}, //45mns
         {3, new Eppy.Tuple<string, int>("1",60*60)}, //1h
         {4, new Eppy.Tuple<string, int>("2",2*60*60)},//2h
         {5, new Eppy.Tuple<string, int>("3",3*60*60)},//3h
         {6, new Eppy.Tuple<string, int>("4",4*60*60)},//4h
         {7, new Eppy.Tuple<string, int>("5",5*60*60)},//5h
         {8, new Eppy.Tuple<string, int>("6",6*60*60)},//6h
         {9, new Eppy.Tuple<string, int>("12",12*60*60)},//12h
         {10, new Eppy.Tuple<string, int>("24",24*60*60)},//1day
         {11, new Eppy.Tuple<string, int>("36",36*60*60)},//1.5day
         {12, new Eppy.Tuple<string, int>("48",48*60*60)},//2days
        };

    public int MinimumKarma = 0;
    public int MinimumRank = 0;
    public bool UseKarma = false;
    public bool IsRankedGame = false;
    public bool SelectRandomOpponent = false;

    public string GameName = string.Empty;
    public int GameTime = 1800;
    public List<int> DLCsSelected = new List<int>();
    public int SelectedFriendWwwId = -1;

    public OnlineGameParameters()
    {}

    public OnlineGameParameters(IGameDetails aGameDetails)
    {
        GameName = aGameDetails.configuration.name;
        GameTime = aGameDetails.configuration.timeout;
        MinimumKarma = aGameDetails.configuration.min_karma;
        MinimumRank = aGameDetails.configuration.min_rankscore;
        UseKarma = aGameDetails.configuration.min_karma > 0;
        // A game counts as ranked only when it is rated and has a minimum rank above zero; karma
        // is used whenever its minimum is above zero.
        IsRankedGame = aGameDetails.configuration.rated && aGameDetails.configuration.min_rankscore > 0;

        GameConfigurationData aConfigurationData = ByteConverter.ByteArrayToObject<GameConfigurationData>(aGameDetails.configuration.data);
        DLCsSelected = new List<int>(aConfigurationData.UsedDLCs);
        // When there is more than one player, the second player's id becomes the selected friend;
        // otherwise -1 means none.
        SelectedFriendWwwId = aGameDetails.players.Count <= 1 ? -1 : aGameDetails.players[1].w_w_w_id;
    }

    public static string GetSafeGameName(string aGameName)
    {
		string aSafeName;

		if (string.IsNullOrEmpty(aGameName))
		{
			aSafeName = LocalizationInterface.GetLocalizedText("Menus/Users_Game");
			// The template's "%" placeholder is replaced, so the name budget is 16 minus the
			// template's other characters. An 8-character template leaves 9 for the player name,
			// giving 16 in total if the substring call keeps to that length.
			int iMaxAllowedAsmodeeNameLength = MaxGameNameLength - (aSafeName.Length - 1);
			string aAsmodeeName = AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.name.GetOverflowSafeSubstring(iMaxAllowedAsmodeeNameLength);
			aSafeName = aSafeName.Replace("%", aAsmodeeName);
		}
		else
		{
			aSafeName = aGameName;
		}

		return aSafeName;
    }

    public static string GetTimeString(int aGameTime)
    {
        // A time missing from the table makes FirstOrDefault return a default pair with key 0, so
        // it is shown as "15". A time of 1800 gives key 1 and "30".
        return AllowedTimes[AllowedTimes.FirstOrDefault(t => t.Value.Item2 == aGameTime).Key].Item1;
    }
}

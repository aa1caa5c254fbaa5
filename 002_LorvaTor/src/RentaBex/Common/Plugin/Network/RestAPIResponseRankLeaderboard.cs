/*
 * Data shapes for a ranking reply: an error flag, a string status, and data holding ranked users
 * with their game count, score and karma.
 */
using System;

namespace RentaBex.Common.Plugin.Network {
	[Serializable]
	public class RestAPIRankLeaderboardResponse {
		public RestAPIRankLeaderboardResponseData data;
		public bool error;
		public string status;
	}

	[Serializable]
	public class RestAPIRankLeaderboardResponseData {
		public RestAPIRankUser[] ranks;
	}

	[Serializable]
	public class RestAPIRankUser {
		public int id;
		public string name;
		public int nbGames;
		public int score;
		public int rank;
		public int karma;
	}
}

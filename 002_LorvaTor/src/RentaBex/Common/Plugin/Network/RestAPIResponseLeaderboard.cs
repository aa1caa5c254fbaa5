/*
 * Data shapes for a leaderboard reply: a response carrying an error flag and a status wraps data
 * holding one leaderboard, with its id, game, period, total and an array of ranked players.
 */
using System;

namespace RentaBex.Common.Plugin.Network {
    [Serializable]
	public class RestAPILeaderboardResponse {
		public RestAPILeaderboardResponseData data;
		public bool error;
		public int status;
	}

	[Serializable]
	public class RestAPILeaderboardData {
		public string id;
		public string game;
		public string period;
		public int total;
        public RestAPILeaderboardPlayer[] players;
	}

	public class RestAPILeaderboardResponseData {
		public RestAPILeaderboardData leaderboard;
	}

	public class RestAPILeaderboardPlayer {
		public int rank;
		public int id;
		public int score;
		public string context;
		public int name;
		public int avatar;
        public int when;
	}
}

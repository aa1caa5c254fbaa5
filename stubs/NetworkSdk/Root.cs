// Stands in for the network SDK's root message classes, as the game and the SoldeLix model name them.
using System.Collections.Generic;
using ProtoBuf;

namespace com.zenmerix
{
	[ProtoContract] public class Player
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public int w_w_w_id;
		[ProtoMember(3)] public string name;
		[ProtoMember(4)] public int karma;
		[ProtoMember(5)] public float rank_score;
		[ProtoMember(6)] public int nb_games;
		[ProtoMember(7)] public bool is_bot;
		[ProtoMember(8)] public Avatar avatar;
	}
	[ProtoContract] public class GameData { }
	[ProtoContract] public class PlayerPreferences { }
	[ProtoContract] public class Table { }
	[ProtoContract] public class Client { }
	[ProtoContract] public class Buddy { }
	[ProtoContract] public class BuddyList { }
	[ProtoContract] public class Avatar
	{
		[ProtoMember(1)] public string image;
	}
	[ProtoContract] public class Rank { }
	[ProtoContract] public class PlayerRankingUpdate { }
	[ProtoContract] public class RankingUpdate { }
	[ProtoContract] public class FinalScore { }
	[ProtoContract] public class GameRankingInfo
	{
		public enum RankingUpdateCondition { }
	}
	[ProtoContract] public class GameOutcome { }
	[ProtoContract] public class PlayerAchievement { }
	[ProtoContract] public class Achievement
	{
		public enum Type { }
		public enum Unicity { }
		public enum Status { }
	}
	[ProtoContract] public class PlayerAchievementUpdate { }
	[ProtoContract] public class AchievementUpdate { }
	[ProtoContract] public class AccessRights
	{
		[ProtoContract] public class Right { }
	}
	[ProtoContract] public class Invitation { }
	[ProtoContract] public class RematchData { }
	public interface IGameDetails
	{
		long game_id { get; }
		List<Player> players { get; }
		com.zenmerix.async.GameConfiguration configuration { get; }
	}
	public interface IPlayer { }
}

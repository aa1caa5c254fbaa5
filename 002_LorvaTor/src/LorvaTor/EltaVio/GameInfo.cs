/*
 * Keeps the roster of seated players for one game, keyed by seat position, alongside the shared
 * GameState whose Base.NextPlayers list holds the turn order. Players are seated through
 * CreatePlayer and AddPlayer, which attach a human or AI agent, while online join and leave events
 * bind or unbind each seat's DowPlayer. Lookups by local id depend on IsOnline: online they match
 * DowPlayer.id, offline the local id is the seat position plus one. LoadGame resets everything,
 * restores the deserialized base state, seats each reported player, then sets turn order, current
 * and proxy ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using com.zenmerix.@async;
using ProtoBuf.Meta;
using UnityEngine;

namespace LorvaTor.EltaVio
{
    public class GameInfo
    {
        /// <summary>
        /// Raised from the CurrentPlayerLocalId setter with the player found for the new id, which
        /// is null when no seat matches it.
        /// </summary>
        public Action<Player> OnCurrentPlayerChanged;

        /// <summary>
        /// Bounds only the positions GetNextFreePlayerPos tries, 0 through 5; AddPlayer accepts any
        /// position it is given.
        /// </summary>
        private const int MAX_PLAYER_COUNT = 6;
        private int m_CurrentPlayerLocalId;

        public bool ReloadingGame = false;
        public bool OtherPlayerHasForfeited = false;
        public bool MePlayerHasForfeited = false;
		
        public ELaunchMethod LaunchMethod;

        /// <summary>
        /// Seat position to player. Positions need not be contiguous: a removed seat leaves a gap
        /// that GetNextFreePlayerPos fills first.
        /// </summary>
        protected readonly Dictionary<int, Player> _Players = new Dictionary<int, Player>();


        /********************
          BASIC ENTRY POINTS
        /*******************/

        public GameInfo()
        {
            // CreateGameState is virtual and runs here from the base constructor, so an override
            // executes before any subclass constructor body.
            GameState = CreateGameState();
        }

        ~GameInfo()
        {
        }

        /// <summary>
        /// ReloadingGame, LaunchMethod, GameID, GameConfiguration and the current and proxy ids
        /// survive a reset.
        /// </summary>
        public virtual void Reset()
        {
            IsOnline = false;
            _Players.Clear();
            GameState = CreateGameState();
            OtherPlayerHasForfeited = false;
            MePlayerHasForfeited = false;
        }


        /****************
          BASE PROPERTY
        /***************/

        public long GameID { get; set; }
        public GameConfiguration GameConfiguration { get; protected set; }

        public GameState GameState { get; set; }
        public int ProxyPlayerLocalId { get; set; }

        public virtual int CurrentPlayerLocalId
        {
            get { return m_CurrentPlayerLocalId; }
            set
            {
                // Only a real change notifies: assigning the same id twice fires the event once.
                if (value != m_CurrentPlayerLocalId)
                {
                    m_CurrentPlayerLocalId = value;

                    if(OnCurrentPlayerChanged != null)
                        OnCurrentPlayerChanged(CurrentPlayer);
                }
            }
        }

		public bool IsOnline{ get; set; } = false;
		
        /********************
          EXTEND PROPERTY
        /*******************/

        public Player ProxyPlayer
        {
            get { return GetPlayerWithLocalId(ProxyPlayerLocalId); }
        }

        public Player CurrentPlayer
        {
            get { return GetPlayerWithLocalId(CurrentPlayerLocalId); }
        }


        /********************
          SERVER ASYNC FCT
        /*******************/

        public void SetGameInfo(GameConfiguration aGameConfiguration, long aGameID)
        {
            GameConfiguration = aGameConfiguration;
            GameID = aGameID;
        }

        public void OnPlayerOnlineJoin(com.zenmerix.Player aDowPlayer)
        {
            // A free seat is a human seat with no DowPlayer; reusing one keeps its position and
            // agent.
            var newPlayer = GetNextFreePlayerHuman();
            // A null aDowPlayer also gets a fresh absent human seat, whose DowPlayer then stays
            // null.
            if (newPlayer == null || aDowPlayer == null)
            {
                // Cannot allocate any place
                // or player is null
                // So we just create one for this user
                newPlayer = CreatePlayer(aDowPlayer, EAgentType.Human, EPlayerPresence.Absent);
            }

            newPlayer.DowPlayer = aDowPlayer;
        }

        public void OnPlayerOnlineLeave(com.zenmerix.Player aDowPlayer)
        {
            // aDowPlayer is dereferenced here, so it must not be null.
            var player = GetPlayerWithWwwId(aDowPlayer.w_w_w_id);
            if (player != null)
            {
                player.DowPlayer = null;
            }

            // Runs even when no seat matched; once no seat holds a DowPlayer, the whole roster and
            // state are reset.
            if (IsGameEmpty())
            {
                Reset();
            }
        }


        /************************************
          BASE FCT TO PLAY WITH FREE GAMES : PLAY REAL X6+
        /***********************************/

        public virtual Player CreatePlayer(com.zenmerix.Player aDowPlayer, EAgentType aAgentType, EPlayerPresence aPresence)
        {
            return CreatePlayer(aDowPlayer, GetNextFreePlayerPos(), aAgentType, aPresence);
        }

        /// <summary>
        /// Called with only aDowPlayer, the player lands on seat 0 and replaces whoever sat there.
        /// </summary>
        public virtual Player CreatePlayer(com.zenmerix.Player aDowPlayer, int aPlayerPos = 0, EAgentType aAgentType = EAgentType.Human, EPlayerPresence aPresence = EPlayerPresence.Absent)
        {
            var newPlayer = new Player(aDowPlayer, aPresence);
            return AddPlayer(newPlayer, aPlayerPos, aAgentType);
        }

        public virtual Player AddPlayer(Player aPlayer, EAgentType aAgentType)
        {
            return AddPlayer(aPlayer, GetNextFreePlayerPos(), aAgentType);
        }

        public virtual Player AddPlayer(Player aPlayer, int aPlayerPos, EAgentType aAgentType)
        {
            // Agent types other than Human and AI leave the player's current Agent unchanged.
            switch (aAgentType)
            {
                case EAgentType.Human:
                    aPlayer.Agent = new HumanAgent(aPlayer);
                    break;
                case EAgentType.AI:
                    aPlayer.Agent = new AiAgent(aPlayer);
                    break;
            }

            // The indexer overwrites any player already on that position instead of failing.
            _Players[aPlayerPos] = aPlayer;

            return aPlayer;
        }

        public virtual void RemovePlayer(int aPlayerPos)
        {
            // Unknown positions, including the -1 the lookups return when nothing matches, are
            // ignored.
            if (!_Players.ContainsKey(aPlayerPos))
                return;

            _Players.Remove(aPlayerPos);
        }

        public virtual void RemovePlayer(com.zenmerix.Player aDowPlayer)
        {
            RemovePlayer(GetPlayerPosWithWwwId(aDowPlayer.w_w_w_id));
        }

        /// <summary>
        /// DefaultIfEmpty(-1) turns an unseated player into position -1, which the position
        /// overload ignores.
        /// </summary>
        public virtual void RemovePlayer(Player aPlayer)
        {
            // The seat is found by the player itself: a bot, absent or left seat has no server player.
            RemovePlayer(_Players.Where(p => p.Value == aPlayer).Select(p => p.Key).DefaultIfEmpty(-1).First());
        }

        /// <summary>
        /// Matches each seat's DowPlayer w_w_w_id against the connected player's; seats without a
        /// DowPlayer are skipped and null means none matched.
        /// </summary>
        public Player GetMyPlayer()
        {
            foreach (Player p in _Players.Values)
            {
                if (p.DowPlayer == null || p.DowPlayer.w_w_w_id != AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id)
                    continue;

                return p;
            }

            return null;
        }

        public Player GetPlayer(int aPlayerPos)
        {
            if (!_Players.ContainsKey(aPlayerPos))
                return null;

            return _Players[aPlayerPos];
        }

        /// <summary>
        /// Online, aPlayer must have a DowPlayer. Offline, seat 2 yields local id 3, and an
        /// unseated player yields -1.
        /// </summary>
        public int GetLocalIDWithPlayer(Player aPlayer)
        {
            if (IsOnline)
                return aPlayer.DowPlayer.id;

            foreach (var kvp in _Players)
            {
                if (kvp.Value != aPlayer)
                    continue;

                return kvp.Key + 1;
            }

            return -1;
        }

        public Player GetPlayerWithLocalId(int aLocalId)
        {
            if (IsOnline)
            {
                foreach (Player p in _Players.Values)
                {
                    if (p.DowPlayer == null || p.DowPlayer.id != aLocalId)
                        continue;

                    return p;
                }
            }
            else
            {
                // Reverse of the offline mapping: local id 3 reads seat 2, and local id 0 reads
                // key -1.
                var id = aLocalId - 1;
                if (_Players.ContainsKey(id))
                    return _Players[id];
            }

            return null;
        }

        public Player GetPlayerWithWwwId(int aWwwId)
        {
            foreach (Player p in _Players.Values)
            {
                if (p.DowPlayer == null || p.DowPlayer.w_w_w_id != aWwwId)
                    continue;

                return p;
            }

            return null;
        }

        public int GetPlayerPosWithWwwId(int aWwwId)
        {
            foreach (var entry in _Players)
            {
                if (entry.Value.DowPlayer == null || entry.Value.DowPlayer.w_w_w_id != aWwwId)
                    continue;

                return entry.Key;
            }

            return -1;
        }

        public int GetPlayerCount()
        {
            return _Players.Values.Count;
        }

        public Player GetNextFreePlayerHuman()
        {
            foreach (Player p in _Players.Values)
            {
                // Returns the first match in dictionary enumeration order, which Dictionary does
                // not promise to be seat order.
                if (p.DowPlayer != null || !(p.Agent is HumanAgent))
                    continue;

                return p;
            }

            return null;
        }

        /// <summary>
        /// Except also drops duplicates, so an id listed twice in NextPlayers appears once in the
        /// result.
        /// </summary>
        public List<int> GetAllPlayerWwwIdButMe()
        {
            return
                GameState.Base.NextPlayers
                .Except(
                    new List<int>() {
                    AsmodeeManager.Instance.ServerConnection.MyWwwId
                }
                ).ToList();
        }

        /// <summary>
        /// Exact type comparison: an agent of a subclass of aType does not match. The seat's Agent
        /// must be non-null.
        /// </summary>
        public bool IsPlayerAgentType(int aPlayerPos, Type aType)
        {
            if (!_Players.ContainsKey(aPlayerPos))
            {
                return false;
            }

            return (_Players[aPlayerPos].Agent.GetType() == aType);
        }

        public void UpdateCurrentPlayerClock()
        {
            // ProxyPlayer is resolved through the local id on each access, so a stale
            // ProxyPlayerLocalId simply skips the update.
            if (ProxyPlayer == null)
                return;

            ProxyPlayer.UpdateClock();
        }

        /// <summary>
        /// Rotates NextPlayers left. Forced, [4,7,9] with 9 becomes [7,9,4] then [9,4,7]; an id not
        /// in the list loops Count times and restores the original order. Unforced, one step turns
        /// [4,7,9] into [7,9,4]. An empty list throws on the index.
        /// </summary>
        public void CyclePlayers(int aForceNextID = -1)
        {
            if (aForceNextID != -1)
            {
                for (int i = GameState.Base.NextPlayers.Count; GameState.Base.NextPlayers[0] != aForceNextID && i > 0; i--)
                {
                    GameState.Base.NextPlayers.Add(GameState.Base.NextPlayers[0]);
                    GameState.Base.NextPlayers.RemoveAt(0);
                }
                return;
            }

            Debug.Log("Setting next player -- Cycling player");
            GameState.Base.NextPlayers.Add(GameState.Base.NextPlayers[0]);
            GameState.Base.NextPlayers.RemoveAt(0);
        }

        public int GetFirstPlayerLocalId()
        {
            return GameState.Base.NextPlayers[0];
        }

        public virtual void LoadGame(StatusReport aGameData)
        {
            // Resetting first keeps players from an earlier game out of the loaded roster.
            Reset();

            // With no data bytes, the fresh state created by Reset keeps its default Base.
            if (aGameData.data != null && aGameData.data.Length > 0)
            {
                var gameStateStream = new MemoryStream(aGameData.data);

                var gameState = new GameStateBase();
                gameState = (GameStateBase)AsmodeeManager.Instance.ServerConnection.ServerConnection.GameDataModel.Deserialize(
                    gameStateStream,
                    gameState,
                    typeof(GameStateBase)
                );

                gameState.CheckGameState();
                GameState.Base = gameState;
            }

            for (int i = 0; i < aGameData.players.Count; i++)
            {
                EAgentType agentType = EAgentType.Human;
                EPlayerPresence presence = EPlayerPresence.Absent;

                // Bots count as present; they get an AI agent only when ProxyPlayAi is set and
                // otherwise stay human-driven. Non-bots start absent.
                if (aGameData.players[i].is_bot == true)
                {
                    if (AsmodeeManager.Instance.ProxyPlayAi)
                        agentType = EAgentType.AI;

                    presence = EPlayerPresence.InGame;
                }

                // Seats fill in report order, each taking the lowest free position.
                CreatePlayer(aGameData.players[i], agentType, presence);
            }

            Debug.Log("Setting next players -- LoadGame");
            // Set after deserialization, so the report's turn order replaces any order carried in
            // the data.
            GameState.Base.NextPlayers = aGameData.next_player_ids;
            // Goes through the setter, so OnCurrentPlayerChanged fires if the id differs from the
            // one left by earlier code.
            CurrentPlayerLocalId = aGameData.turn_id;
            ProxyPlayerLocalId = aGameData.active_player;

            // Requires a seat whose DowPlayer has our own w_w_w_id; otherwise the lookup is null
            // and this line throws.
            AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer = GetPlayerWithWwwId(AsmodeeManager.Instance.ServerConnection.MyWwwId).DowPlayer;
        }

        public virtual byte[] GetGameInfoByteData()
        {
            return ByteConverter.ObjectToByteArray(this);
        }


		
        /********************
         * 
          PRIVATE
        /********************/

        protected virtual GameState CreateGameState()
        {
            return new GameState();
        }

        /// <summary>
        /// Lowest unused position: with seats {0,1,3} taken it returns 2, and -1 once all six are
        /// taken.
        /// </summary>
        private int GetNextFreePlayerPos()
        {
            for (int i = 0; i < MAX_PLAYER_COUNT; i++)
            {
                if (_Players.ContainsKey(i))
                    continue;

                return i;
            }

            return -1;
        }

        /// <summary>
        /// Bots and absent seats without a DowPlayer do not count, and a roster with no seats is
        /// empty.
        /// </summary>
        private bool IsGameEmpty()
        {
            foreach (Player p in _Players.Values)
            {
                if (p.DowPlayer != null)
                    return false;
            }

            return true;
        }
    }
}

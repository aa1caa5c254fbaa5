/*
 * Holds Onitama-specific game setup on top of GameInfo: the game cards, the decks they come from,
 * board skin, AI level and player agents. A local game is configured by SetupNewGameInfo. An
 * online game is either rebuilt by SetGameInfoByData from the bytes GetGameInfoByteData produces,
 * which carry card IDs and the online flag, or resumed by LoadGame, which counts moves already
 * played. Players sit in the inherited _Players dictionary keyed by seat position. Changing
 * CurrentPlayerLocalId raises OnCurrentPlayerChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LorvaTor.Audio;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.StoreModule;
using System;
using com.zenmerix.async;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Plugin.Domain.GameState;

public class OnitamaGameInfo : GameInfo {

	//Used to store local data in the game (e.g. replay data)
	public LocalSaveGame LocalSave;

	//Number of moves already played when the game was loaded
	public int InitializationMovesCount;

	//Used for game board graphics and skin selection
	public DLCSkinSettings SkinSettings;

	private int m_CurrentPlayerLocalId = 0;

	//Player side
	public EPlayerColor PlayerColor;

	//Returns the board state
	public BoardState BoardState {get; private set;}
	//Returns the action cards used in the game
	public List<ActionCard> GameCards {get; private set;}

	public EAILevel AILevel = EAILevel.Easy;
	//AI level is used only if there are AI players

	public List<ActionCardDeck> UsedDecks = new List<ActionCardDeck>();

	public AmplitudeGameInfo AmplitudeInfo = new AmplitudeGameInfo();

	public override int CurrentPlayerLocalId
	{
		get {
			return m_CurrentPlayerLocalId;
		}
		set {
			// Assigning the same id does nothing, so listeners only hear actual changes.
			if (value != m_CurrentPlayerLocalId)
			{
				m_CurrentPlayerLocalId = value;
				//Notification when the current player changed
				if (OnCurrentPlayerChanged != null) OnCurrentPlayerChanged(CurrentPlayer as OnitamaPlayer);
			}
		}
	}

	// Notification when the current player changed
	public Action<OnitamaPlayer> OnCurrentPlayerChanged;

	public void SetupNewGameInfo(List<ActionCardDeck> aUsedDecks = null, DLCSkinSettings aSkinSettings = null)
	{
		// A null or empty deck list falls back to a one-element list holding the base deck.
		if ( aUsedDecks == null || aUsedDecks.Count == 0 )
		{
			aUsedDecks = new List<ActionCardDeck>();
			aUsedDecks.Add(GameManager.Instance.DeckMap.BaseDeck);
		}
		UsedDecks = aUsedDecks;

		//Random set of cards
		GameCards = GameManager.Instance.DeckMap.GetCards(UsedDecks, 5);
		// A null skin argument picks the skin settings from the active DLCs.
		SkinSettings = aSkinSettings == null ? GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs() : aSkinSettings;
	}

	public void SetGameCards(List<ActionCard> aNewGameCards)
	{
		GameCards = aNewGameCards;
		// Decks are re-derived from the card names so UsedDecks stays consistent with the new
		// cards.
		UsedDecks = GameManager.Instance.DeckMap.GetDecksFromCardsUsed(aNewGameCards.Select(c => c.Name).ToArray());
	}

	public override void LoadGame(StatusReport aGameData)
	{
		base.LoadGame(aGameData);

		IsOnline = true;
		InitializationMovesCount = this.GameState.Base.Events.Sum(e => e is MovePawn ? 1 : 0);
		MovePawn movePawn =  this.GameState.Base.Events.FindLast( e => e is MovePawn ) as MovePawn;
		// First throws unless some player reports IsMe.
		int localID = GetLocalIDWithPlayer(_Players.Values.First( p => p.IsMe() ));
		// If the last move belongs to the other player, it is not counted: five moves become 4,
		// and zero stays 0.
		if ( movePawn != null && movePawn.PlayerLocalId != localID	 )
		{
			InitializationMovesCount = Mathf.Max(0, InitializationMovesCount - 1);
		}
	}

	/// <summary>
	/// Reset all members to a default value
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		LocalSave = null;
		InitializationMovesCount = 0;
		AILevel = EAILevel.Easy;
		UsedDecks = new List<ActionCardDeck>();
		SkinSettings = GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs();

		AmplitudeInfo = new AmplitudeGameInfo();
	}

	public override byte[] GetGameInfoByteData()
	{
		//| Card1 | Card2 | Card3 | Card4 | Card5 | IsOnline |
		OnitamaGameInfoData lData = new OnitamaGameInfoData();
		// GameCards must already be set, by SetupNewGameInfo, SetGameCards or SetGameInfoByData.
		lData.CardsUsed = GameCards.Select(c => c.CardID).ToArray();
		lData.IsOnline = IsOnline;

		return ByteConverter.ObjectToByteArray(lData);
	}

	public void SetGameInfoByData(GameConfigurationData aGameData)
	{
		byte[] gameInfoData = aGameData.GameInfoData;
		int[] playerOrder = aGameData.PlayerOrder;

		OnitamaGameInfoData infoData = ByteConverter.ByteArrayToObject<OnitamaGameInfoData>(gameInfoData);

		// Set to true regardless of the deserialized IsOnline value.
		IsOnline = true;

		UsedDecks = GameManager.Instance.DeckMap.GetDecksFromCardsUsed(infoData.CardsUsed);
		GameCards = GameManager.Instance.DeckMap.GetCardsByCardID(infoData.CardsUsed);
		// Players without a purchased skin get the default skin settings.
		SkinSettings = StoreManager.Instance.HasPurchasedASkin() ? GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs() : GameManager.Instance.SkinMap.DefaultSettings;

		OrderPlayers(playerOrder);
	}

	public void OrderPlayers(int[] aPlayerOrder)
	{
		//Order player by ID
		GameState.Base.NextPlayers = new List<int>();
		// Replaces the queue in the given order; {1, 0} queues id 1 then id 0.
		for(int i = 0 ; i < aPlayerOrder.Length; i++)
		{
			GameState.Base.NextPlayers.Add(aPlayerOrder[i]);
		}
	}

	public override Player CreatePlayer(com.zenmerix.Player aDowPlayer, int aPlayerPos, EAgentType aAgentType, EPlayerPresence aPresence)
	{
		return AddPlayer(new OnitamaPlayer(aDowPlayer, aPresence), aPlayerPos, aAgentType);
	}

	public override Player AddPlayer(Player aPlayer, int aPlayerPos, EAgentType aAgentType)
	{
		switch(aAgentType)
		{
			case EAgentType.Human: aPlayer.Agent = new HumanAgent(aPlayer); break;
			// The AI agent receives AILevel now, so set AILevel before adding AI players.
			case EAgentType.AI: aPlayer.Agent = new OnitamaAIAgent(aPlayer, AILevel); break;
		}

		// Indexer assignment overwrites any player already at that position.
		_Players[aPlayerPos] = aPlayer;
		return aPlayer;
	}

	public void SetBoardState(BoardState aBoardState)
	{
		BoardState = aBoardState;
	}

	public OnitamaPlayer GetOnitamaCurrentPlayer()
	{
		return CurrentPlayer as OnitamaPlayer;
	}

	public OnitamaPlayer GetOnitamaPlayer(int aIndex)
	{
		return GetPlayer(aIndex) as OnitamaPlayer;
	}

	public int GetPlayerIndex(Player aPlayer)
	{
		// An unknown player yields key 0, the same as position 0.
		return _Players.FirstOrDefault(x => x.Value == aPlayer).Key;
	}

	public List<Player> GetAllPlayers()
	{
		return new List<Player>(_Players.Values);
	}

	/// <summary>
	/// Create a game state for my game type
	/// </summary>
	/// <returns>An unjoined game state</returns>
	protected override GameState CreateGameState()
	{
		return new OnitamaGameState();
	}

	public string GetAILevel()
	{
		// A level past the table, e.g. value 3, falls back to the last entry, hard.
		string[] lLevelStringTable = { "easy", "medium", "hard" };
		int lIndex = (int)AILevel;
		return (lIndex < lLevelStringTable.Length) ? lLevelStringTable[lIndex] : lLevelStringTable.Last();
	}

	public bool IsPassAndPlayGame()
	{
		// True only for offline games where every player has a HumanAgent.
		return GetAllPlayers().All(p => p.Agent is HumanAgent) && !IsOnline;
	}

	[Serializable]
	struct OnitamaGameInfoData
	{
		public string[] CardsUsed;
		public bool IsOnline;
	}
}

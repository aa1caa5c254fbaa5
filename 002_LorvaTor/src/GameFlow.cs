/*
 * Runs one match's turn loop: Update takes queued pawn moves and player changes from the shared
 * game state one at a time. It only does so while the flow is waiting, not animating, not behind a
 * pause screen, and any active tutorial step is ready. Each event starts an animation whose
 * callback sets the state back to WaitingForNextEvent. Touches are turned into pawn and square
 * selections, and a legal target becomes a MovePawn event added to the game state, so local moves
 * come back through the same queue. Initialize must run before StartGame. CheckEndOfGame after
 * each move either ends the game or turns an opponent timeout into a deferred pause, which Update
 * then reports to the server.
 */
#define GAME_LOGS
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.InputModule;
using LorvaTor.LoggerModule;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.TutorialModule;
using System.Linq;
using com.zenmerix;
using com.zenmerix.@async;
using UnityEngine;
using RentaBex.PlayReal.Game.Domain.GameState;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using Logger = LorvaTor.LoggerModule.Logger;

    /// <summary>
    /// This class does not derive from MonoBehaviour, so Awake, Update and OnApplicationPause run
    /// only when an owner forwards them. Its coroutines are started on the GameManager singleton.
    /// </summary>
    public class GameFlow
    {
        /// <summary>
        /// Update dequeues events only in WaitingForNextEvent. ExecutingEvent lasts until an
        /// animation callback resets it, GamePaused comes only from Update, and GameEnded comes
        /// from a win or from ForceGameEnd.
        /// </summary>
        public enum EGameFlowState
        {
            None,
            WaitingForNextEvent,
            ExecutingEvent,
            Initializing,
            GameEnded,
            GamePaused
        }
        /// <summary>
        /// Pawn picked by the local human through TouchPawn. It drives the move highlights and is
        /// cleared by DeselectPawn once a move finishes animating.
        /// </summary>
        private Pawn SelectedPawn;
        private HUDScreen Hud;
        private BoardComponent Board;
        /// <summary>
        /// Read from the last game card in Initialize; it decides which pawn set the first entry of
        /// NextPlayers receives.
        /// </summary>
        private EPlayerColor startingColor;
        /// <summary>
        /// Gate for normal touch handling. It is true after StartGame and after a player change
        /// that makes the local player the proxy, and false while a move is queued or animating for
        /// a human.
        /// </summary>
        private bool m_InputActive;
        /// <summary>
        /// Static debug toggles shared by every GameFlow instance; OnTouchHandler checks them
        /// before any turn rule.
        /// </summary>
        public static bool MoveAnything = false;
        public static bool InstaKillActive = false;
        /// <summary>
        /// Pawn picked while MoveAnything is on; it is kept apart from SelectedPawn so free moves
        /// skip turn and card checks.
        /// </summary>
        public Pawn MoveAnythingSelectedPawn = null;
        /// <summary>
        /// A pause request only; Update turns it into GamePaused once the flow is waiting, so an
        /// event already running finishes first.
        /// </summary>
        private bool WaitingToPauseGame = false;
        /// <summary>
        /// Set by EndGame. Update then forces GameEnded every frame, and OnTouchHandler ignores
        /// normal touches.
        /// </summary>
        private bool ForceGameEnd = false;
        /// <summary>
        /// Recorded when the app is paused, so that the clock request sent after a later login
        /// targets this game.
        /// </summary>
        private long m_LastGameID;

        /// <summary>
        /// When true, TouchGridElement accepts only the square stored in
        /// TutorialForcedBoardPosition.
        /// </summary>
        private bool TutorialBlockBoardPositionSelection = false;
        /// <summary>
        /// Card ids a tutorial allows; an empty list means CanSelectCard applies no card
        /// restriction.
        /// </summary>
        private List<string> TutorialCardsAllowed = new List<string>();
        private bool TutorialBlockPawnSelection = false;
        /// <summary>
        /// When not null, TouchPawn accepts only this pawn.
        /// </summary>
        private Pawn TutorialForcePawnSelection = null;
        /// <summary>
        /// (-1,-1) serves as the no-forced-square value, which UnblockBoardPositionSelection
        /// restores.
        /// </summary>
        private Vector2 TutorialForcedBoardPosition = Vector2.one * -1;
        private bool BlockPlayerSwapAction;

        /// <summary>
        /// Starts true, so Update handles no event until StartGame either finishes its intro
        /// animation or, for a reloaded game with initialization moves, clears it at once.
        /// </summary>
        private bool m_IsDoingStartAnimation = true;

        #region events
        public event Action<Pawn> OnPawnSelected;

        /// <summary>
        /// A null pawn is not forwarded, so listeners always receive a real pawn.
        /// </summary>
        private void RaiseOnPawnSelected(Pawn aSelectedPawn)
        {
            if (aSelectedPawn != null)
            {
                if (OnPawnSelected != null)
                {
                    OnPawnSelected(aSelectedPawn);
                }
            }
        }

        public event Action<Vector2> OnBoardPositionSelected;

        /// <summary>
        /// Raised for every square accepted past the turn and tutorial checks, before the code
        /// checks whether the square is a legal target.
        /// </summary>
        private void RaiseOnBoardPositionSelected(Vector2 aSelectedPosition)
        {
            if (OnBoardPositionSelected != null)
            {
                OnBoardPositionSelected(aSelectedPosition);
            }
        }

        public event Action<IEvent> OnNextGameEventStarted;

        /// <summary>
        /// Raised by Update right after the event's handler has started its animation, not when the
        /// event has finished.
        /// </summary>
        private void RaiseOnNextGameEventStarted(IEvent aEventStarted)
        {
            if (OnNextGameEventStarted != null)
            {
                OnNextGameEventStarted(aEventStarted);
            }
        }

        public event Action<string> OnGameEventEnded;

        /// <summary>
        /// Receives the event's type name, that of MovePawn or PlayerChange, from the animation
        /// callbacks that return the flow to waiting.
        /// </summary>
        private void RaiseOnGameEventEnded(string aEventEndedName)
        {
            if (OnGameEventEnded != null)
            {
                OnGameEventEnded(aEventEndedName);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Copy of GameInfo.GameCards made in Initialize; ExecutePlayerAction looks up the played
        /// card by CardID here.
        /// </summary>
        [HideInInspector]
        public List<ActionCard> Cards { get; private set; }
        public OnitamaGameInfo GameInfo { get; private set; }
        public bool IsGameStarted { get; private set; }
        /// <summary>
        /// Every executed move in order, including replayed ones. Its count against
        /// InitializationMovesCount marks when a reloaded game counts as started. Its last entry
        /// blocks touches and card choice while the current player is the one who just moved.
        /// </summary>
        public List<PlayerMove> Moves { get; private set; }
        public EGameFlowState State { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Stores references only. Moves and Cards stay null until Initialize. Update does nothing
        /// in the meantime because m_IsDoingStartAnimation starts true, and touches are not
        /// subscribed yet.
        /// </summary>
        public GameFlow(OnitamaGameInfo aGameInfo, BoardComponent aBoard, HUDScreen aHud)
        {
            State = EGameFlowState.Initializing;
            Hud = aHud;
            Board = aBoard;
            GameInfo = aGameInfo;
        }
        #endregion

        #region UnityLoop
        public void Awake()
        {
            State = EGameFlowState.Initializing;
        }

        /// <summary>
        /// Must be called once per frame by the owner; at most one event is dequeued per call.
        /// </summary>
        public void Update()
        {
            // Checked before anything else, so an ended game never leaves GameEnded and no further
            // event is dequeued.
            if (ForceGameEnd)
            {
                State = EGameFlowState.GameEnded;
            }

            if (!m_IsDoingStartAnimation)
            {
                // An open chat, options panel or resume-games screen holds events in the queue
                // until it closes.
                if (State == EGameFlowState.WaitingForNextEvent && !IsInPauseState())
                {
                    if (WaitingToPauseGame)
                    {
                        State = EGameFlowState.GamePaused;

                        //check if other player has left the game
                        //notify him if we won this game
                        WaitingToPauseGame = false;
                        // The opponent left an online game: the local player is reported as rank 1
                        // and the other as rank 2. Leaving the game waits for the server's
                        // confirmation. IsOnline is cleared so this report cannot be sent again.
                        if (GameInfo.IsOnline && GameInfo.OtherPlayerHasForfeited)
                        {
                            // The winner is the player whose IsMe is true; First throws if the
                            // board has no such player.
                            PlayerState lGameWinner = Board.State.Players.First(p => p.Player.IsMe());
                            PlayerState lOtherPlayer = Board.State.Players.First(p => p.Player != lGameWinner.Player);

                            List<Tuple<int, int>> lPlayerOutcome = new List<Tuple<int, int>>();
                            lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(lGameWinner.Player), 1));
                            lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(lOtherPlayer.Player), 2));

                            // Subscribed before GameOver, so the handler is in place whenever the
                            // confirmation for this game id arrives.
                            AsmodeeManager.Instance.ServerConnection.OnGameOutcomeConfirmationSent += OnGameOutcomeConfirmationSentHandler;

                            AsmodeeManager.Instance.ServerConnection.GameOver(GameInfo, lPlayerOutcome);

                            GameInfo.IsOnline = false;
                        }
                        else if (GameInfo.MePlayerHasForfeited)
                        {
                            MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
                        }
                    }
                    else if (GameInfo.GameState.IsThereWaitingEvent() && (!MonoSingleton<TutorialManager>.Instance.IsTutorialActive() || (MonoSingleton<TutorialManager>.Instance.CurrentTutorial.CurrentStep && MonoSingleton<TutorialManager>.Instance.CurrentTutorial.CurrentStep.ReadyForNextFlowAction)))
                    {
                        // Set before handling, so later frames dequeue nothing until the event's
                        // animation callback sets WaitingForNextEvent again.
                        State = EGameFlowState.ExecutingEvent;

                        IEvent lEvent = GameInfo.GameState.GetNextEvent();
                        if (lEvent is MovePawn)
                        {
                            MovePawn lPawnMoveEvent = lEvent as MovePawn;
                            // Rebuilds a PlayerMove from the event's integer coordinates. It
                            // passes false because the move is already in the shared queue and
                            // must not be gated on whose turn it is.
                            PlayerMove lPlayerMove = new PlayerMove(new Vector2(lPawnMoveEvent.StartXPos, lPawnMoveEvent.StartYPos), lPawnMoveEvent.Card, new Vector2(lPawnMoveEvent.EndXPos, lPawnMoveEvent.EndYPos), lPawnMoveEvent.PlayerLocalId);
                            ExecutePlayerAction(lPlayerMove, false);
                        }
                        else if (lEvent is PlayerChange)
                        {
                            PlayerChange lPlayerChangeEvent = lEvent as PlayerChange;
                            // The players are rotated, then the server-side game info gets both
                            // ids. The proxy player becomes the board's current player and is the
                            // one IsMe checks before local input is accepted.
                            GameInfo.CyclePlayers(lPlayerChangeEvent.PlayerLocalId);

                            //check if current player change
                            AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = lPlayerChangeEvent.ProxyPlayerLocalId;
                            AsmodeeManager.Instance.ServerConnection.GameInfo.CurrentPlayerLocalId = lPlayerChangeEvent.PlayerLocalId;
                            HandlePlayerChangeEvent(GameInfo.GetPlayerWithLocalId(lPlayerChangeEvent.ProxyPlayerLocalId) as OnitamaPlayer);
                        }

                        RaiseOnNextGameEventStarted(lEvent);
                    }
                }
            }
        }

        /// <summary>
        /// On pause the game id is stored. On resume the end of the game is checked at once, and
        /// the next login result decides whether clocks are fetched to detect timeouts that
        /// happened while the app was in the background.
        /// </summary>
        public void OnApplicationPause(bool aIsPaused)
        {
            if (!aIsPaused)
            {
                // The opponent ran out of time: the opponent is marked as forfeited, the local
                // player is reported as winner, and the game is left and ended.
                Action OnOpponentTimedOut = delegate ()
                {
                    GameInfo.OtherPlayerHasForfeited = true;

                    // The local player is found by matching w_w_w_id against the connected player;
                    // First throws if no player matches.
                    PlayerState lLocalPlayer = Board.State.Players.First(p => p.Player.DowPlayer.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id);
                    NotifyGameWithWinner(lLocalPlayer);

                    AsmodeeManager.Instance.ServerConnection.LeaveGame(true);

                    MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
                };

                // The local player ran out of time: it is marked as forfeited, and the game is
                // left and ended without an outcome report from here.
                Action OnPlayerTimedOut = delegate ()
                {
                    GameInfo.MePlayerHasForfeited = true;

                    AsmodeeManager.Instance.ServerConnection.LeaveGame(true);

                    MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
                };

                // Runs immediately with whatever status details the server connection already
                // holds, before any login result arrives.
                CheckEndOfGame();

                //check if one player has leaved the game when pausing the app
                Action OnReconnect = null;
                Action OnNoConnection = null;
                OnReconnect = delegate ()
                {
                    AsmodeeManager.Instance.ServerConnection.LoginSuccessEvent -= OnReconnect;
                    AsmodeeManager.Instance.ServerConnection.LoginFailEvent -= OnNoConnection;

                    Action<ClocksStatusRequest> OnStatusReport = null;
                    // Removes itself on the first report, so a later clock report does not decide
                    // timeouts again.
                    OnStatusReport = delegate (ClocksStatusRequest aStatusReport)
                    {
                        AsmodeeManager.Instance.ServerConnection.ServerConnection.ClocksStatusEvent -= OnStatusReport;

                        com.zenmerix.@async.StatusReport lStatusReport = AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails as com.zenmerix.@async.StatusReport;
                        if (lStatusReport != null)
                        {
                            bool lPlayerRanOutOfTime = false;
                            bool lEnemyPlayerRanOutOfTime = false;
                            // Clock entries are indexed by each player's position in the status
                            // report's players list. A remaining value of zero or less counts as
                            // out of time. For example, if players is [local, opponent] and
                            // clock[1].remaining is 0, only the opponent ran out.
                            foreach (com.zenmerix.Player lPlayer in lStatusReport.players)
                            {
                                com.zenmerix.Player lSpecificPlayer = lStatusReport.players.Find(p => p.id == lPlayer.id);
                                if (lSpecificPlayer.w_w_w_id != AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id)
                                {
                                    if (aStatusReport.clock[lStatusReport.players.IndexOf(lPlayer)].clock.remaining <= 0)
                                    {
                                        lEnemyPlayerRanOutOfTime = true;
                                    }
                                }
                                else
                                {
                                    if (aStatusReport.clock[lStatusReport.players.IndexOf(lPlayer)].clock.remaining <= 0)
                                    {
                                        lPlayerRanOutOfTime = true;
                                    }
                                }
                            }

                            // If both clocks ran out, the player whose turn it is loses: the local
                            // player times out when it is the current player, otherwise the
                            // opponent does.
                            if (lPlayerRanOutOfTime && lEnemyPlayerRanOutOfTime)
                            {
                                if (AsmodeeManager.Instance.ServerConnection.GameInfo.CurrentPlayer.IsMe())
                                {
                                    OnPlayerTimedOut();
                                }
                                else
                                {
                                    OnOpponentTimedOut();
                                }
                            }
                            else if (lEnemyPlayerRanOutOfTime)
                            {
                                OnOpponentTimedOut();
                            }
                            else if (lPlayerRanOutOfTime)
                            {
                                OnPlayerTimedOut();
                            }
                        }
                    };

                    // Subscribed before the request so the reply for m_LastGameID is caught.
                    AsmodeeManager.Instance.ServerConnection.ServerConnection.ClocksStatusEvent += OnStatusReport;
                    AsmodeeManager.Instance.ServerConnection.ServerConnection.GetClocksRequest(m_LastGameID);
                };

                OnNoConnection = delegate ()
                {
                    AsmodeeManager.Instance.ServerConnection.LoginSuccessEvent -= OnReconnect;
                    AsmodeeManager.Instance.ServerConnection.LoginFailEvent -= OnNoConnection;
                };

                AsmodeeManager.Instance.ServerConnection.LoginSuccessEvent += OnReconnect;
                AsmodeeManager.Instance.ServerConnection.LoginFailEvent += OnNoConnection;
            }
            else
            {
                // With no current game details the previously stored id is kept.
                if (AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails != null)
                {
                    m_LastGameID = AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails.game_id;
                }
            }
        }

        #endregion

        #region Game Flow
        /// <summary>
        /// A coroutine only in form: yield break ends it on its first step. It must finish before
        /// StartGame and before any touch. Players are dealt in NextPlayers order, two consecutive
        /// cards each, and the next card is the leftover. For example, two players and five cards
        /// give cards 0-1 to the first, 2-3 to the second, and card 4 as the leftover; card 4 is
        /// also the last card, which sets startingColor.
        /// </summary>
        public IEnumerator Initialize()
        {
            Moves = new List<PlayerMove>();
            Cards = new List<ActionCard>(GameInfo.GameCards);
            // A separate copy is used for dealing, so GetRange and indexing never touch the Cards
            // list.
            List<ActionCard> lCards = new List<ActionCard>(GameInfo.GameCards);
            GameInfo.SetBoardState(Board.State);
            startingColor = lCards.Last().StartingColor;

            int lID = 0;
            for (int i = 0; i < GameInfo.GameState.Base.NextPlayers.Count; i++)
            {
                OnitamaPlayer lPlayer = GameInfo.GetPlayerWithLocalId(GameInfo.GameState.Base.NextPlayers[i]) as OnitamaPlayer;

                // The first player receives the pawns of startingColor and the second the other
                // colour. The last argument is whether this player is GameInfo's current player.
                PlayerState lPlayerState = new PlayerState(lPlayer, i == 0 ? startingColor == EPlayerColor.Blue ? Board.BluePawns : Board.RedPawns : startingColor == EPlayerColor.Blue ? Board.RedPawns : Board.BluePawns, GameInfo.CurrentPlayer == lPlayer);
                lPlayerState.GiveCards(lCards.GetRange(lID, 2));

                Board.State.Players.Add(lPlayerState);
                lID += 2;
            }

            Board.State.LeftOverCard = lCards[lID];
            Hud.UpdateCards(false);

            // The touch subscription is removed in Destroy.
            MonoSingleton<InputManager>.Instance.OnTouchDownTrigger += OnTouchHandler;

            yield break;
        }

        /// <summary>
        /// Throws if the SettingsChatScreen cannot be found or cast, since the result is used
        /// without a null check.
        /// </summary>
        private bool IsInPauseState()
        {
            SettingsChatScreen lSettingsScreen = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;
            return lSettingsScreen.Chat.IsOpen || lSettingsScreen.Options.IsOpen || MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.ResumeGamesScreen);
        }

        #region TransitionScreenStuff
        /// <summary>
        /// Two-stage transition. When the start stage fires, the loading, background and
        /// matchmaking screens are hidden and the end stage is triggered. When that ends, the
        /// current player's starting cards are shown and aCallback runs.
        /// </summary>
        private void TriggerStartGameTransition(Action aCallback = null)
        {
            Action lTransitionStarted = delegate ()
            {
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.LoadingScreen);
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.BackgroundScreen);
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.MatchmakingScreen);

                MonoSingleton<ScreenManager>.Instance.Transition.TriggerTransition(EScreenTransition.End_LoadingDoneTransition, EScreenTransitionType.Trigger, delegate ()
                {
                    Hud.TriggerShowStartingPlayerCards(Board.State.CurrentPlayer);
                    if (aCallback != null)
                    {
                        aCallback();
                    }
                });
            };

            MonoSingleton<ScreenManager>.Instance.Transition.TriggerTransition(EScreenTransition.Start_LoadingDoneTransition, EScreenTransitionType.Trigger, lTransitionStarted);
        }
        #endregion

        /// <summary>
        /// Opens input and the chat and options handles, then either plays the intro or, for a
        /// reload with initialization moves, lets queued events replay at once.
        /// </summary>
        public void StartGame()
        {
            Board.TriggerBoardShadowAnimation(Board.State.CurrentPlayer, false, false);

            m_InputActive = true;

            State = EGameFlowState.WaitingForNextEvent;
            Hud.PanelInfo.SetStartingCardText(Board.State.CurrentPlayer, GameInfo.IsOnline, Board.State.Players.Exists(p => p.Player.Agent is AiAgent));
            SettingsChatScreen lSettingsScreen = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;
            lSettingsScreen.Chat.EnableHandle();
            lSettingsScreen.Options.EnableHandle();

            Logger.Log("Start game function of game flow, checking for initialized moves count first", ELogType.GameInitialization);

            //start initializing game visually
            if (!GameInfo.ReloadingGame || GameInfo.InitializationMovesCount <= 0)
            {
                Hud.HideLeftOverCards();

                Logger.Log("Triggering start game transition", ELogType.GameInitialization);

                // Update stays blocked until the panel animation callback clears this.
                m_IsDoingStartAnimation = true;
                TriggerStartGameTransition(delegate ()
                 {
                     Logger.Log("Start game transition finished, triggering HUD panel start animation", ELogType.GameInitialization);
                     // The intro colour comes from the last game card, the same source as
                     // startingColor.
                     MonoSingleton<GameManager>.Instance.CurrentGame.HUD.PanelInfo.DoStartAnimation(GameInfo.GameCards.Last().StartingColor, delegate ()
                     {
                         IsGameStarted = true;
                         m_IsDoingStartAnimation = false;

                         //ask ai for first move if applicable
                         if (GameInfo.GameState.Base.Events.Count == 0 || !(GameInfo.GameState.Base.Events[0] is MovePawn))
                         {
                             AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.Agent.Play();
                         }

                         //check if we are able to play at the start of the game
                         if (AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.IsMe() && Board.State.CurrentPlayer.Player.Agent is HumanAgent && !Board.State.CanPlayerPlay(Board.State.CurrentPlayer))
                         {
                             NoAvailableMovesScreen lScreen = (NoAvailableMovesScreen)MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.NoAvailableMovesScreen);
                             lScreen.Initialize(Board.State.CurrentPlayer.IsInverseSide);
                         }

                         //game is loaded but other player has forfeited
                         if (GameInfo.OtherPlayerHasForfeited)
                         {
                             PauseGame();
                         }

                         // A reloaded game may already be decided, so the end check runs as soon
                         // as the intro finishes.
                         CheckEndOfGame();
                     });
                 });
            }
            else //when loading a game, we don't do the start animations
            {
                // Without an intro, Update can start replaying queued events on its next call.
                m_IsDoingStartAnimation = false;
            }
        }

        public void PauseGame()
        {
            WaitingToPauseGame = true;
        }

        /// <summary>
        /// The state returns to waiting only if the flow actually reached GamePaused. An AI turn is
        /// restarted when no event is queued.
        /// </summary>
        public void ResumeGame()
        {
            WaitingToPauseGame = false;

            if (State == EGameFlowState.GamePaused)
            {
                State = EGameFlowState.WaitingForNextEvent;
            }

            if (!GameInfo.GameState.IsThereWaitingEvent() && Board.State.CurrentPlayer.Player.Agent is AiAgent)
            {
                Board.State.CurrentPlayer.Player.Agent.Play();
            }
        }

        public void EndGame()
        {
            ForceGameEnd = true;
        }

        /// <summary>
        /// Confirmations for other game ids are ignored. For this game the handler removes itself,
        /// leaves, and ends the current game only if it had started.
        /// </summary>
        private void OnGameOutcomeConfirmationSentHandler(long aGameID)
        {
            if (GameInfo.GameID == aGameID)
            {
                AsmodeeManager.Instance.ServerConnection.OnGameOutcomeConfirmationSent -= OnGameOutcomeConfirmationSentHandler;
                AsmodeeManager.Instance.ServerConnection.LeaveGame(true);

                if (MonoSingleton<GameManager>.Instance.CurrentGame != null && MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.IsGameStarted)
                {
                    MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
                }
            }
        }

        /// <summary>
        /// Stops a running player-change animation so its callback does not run after teardown. The
        /// touch handler is removed only while an InputManager instance still exists.
        /// </summary>
        public void Destroy()
        {
            if (m_PlayerChangeCoroutine != null)
            {
                MonoSingleton<GameManager>.Instance.StopCoroutine(m_PlayerChangeCoroutine);
            }

            if (MonoSingleton<InputManager>.IsInstantiated)
            {
                MonoSingleton<InputManager>.Instance.OnTouchDownTrigger -= OnTouchHandler;
            }
        }

        /// <summary>
        /// Starts the shadow and card animations together and polls each frame until both callbacks
        /// have fired, then runs aCallback. The shadow follows the new current player, while the
        /// cards follow cardPlayer, the player captured before the switch.
        /// </summary>
        private IEnumerator TriggerAnimation(PlayerState cardPlayer, Action aCallback)
        {
            bool lShadowAnimCompleted = false;
            bool lCardAnimCompleted = false;

            Board.TriggerBoardShadowAnimation(Board.State.CurrentPlayer, IsGameStarted, false, delegate ()
            {
                lShadowAnimCompleted = true;
            });

            Hud.TriggerCardSwitchAnimation(cardPlayer, IsGameStarted, delegate ()
            {
                lCardAnimCompleted = true;
            });

            while (!lShadowAnimCompleted || !lCardAnimCompleted)
            {
                yield return null;
            }

            if (aCallback != null)
            {
                aCallback();
            }
        }

        /// <summary>
        /// Kept so Destroy can stop the animation started by the latest player change.
        /// </summary>
        private Coroutine m_PlayerChangeCoroutine;
        private void HandlePlayerChangeEvent(OnitamaPlayer aNewCurrentPlayer)
        {
            PlayerState lCurrentPlayer = Board.State.CurrentPlayer;
            // The new current player is found by GUID; First throws if none matches.
            Board.State.SetCurrentPlayerID(Board.State.Players.IndexOf(Board.State.Players.First(p => p.Player.GUID.Equals(aNewCurrentPlayer.GUID))));
            m_InputActive = false;

            // A reload replays moves quickly; once Moves.Count reaches InitializationMovesCount,
            // for example 3 of 3, the game counts as started and the transition plays once.
            if (!IsGameStarted && Moves.Count >= GameInfo.InitializationMovesCount)
            {
                IsGameStarted = true;
                TriggerStartGameTransition();

                //game is loaded but other player has forfeited
                if (GameInfo.OtherPlayerHasForfeited)
                {
                    PauseGame();
                }
            }

            // The previous current player is passed so that player's cards switch out while the
            // new player's board shadow is shown.
            m_PlayerChangeCoroutine = MonoSingleton<GameManager>.Instance.StartCoroutine(TriggerAnimation(lCurrentPlayer, delegate ()
            {
                Hud.UpdateCards(false);
                State = EGameFlowState.WaitingForNextEvent;

                RaiseOnGameEventEnded(typeof(PlayerChange).Name);

                // Input reopens only when the local player is the proxy; for a remote proxy it
                // stays off until a later player change.
                if (AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.IsMe())
                {
                    m_InputActive = true;

                    // No AI prompt or no-moves screen is shown while another event is still
                    // queued, since that event will change the board first.
                    if (IsGameStarted && !ForceGameEnd && !GameInfo.GameState.IsThereWaitingEvent())
                    {
                        if (Board.State.CurrentPlayer.Player.Agent is AiAgent)
                        {
                            Board.State.CurrentPlayer.Player.Agent.Play();
                        }
                        else if (!Board.State.CanPlayerPlay(Board.State.CurrentPlayer))//check if we are able to play at the start of the game
                        {
                            NoAvailableMovesScreen lScreen = (NoAvailableMovesScreen)MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.NoAvailableMovesScreen);
                            lScreen.Initialize(Board.State.CurrentPlayer.IsInverseSide);
                        }
                    }
                }
            }));
        }
        #endregion
        #region TouchHandling

        /// <summary>
        /// Checks run in order: the instant-kill toggle, the move-anything toggle, turn and state
        /// gates, then a pawn touch with a fallback to a square touch.
        /// </summary>
        public void OnTouchHandler(InputData aInputData)
        {
            //insta kill event cheat code, destroy pawn, check win condition and end game
            if (InstaKillActive)
            {
                // The touched pawn leaves its owner's list and its grid square at once. Its
                // colliders are destroyed so it cannot be touched during the death animation, and
                // the object is destroyed after the animation.
                if (aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<Pawn>()) != null)
                {
                    GameObject lTouchedPawn = aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<Pawn>());

                    if (lTouchedPawn != null)
                    {
                        Pawn lPawnToKill = lTouchedPawn.GetComponent<Pawn>();
                        // The owner is found by the pawn's colour.
                        PlayerState lPlayerOwner = Board.State.Players.Find(p => p.PlayerColor == lPawnToKill.Color);
                        lPlayerOwner.PlayerPawns.Remove(lPawnToKill);
                        Vector2 lPawnPosition = Board.State.GetPawnPosition(lPawnToKill);
                        Board.State.Grid[(int)lPawnPosition.x, (int)lPawnPosition.y].PawnOnPosition = null;

                        List<Collider> lColliders = lPawnToKill.GetComponentsInChildren<Collider>().ToList();
                        foreach (Collider lCollider in lColliders)
                        {
                            UnityEngine.Object.Destroy(lCollider);
                        }

                        lPawnToKill.TriggerDeathAnimation(delegate ()
                        {
                            UnityEngine.Object.Destroy(lPawnToKill.gameObject);
                        });
                    }
                }

                return;
            }
            else if (MoveAnything)
            {
                // Touching a pawn selects it and highlights its square green. Touching a square
                // moves the selected pawn there with no rule checks.
                if (aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<Pawn>()) != null)
                {

                    GameObject lTouchedPawn = aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<Pawn>());
                    if (lTouchedPawn != null)
                    {
                        Pawn lPawnToSelect = lTouchedPawn.GetComponent<Pawn>();
                        if (lPawnToSelect != null)
                        {
                            // Clears any normal selection and the previous free-move highlight
                            // before the new pawn is highlighted.
                            Board.DeselectPawn();

                            if (MoveAnythingSelectedPawn != null)
                            {
                                Board.State.GetGridElement(Board.State.GetPawnPosition(MoveAnythingSelectedPawn)).GridElement.HideSelection();
                            }

                            MoveAnythingSelectedPawn = lPawnToSelect;
                            GridElement gridElement = Board.State.GetGridElement(Board.State.GetPawnPosition(MoveAnythingSelectedPawn)).GridElement;
                            gridElement.ShowSelection(Color.green, Color.green);
                        }
                    }
                }
                else
                {
                    GameObject lTouchedGridElement = aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<GridElement>());
                    if (lTouchedGridElement != null)
                    {
                        GridElement lGridElement = lTouchedGridElement.GetComponent<GridElement>();
                        // A square touched before any pawn was selected has nothing to move.
                        if (lGridElement != null && MoveAnythingSelectedPawn != null)
                        {
                            if (MoveAnythingSelectedPawn != null)
                            {
                                Board.State.GetGridElement(Board.State.GetPawnPosition(MoveAnythingSelectedPawn)).GridElement.HideSelection();
                            }

                            // The board state is updated before the jump tween starts, so later
                            // position lookups already see the new square.
                            GridElementData lGridElementData = Board.State.GetGridElement(Board.State.GetPawnPosition(MoveAnythingSelectedPawn));
                            if (lGridElementData != null)
                            {
                                lGridElementData.RemovePawnFromGridPosition();
                            }
                            GridElementData lNewGridElementData = Board.State.GetGridElement(lGridElement.Position);
                            if (lNewGridElementData != null)
                            {
                                lNewGridElementData.AddPawnToGridPosition(MoveAnythingSelectedPawn);
                            }
                            // A local copy is kept because the field is cleared before the tween's
                            // callback runs.
                            Pawn lPawnForTween = MoveAnythingSelectedPawn;

                            // The pawn jumps once, with power 2, over 0.5 seconds to the square's
                            // world position at Board.PawnHeight, converted into its parent's
                            // local space.
                            DOTween.Sequence().AppendCallback(delegate ()
                            {
                                lPawnForTween.TriggerMoveAnimationSequence(false);
                            }).Append(lPawnForTween.transform.DOLocalJump(lPawnForTween.transform.parent.InverseTransformPoint(new Vector3(lGridElement.transform.position.x, Board.PawnHeight, lGridElement.transform.position.z)), 2, 1, 0.5f, false));

                            MoveAnythingSelectedPawn = null;
                        }
                    }

                }



                return;
            }

            // If the last recorded move belongs to the current player, that player has already
            // moved and is waiting for the PlayerChange event.
            if (Moves.Count > 0)
            {
                if (Moves.Last().PlayerLocalID == GameInfo.GetLocalIDWithPlayer(Board.State.CurrentPlayer.Player))
                {
                    return;
                }
            }

            // Touches over UI, during initialization, with input closed, or before the game has
            // started are ignored.
            if (aInputData.IsOverUI || State == EGameFlowState.Initializing || !m_InputActive || !IsGameStarted)
            {
                return;
            }

            // AI turns and a forced game end take no touches.
            if ((Board.State.CurrentPlayer.Player.Agent is AiAgent) || ForceGameEnd)
            {
                return;
            }

            // Only the first touched object with a Pawn is tried.
            GameObject lTouchedObject = aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<Pawn>());

            bool lTouchedPawnSuccessfully = false;
            if (lTouchedObject != null)
            {
                Pawn lPawnToSelect = lTouchedObject.GetComponent<Pawn>();

                lTouchedPawnSuccessfully = TouchPawn(lPawnToSelect);
            }

            // When the pawn is rejected, as for an opponent's pawn or the same pawn touched again,
            // a square hit by the same touch is tried. This lets a touch on an enemy pawn target
            // its square.
            if (!lTouchedPawnSuccessfully)
            {
                lTouchedObject = aInputData.TouchedGameObjects.FirstOrDefault(g => g.gameObject.GetComponent<GridElement>());
                if (lTouchedObject != null)
                {
                    GridElement lGridElement = lTouchedObject.GetComponent<GridElement>();
                    GridElementData lGridElementData = Board.State.GetGridElement(lGridElement.Position);
                    TouchGridElement(lGridElementData);
                }
            }
        }

        /// <summary>
        /// Returns true only when the pawn becomes the new selection; a false result makes
        /// OnTouchHandler try a square.
        /// </summary>
        private bool TouchPawn(Pawn aPawn, bool aCheckMyTurn = true)
        {
            // aCheckMyTurn is true by default, and the only call here uses the default.
            if (aCheckMyTurn && !AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.IsMe())//the action is to be sent over the network but it is not my turn
            {
                return false;
            }

            // Only pawns owned by the current player can be selected.
            if (aPawn.PlayerOwner != GameInfo.GetOnitamaCurrentPlayer())
            {
                return false;
            }

            if (TutorialBlockPawnSelection)
            {
                //pawn selections are blocked by tutorial
                return false;
            }

            if (TutorialForcePawnSelection != null && aPawn != TutorialForcePawnSelection)
            {
                //tutorials force a specific pawn to be selected
                return false;
            }

            if (SelectedPawn != null)
            {
                if (aPawn == SelectedPawn)
                {
                    //pawn already selected
                    return false;
                }
                else
                {
                    //another pawn must be deselected first
                    Logger.Log("Deselecting pawn because of clicking on pawn.", ELogType.Input);
                }
            }

            //pawn is valid for selection
            AudioInterface.PlaySound("Onitama_Select");
            // The new pawn replaces the old selection directly; Board.SelectPawn receives the new
            // position and colour.
            SelectedPawn = aPawn;
            RaiseOnPawnSelected(SelectedPawn);
            Board.SelectPawn(Board.State.GetPawnPosition(aPawn), aPawn.Color);
            // Highlights the targets of the current player's selected card for the new pawn.
            CalculatePossiblePositions();

            return true;
        }

        /// <summary>
        /// Turns a square touch into a queued move when a pawn is selected and the square is a
        /// legal target for the selected card.
        /// </summary>
        private void TouchGridElement(GridElementData aGridElementData)
        {
            if (!AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.IsMe())//the action is to be sent over the network but it is not my turn
            {
                return;
            }

            if (TutorialBlockBoardPositionSelection)
            {
                //grid selections are blocked by tutorial
                if (Vector2.Distance(TutorialForcedBoardPosition, aGridElementData.Position) != 0)//current selection must match the forced position
                {
                    return;
                }
            }

            RaiseOnBoardPositionSelected(aGridElementData.Position);

            // The square's ColumnID must match a target's x and its RowID the target's y.
            if (SelectedPawn && Board.State.GetAllPossiblePositions(SelectedPawn, Board.State.CurrentPlayer.Cards[Board.State.CurrentPlayer.SelectedCardID]).Exists(v => v.x == aGridElementData.ColumnID && v.y == aGridElementData.RowID))//moving pawn
            {
                // The move records the selected pawn's position, the selected card and the current
                // player's local id; it is executed only after Update dequeues it.
                PlayerMove lPlayerMove = new PlayerMove(Board.State.GetPawnPosition(SelectedPawn), Board.State.CurrentPlayer.SelectedCard.CardID, aGridElementData.Position, GameInfo.GetLocalIDWithPlayer(Board.State.CurrentPlayer.Player));
                AddPlayerMoveToQueue(lPlayerMove);

                // Stops card switching once a move is committed.
                Hud.PreventCardsSelection();
            }

        }

        /// <summary>
        /// Update calls this with aSendOnNetwork false, so queued moves skip the proxy check; the
        /// default true applies that check first.
        /// </summary>
        private void ExecutePlayerAction(PlayerMove aMove, bool aSendOnNetwork = true)
        {
            if (aSendOnNetwork)
            {
                if (!AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayer.IsMe())//the action is to be sent over the network but it is not my turn
                {
                    return;
                }
            }

            if (MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.NoAvailableMovesScreen))
            {
                MonoSingleton<ScreenManager>.Instance.HideScreen(EScreen.NoAvailableMovesScreen);
            }

            // Every executed move is recorded, whether replayed or live.
            Moves.Add(aMove);

            // Only offline games that have started, have no forfeited opponent and are not
            // tutorials save the move list after each move.
            if (!GameInfo.IsOnline &&
                IsGameStarted && !GameInfo.OtherPlayerHasForfeited)
            {
                if (GameInfo.LocalSave == null || !GameInfo.LocalSave.IsTutorial)
                {
                    OnitamaApplicationManager.Instance.Configuration.LocalSave.PlayerMoves = Moves;
                    OnitamaApplicationManager.Instance.SaveGameConfiguration();
                }
            }

            // Replayed moves before the start animate in 0.1 seconds instead of 1 second.
            float lMoveTime = !IsGameStarted ? 0.1f : 1f;
            Board.State.CurrentPlayer.SelectCard(aMove.CardUsed);
            // The callback receives the captured pawn, or null when nothing was captured.
            Board.MovePawn(Board.State.CurrentPlayer, Cards.Find(c => c.CardID == aMove.CardUsed), Board.State.GetPawnAtPosition(aMove.InitialPosition), aMove.TargetPosition, lMoveTime, delegate (Pawn aPawnToDelete)
            {
                if (aPawnToDelete != null)
                {
                    Board.State.GetPlayerDataByOnitamaPlayer(aPawnToDelete.PlayerOwner).PlayerPawns.Remove(aPawnToDelete);
                }

                // For a human mover, input stays closed until the next player change reopens it.
                if (Board.State.CurrentPlayer.Player.Agent is HumanAgent)
                {
                    m_InputActive = false;
                }

                DeselectPawn();
                Board.ClearAllSelectedGridElements();
                Logger.Log("End player turn.", ELogType.Input);

                // Waiting is restored before the end check, so a pause requested by CheckEndOfGame
                // can take effect on the next Update.
                State = EGameFlowState.WaitingForNextEvent;

                RaiseOnGameEventEnded(typeof(MovePawn).Name);

                CheckEndOfGame();
            });
        }

        /// <summary>
        /// Does not move anything itself: the move becomes a MovePawn event in the shared game
        /// state, input is closed and the turn is ended. Update later dequeues and executes it.
        /// </summary>
        public void AddPlayerMoveToQueue(PlayerMove aMoveToAdd)
        {
            MovePawn lPawnMoveAction = new MovePawn
            {
                Card = aMoveToAdd.CardUsed,

                StartXPos = (int)aMoveToAdd.InitialPosition.x,
                StartYPos = (int)aMoveToAdd.InitialPosition.y,

                EndXPos = (int)aMoveToAdd.TargetPosition.x,
                EndYPos = (int)aMoveToAdd.TargetPosition.y,

                PlayerLocalId = aMoveToAdd.PlayerLocalID,
            };

            m_InputActive = false;
            AsmodeeManager.Instance.ServerConnection.GameInfo.GameState.AddEvent(lPawnMoveAction, GameInfo.IsOnline);
            AsmodeeManager.Instance.ServerConnection.EndTurn();
        }

        public void DeselectPawn()
        {
            // Board.DeselectPawn runs only when a pawn is selected, but the field is cleared
            // either way.
            if (SelectedPawn)
            {
                Board.DeselectPawn();
            }
            SelectedPawn = null;
        }

        /// <summary>
        /// A winner found on the board ends the game. If there is no winner, a timed-out opponent
        /// in the current status report sets OtherPlayerHasForfeited and pauses the flow, and Update
        /// reports the win once the flow is paused.
        /// </summary>
        public void CheckEndOfGame()
        {
            //end of game by one player winning game
            PlayerState lWinningPlayer = Board.State.GetGameWinner();
            if (lWinningPlayer == null)
            {
                // Only a StatusReport in the current game details is checked for timeouts.
                if (AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails is StatusReport lCurrentGameStatus)
                {
                    if (lCurrentGameStatus.timed_out_players != null)
                    {
                        // The first timed-out player who is not the local player sets the forfeit
                        // and returns; a timeout of the local player does nothing here.
                        foreach (int lTimedOutPlayer in lCurrentGameStatus.timed_out_players)
                        {
                            com.zenmerix.Player lPlayerObject = lCurrentGameStatus.players.Find(p => p.id == lTimedOutPlayer);
                            if (lPlayerObject.w_w_w_id != AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id)
                            {
                                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.LoadingScreen);
                                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.BackgroundScreen);
                                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.MatchmakingScreen);

                                //notify that we certainly won by timeout
                                GameInfo.OtherPlayerHasForfeited = true;
                                // Only a request: Update sends the outcome once the flow is
                                // waiting.
                                PauseGame();
                                return;
                            }
                        }
                    }
                }
            }
            else//found a winner
            {
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.LoadingScreen);
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.BackgroundScreen);
                MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.MatchmakingScreen);

                // This leaves WaitingForNextEvent, so Update dequeues nothing more.
                State = EGameFlowState.GameEnded;

                //close chat if open
                SettingsChatScreen lSettingsScreen = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;
                lSettingsScreen.Options.CloseOptionScreen();
                lSettingsScreen.Chat.CloseChatScreen();
                lSettingsScreen.Options.DisableHandle();
                lSettingsScreen.Chat.DisableHandle();

                // In an online game only the winner's client sends the outcome, matched by the
                // DowPlayer w_w_w_id of the connection's player.
                if (GameInfo.IsOnline)
                {
                    if (lWinningPlayer.Player.DowPlayer.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.w_w_w_id)
                    {
                        NotifyGameWithWinner(lWinningPlayer);
                    }
                }
                else//local game over
                {
                    // A local game is aborted on the server connection instead of reporting an
                    // outcome.
                    AsmodeeManager.Instance.ServerConnection.AbortGame();

                    //increment AI level if we won against a tutorial
                    if (GameInfo.LocalSave != null && GameInfo.LocalSave.IsTutorial)
                    {
                        if (lWinningPlayer.IsHuman)
                        {
                            // A tutorial win raises DefaultAILevel to at least 1 and never lowers
                            // it: 0 becomes 1, while 2 stays 2.
                            int lTargetLevel = 1;
                            if (OnitamaApplicationManager.Instance.Configuration.Settings.DefaultAILevel < lTargetLevel)
                            {
                                OnitamaApplicationManager.Instance.Configuration.Settings.DefaultAILevel = lTargetLevel;
                            }
                        }
                    }
                }

                if (AudioInterface.IsMusicPlaying())
                {
                    AudioInterface.StopMusic();
                }

                Hud.TopHudPlayer.RemoveAllSelections();
                Hud.BottomHudPlayer.RemoveAllSelections();

                // True when every player still has a king pawn; it picks which of two end texts is
                // shown.
                bool lKingPawnStillExists = Board.State.Players.All(p => p.PlayerPawns.Exists(delegate (Pawn pawn) { return pawn.IsKingPawn; }));
                EndOfGameScreen lEndGameScreen = MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.EndOfGameScreen) as EndOfGameScreen;
                lEndGameScreen.ShowEndGameText(LocalizationInterface.GetLocalizedText(lKingPawnStillExists ? "In-Game/WayoftheStream" : "In-Game/WayoftheStone"), 1f);

                // The current game ends 2.5 seconds later, leaving the end screen visible until
                // then.
                DOTween.Sequence().AppendInterval(2.5f).AppendCallback(delegate ()
                {
                    MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
                });
                return;
            }

            // Reached only when there is no winner and no opponent timeout.
            Board.ClearAllSelectedGridElements();
        }

        /// <summary>
        /// Ranks the given winner 1 and the first other player 2 by their local ids, then reports
        /// the result with GameOver.
        /// </summary>
        private void NotifyGameWithWinner(PlayerState aGameWinner)
        {
            PlayerState lGameLoser = Board.State.Players.First(p => p.Player != aGameWinner.Player);

            List<Tuple<int, int>> lPlayerOutcome = new List<Tuple<int, int>>();
            lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(aGameWinner.Player), 1));
            lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(lGameLoser.Player), 2));

            AsmodeeManager.Instance.ServerConnection.GameOver(GameInfo, lPlayerOutcome);
        }

        /// <summary>
        /// Clears all highlights, then highlights each target of the selected pawn for the current
        /// player's selected card; it does nothing without a selected pawn.
        /// </summary>
        public void CalculatePossiblePositions()
        {
            if (SelectedPawn == null)
            {
                return;
            }

            List<Vector2> lMovementPositions = Board.State.GetAllPossiblePositions(SelectedPawn, Board.State.CurrentPlayer.Cards[Board.State.CurrentPlayer.SelectedCardID]);

            Board.ClearAllSelectedGridElements();
            foreach (Vector2 lPosition in lMovementPositions)
            {
                Board.SelectGridElementAtPosition(lPosition);
            }
        }

        public ActionCard GetLeftOverCard()
        {
            return Board.State.LeftOverCard;
        }
        #endregion

        #region Tutorial Helper Functions
        /// <summary>
        /// The old forced position is passed before the field is updated, so the board can swap the
        /// highlight from the old square to the new one.
        /// </summary>
        public void BlockBoardPositionSelection(Vector2 aForcedPosition)
        {
            TutorialBlockBoardPositionSelection = true;
            Board.TutorialHighlightForcedSelection(aForcedPosition, TutorialForcedBoardPosition);
            TutorialForcedBoardPosition = aForcedPosition;
        }

        /// <summary>
        /// Passing (-1,-1) with the old position clears the tutorial highlight before the field is
        /// reset.
        /// </summary>
        public void UnblockBoardPositionSelection()
        {
            Board.TutorialHighlightForcedSelection(Vector2.one * -1, TutorialForcedBoardPosition);
            TutorialBlockBoardPositionSelection = false;
            TutorialForcedBoardPosition = Vector2.one * -1;
        }

        public void BlockPawnSelection()
        {
            TutorialBlockPawnSelection = true;
        }

        public void UnblockPawnSelection()
        {
            TutorialBlockPawnSelection = false;
        }

        public void SetTutorialForcePawnSelection(Pawn aPawnToForceSelectionOnto)
        {
            TutorialForcePawnSelection = aPawnToForceSelectionOnto;
        }

        public void TutorialCardSelectionConstraint(List<string> aCardsAllowed)
        {
            TutorialCardsAllowed = aCardsAllowed;
        }

        /// <summary>
        /// Card choice is refused while the last move belongs to the current player. Otherwise it
        /// is allowed freely when the tutorial list is empty, and only for listed card ids when it
        /// is not.
        /// </summary>
        public bool CanSelectCard(ActionCard aCardToSelect)
        {
            if (Moves.Count > 0)
            {
                if (Moves.Last().PlayerLocalID == GameInfo.GetLocalIDWithPlayer(Board.State.CurrentPlayer.Player))
                {
                    return false;
                }
            }

            if (TutorialCardsAllowed.Count == 0)
            {
                return true;
            }
            else
            {
                return TutorialCardsAllowed.Contains(aCardToSelect.CardID);
            }
        }

        /// <summary>
        /// Removes the current player's king pawn, lets GetGameWinner pick the winner and ends the
        /// game. Online, the outcome is sent only when the last recorded move is the local
        /// player's; Moves.Last throws if no move exists. The game ends 3.5 seconds later.
        /// </summary>
        public void TriggerInstantWin()
        {
            Board.State.CurrentPlayer.PlayerPawns.Remove(Board.State.CurrentPlayer.KingPawn);

            PlayerState lWinningPlayer = Board.State.GetGameWinner();
            State = EGameFlowState.GameEnded;

            if (GameInfo.IsOnline)
            {
                //local win!
                if (GameInfo.GetPlayerWithLocalId(Moves.Last().PlayerLocalID).DowPlayer.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.w_w_w_id)
                {
                    PlayerState lGameLoser = Board.State.Players.First(p => p.Player != lWinningPlayer.Player);

                    List<Tuple<int, int>> lPlayerOutcome = new List<Tuple<int, int>>();
                    lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(lWinningPlayer.Player), 1));
                    lPlayerOutcome.Add(new Tuple<int, int>(AsmodeeManager.Instance.ServerConnection.GameInfo.GetLocalIDWithPlayer(lGameLoser.Player), 2));

                    AsmodeeManager.Instance.ServerConnection.GameOver(GameInfo, lPlayerOutcome);
                }
            }
            else
            {
                AsmodeeManager.Instance.ServerConnection.AbortGame();
            }

            if (AudioInterface.IsMusicPlaying())
            {
                AudioInterface.StopMusic();
            }

            DOTween.Sequence().AppendInterval(3.5f).AppendCallback(delegate ()
            {
                MonoSingleton<GameManager>.Instance.CurrentGame.EndGame();
            });
        }

        /// <summary>
        /// Turning the toggle off hides the free-move highlight. Any other call copies the normal
        /// selection into MoveAnythingSelectedPawn so a selected pawn can be moved freely at once.
        /// </summary>
        public void ToggleMoveAnywherePawn(bool aMoveAnywhere)
        {
            if (MoveAnything && !aMoveAnywhere)
            {
                if (MoveAnythingSelectedPawn != null)
                {
                    Board.State.GetGridElement(Board.State.GetPawnPosition(MoveAnythingSelectedPawn)).GridElement.HideSelection();
                }
            }
            else
            {
                //copy current pawn over
                MoveAnythingSelectedPawn = SelectedPawn;
            }

            MoveAnything = aMoveAnywhere;
        }
        #endregion
    }

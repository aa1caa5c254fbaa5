/*
 * Builds and drives the visible game board: it applies a skin, places torii and pawns, turns the
 * board so one colour sits at the bottom, animates moves and shows selection and target
 * highlights. SetupBoard must run first, because it creates the BoardState that every later call
 * reads or changes. It fills that state's grid from the scene columns and then starts pawn
 * creation, which writes each pawn into the state as it is placed. MovePawn changes the BoardState
 * at once and then only plays the matching animation. The colour chosen by the last SelectPawn or
 * SetBoardRotation call sets the colours that ShowTarget uses, and m_ActiveTargets holds what
 * ResetTargets must undo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using LorvaTor;
using LorvaTor.LoggerModule;
using LorvaTor.Audio;
using LorvaTor.TutorialModule;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;

public class BoardComponent : MonoBehaviour
{
    #region variables & properties

    //Board objects
    public List<GridColum> GridColums;
    public GameObject BluePawnsContainer;
    public GameObject RedPawnsContainer;
    public Transform BlueToriiContainer;
    public Transform RedToriiContainer;
    public GameObject BoardPlane;

    [Header("Board Renderers")]
    public SpriteRenderer Tatami;
    public SpriteRenderer BoardBlueBackgroundRenderer;
    public SpriteRenderer BoardRedBackgroundRenderer;

    [Header("Temples")]
    public SpriteRenderer TopTemple;
    public SpriteRenderer BottomTemple;
    public Animator TopTempleAnimator;
    public Animator BottomTempleAnimator;

    [Header("Selection & Targets")]
    public GameObject PawnSelectionPrefab;
    public GameObject PawnTargetPrefab;

    /// <summary>
    /// World-space height at which pawns are placed and to which they land after a jump; only x and
    /// z come from the grid element.
    /// </summary>
    public float PawnHeight = 1.14f;

    [SerializeField] Animator LightAnimator;
    [Header("Shadow")]
    [SerializeField] float LightAnimationTime = 1f;
    [SerializeField] Color BlueShadowColor;
    [SerializeField] Color RedShadowColor;
    
    /// <summary>
    /// Read back from the transform after SetBoardRotation, so it is true only when red was put at
    /// the bottom.
    /// </summary>
    public bool BoardIsFlipped { get; private set; }
    public Torii BlueTorii { get; private set; }
    public Torii RedTorii { get; private set; }
    /// <summary>
    /// Created in SetupBoard; null until then, so callers that read the grid or pawns need setup to
    /// have run.
    /// </summary>
    [HideInInspector] public BoardState State;
    [HideInInspector] public List<Pawn> RedPawns = new List<Pawn>();
    [HideInInspector] public List<Pawn> BluePawns = new List<Pawn>();
    public EPlayerColor BottomColor { get; private set; } = EPlayerColor.Blue;

    //Private variables
    private EPlayerColor m_CurrentColor;
    private GridElement m_CurrentSelection;
    /// <summary>
    /// Grid elements lit by ShowTarget since the last ResetTargets; the same element can appear
    /// more than once if the same position is shown twice.
    /// </summary>
    private List<GridElement> m_ActiveTargets = new List<GridElement>();
    #endregion

    /// <summary>
    /// Coroutine: callers must run it to its end before using State, since pawns are added to the
    /// grid over several frames.
    /// </summary>
    public IEnumerator SetupBoard(DLCSkinSettings aSkinSettings)
    {
        //Set up skin
        Tatami.sprite = aSkinSettings.TatamiSprite;
        BoardBlueBackgroundRenderer.sprite = aSkinSettings.BoardBlueBackgroundSprite;
        BoardRedBackgroundRenderer.sprite = aSkinSettings.BoardRedBackgroundSprite;
        BottomTemple.sprite = TopTemple.sprite = aSkinSettings.BoardTempleSprite;
        BottomTemple.color = aSkinSettings.BoardTempleSpriteBlueColor;
        TopTemple.color = aSkinSettings.BoardTempleSpriteRedColor;

        // Torii are only built when the skin supplies a prefab; otherwise BlueTorii and RedTorii
        // stay null.
        if (aSkinSettings.ToriiPrefab != null)
        {
            BlueTorii = Instantiate(aSkinSettings.ToriiPrefab).GetComponent<Torii>();
            BlueTorii.transform.SetParent(BlueToriiContainer);
            BlueTorii.transform.localPosition = Vector3.zero;
            BlueTorii.transform.localScale = Vector3.one;
            BlueTorii.SetToriiColor(EPlayerColor.Blue);

            RedTorii = Instantiate(aSkinSettings.ToriiPrefab).GetComponent<Torii>();
            RedTorii.transform.SetParent(RedToriiContainer);
            RedTorii.transform.localPosition = Vector3.zero;
            RedTorii.transform.localScale = Vector3.one;
            RedTorii.SetToriiColor(EPlayerColor.Red);
        }

        //Set Up Board State.
        State = new BoardState();  
        // Column index j becomes the grid's first index and the element index i the second, so
        // GridColums[2].GridElements[0] is Grid[2,0]; more than 5 columns or elements would
        // overflow the 5x5 grid.
        for (int j = 0; j < GridColums.Count; j++)
        {
            for (int i = 0; i < GridColums[j].GridElements.Count; i++)
            {
                State.Grid[j, i] = new GridElementData(GridColums[j].GridElements[i], j, i);
                GridColums[j].GridElements[i].CreateAssets(PawnSelectionPrefab, PawnTargetPrefab);
            }
        }

        // Pawns go in after the grid exists, because placing each one writes it into State.Grid.
        yield return InstantiatePawns(aSkinSettings);
    }

    /// <summary>
    /// Also stores the starting colour as the current highlight colour.
    /// </summary>
    public void SetBoardRotation(EPlayerColor aStartingColor)
    {
        m_CurrentColor = aStartingColor;

        if (GameManager.Instance.CurrentGame.GameInfo.IsOnline)
        {
            // Online, only the first player keeps the starting colour at the bottom; e.g. starting
            // colour Red and the local player second gives Blue at the bottom.
            var isFirstPlayer = GameManager.Instance.CurrentGame.GameInfo.GameConfiguration.first_player == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.id;
            // The first player plays the starting colour; the other player gets the other colour at
            // the bottom.
            BottomColor = isFirstPlayer ? aStartingColor : aStartingColor == EPlayerColor.Blue
                ? EPlayerColor.Red
                : EPlayerColor.Blue;
        }
        else
        {
            // Offline: two humans always get Blue at the bottom, two AIs follow whoever is current
            // in State, and a mixed game puts the first human's colour at the bottom.
            var allAgentsAreHuman =
                GameManager.Instance.CurrentGame.GameInfo.GetAllPlayers().All(p => p.Agent is HumanAgent);
            var allAgentsAreAi = GameManager.Instance.CurrentGame.GameInfo.GetAllPlayers().All(p => p.Agent is AiAgent);

            if (allAgentsAreHuman)
            {
                BottomColor = EPlayerColor.Blue;
            }
            else if (allAgentsAreAi)
            {
                BottomColor = State.CurrentPlayer.PlayerColor;
            }
            else
            {
                BottomColor = State.Players.First(p => p.Player.Agent is HumanAgent).PlayerColor;
            }
        }

        // Blue at the bottom keeps the board at 0 degrees; red turns it 180 degrees around the
        // vertical axis.
        transform.eulerAngles = new Vector3(0, BottomColor == EPlayerColor.Blue ? 0 : 180, 0);
        BoardIsFlipped = transform.eulerAngles.y == 180;

    }

    /// <summary>
    /// Turns the light and every pawn shadow toward the side that is about to play, then runs the
    /// callback after the light duration or after zero time.
    /// </summary>
    public void TriggerBoardShadowAnimation(PlayerState aPlayerToPlay, bool aUseAnimationTime, bool aRequestFromTutorial = false, System.Action aCallback = null)
    {
        // While a tutorial runs, only calls that the tutorial makes itself play the animation; the
        // rest just run the callback.
        if(TutorialManager.Instance.IsTutorialActive() && !aRequestFromTutorial)
        {
            aCallback?.Invoke();
            return;
        }
        // Blue to play uses the "RotateTop" trigger, red uses "RotateBottom"; the light and all
        // shadows get the same trigger so they stay in step.
        var rotationString = aPlayerToPlay.PlayerColor == EPlayerColor.Blue ? "RotateTop" : "RotateBottom";
        LightAnimator.SetTrigger(rotationString);

        foreach(var player in State.Players)
        {
            foreach (var pawn in player.PlayerPawns)
            {
                pawn.ShadowAnimator.SetTrigger(rotationString);
            }
        }

        // The callback goes through a DOTween sequence even when the interval is zero.
        DOTween.Sequence().AppendInterval(aUseAnimationTime ? LightAnimationTime : 0).AppendCallback(() => aCallback?.Invoke());
    }

    /// <summary>
    /// Creates both kings, then the minions, alternating blue and red and waiting one end of frame
    /// after each instantiation before parenting and placing it.
    /// </summary>
    IEnumerator InstantiatePawns(DLCSkinSettings aSkinSetting)
    {
        var waitFrame = new WaitForEndOfFrame();
        BluePawns = new List<Pawn>();
        RedPawns = new List<Pawn>();
        // Kings start in column 2: blue on row 0 and red on row 4, which are the temple cells that
        // GetGameWinner checks.
        var newPawn = Instantiate(aSkinSetting.KingPawnPrefab).GetComponent<Pawn>();
        yield return waitFrame;
        newPawn.transform.SetParent(BluePawnsContainer.transform);
        newPawn.SetPawnColor(EPlayerColor.Blue);
        BluePawns.Add(newPawn);
        SetUpPawnInitialPosition(newPawn, new Vector2(2, 0));

        newPawn = Instantiate(aSkinSetting.KingPawnPrefab).GetComponent<Pawn>();
        yield return waitFrame;
        newPawn.transform.SetParent(RedPawnsContainer.transform);
        newPawn.SetPawnColor(EPlayerColor.Red);
        RedPawns.Add(newPawn);
        SetUpPawnInitialPosition(newPawn, new Vector2(2, 4));

        for (int i = 0; i < 4; i++)
        {
            newPawn = Instantiate(aSkinSetting.MinionPawnPrefab).GetComponent<Pawn>();
            yield return waitFrame;
            newPawn.transform.SetParent(BluePawnsContainer.transform);
            newPawn.SetPawnColor(EPlayerColor.Blue);
            BluePawns.Add(newPawn);
            // The offset skips column 2, so i = 0,1,2,3 gives columns 0,1,3,4; for example i = 2
            // gives 2 + 1 = 3.
            SetUpPawnInitialPosition(newPawn, new Vector2(i + (i >= 2 ? 1 : 0), 0));

            newPawn = Instantiate(aSkinSetting.MinionPawnPrefab).GetComponent<Pawn>();
            yield return waitFrame;
            newPawn.transform.SetParent(RedPawnsContainer.transform);
            newPawn.SetPawnColor(EPlayerColor.Red);
            RedPawns.Add(newPawn);
            SetUpPawnInitialPosition(newPawn, new Vector2(i + (i >= 2 ? 1 : 0), 4));
        }
    }
    #region grid element highlighting

    public void ClearAllSelectedGridElements()
    {
        ResetTargets();
    }

    public void SelectGridElementAtPosition(Vector2 aPosition)
    {
        ShowTarget(aPosition);
    }

    #endregion

    #region pawn movement on board state

    /// <summary>
    /// Updates the BoardState right away, then animates; the callback gets the captured pawn, or
    /// null when there is none.
    /// </summary>
    public void MovePawn(PlayerState aPlayingPlayer, ActionCard aCardUsed, Pawn aPawnToMove, Vector2 aGridPosition, float aMoveTime = 1f, System.Action<Pawn> aCallback = null)
    {
        var pawnCurrentlyAtPosition = State.MovePawn(aPlayingPlayer, aCardUsed, aPawnToMove, aGridPosition);

        var pawnToDelete = pawnCurrentlyAtPosition != null;

        // Winner and king-on-temple checks run after the state change, so they see the board as it
        // is after the move.
        var gameWinner = State.GetGameWinner();
        // True when a king lands on the enemy temple: column 2, row 4 for blue and row 0 for red.
        var kingPawnMovingToOpponentTemple = aPawnToMove && aPawnToMove.IsKingPawn &&
                                             (aPawnToMove.Color == EPlayerColor.Blue
                                                 ? Vector2.Distance(aGridPosition, new Vector2(2, 4)) == 0
                                                 : Vector2.Distance(aGridPosition, new Vector2(2, 0)) == 0);
        // With no pawn to move, only the card swap inside State.MovePawn happens, and the callback
        // runs at once.
        if (aPawnToMove)
        {

            var targetGridElement = State.GetGridElement(aGridPosition).GridElement;
            // The target is turned into the pawn parent's local space so DOLocalJump lands it on
            // the grid element at PawnHeight.
            var targetLocalPosition = aPawnToMove.transform.parent.InverseTransformPoint(new Vector3(targetGridElement.transform.position.x, PawnHeight, targetGridElement.transform.position.z));

            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // On a winning move, the winning pieces go to the highlight layer, the HUD
                    // animation ends and time runs at half speed until the last callback sets it
                    // back to 1.
                    if (gameWinner != null)
                    {
                        aPawnToMove.SetPawnOnHighlightLayer();
                        // A capture highlights the captured pawn; otherwise the temple that was
                        // reached, bottom for (2,0) and top for (2,4), plays its attack animation.
                        if (pawnToDelete)
                        {
                            pawnCurrentlyAtPosition.SetPawnOnHighlightLayer();
                        }
                        else if (Vector2.Distance(aGridPosition, new Vector2(2, 0)) == 0)
                        {
                            BottomTempleAnimator.SetTrigger("Attacked");
                            BottomTemple.gameObject.layer = LayerMask.NameToLayer("WinningPawn");
                        }
                        else if (Vector2.Distance(aGridPosition, new Vector2(2, 4)) == 0)
                        {
                            TopTempleAnimator.SetTrigger("Attacked");
                            TopTemple.gameObject.layer = LayerMask.NameToLayer("WinningPawn");
                        }

                        GameManager.Instance.CurrentGame.HUD.EndHUDAnimation();

                        Time.timeScale = 0.5f;
                    }
                })
                .AppendCallback((() =>
                {
                    // The plain move sound is skipped on captures and while the loading screen is
                    // up.
                    if (!ScreenManager.Instance.IsScreenShown(EScreen.LoadingScreen) && !pawnToDelete)
                        AudioInterface.PlaySound("Onitama_Unit Movement");
                    // Captures and a king reaching the enemy temple use the alternate move
                    // animation.
                    aPawnToMove.TriggerMoveAnimationSequence(pawnToDelete || kingPawnMovingToOpponentTemple);
                    if (pawnToDelete)
                        pawnCurrentlyAtPosition.TriggerDeathAnimation();
                }))
                .Append(aPawnToMove.transform.DOLocalJump(targetLocalPosition, 2, 1, aMoveTime))
                .AppendCallback(() =>
                {
                    Time.timeScale = 1;
                    // The captured pawn's object is destroyed only after the jump, so its death
                    // animation can play during the move.
                    if (pawnToDelete)
                        Destroy(pawnCurrentlyAtPosition.gameObject);
                    aCallback?.Invoke(pawnCurrentlyAtPosition);
                });

        }
        else
        {
            aCallback?.Invoke(pawnCurrentlyAtPosition);
        }
    }

    /// <summary>
    /// Records the pawn in the state first, then places it on the element's world x and z at
    /// PawnHeight.
    /// </summary>
    public void SetUpPawnInitialPosition(Pawn aPawn, Vector2 aInitPosition)
    {
        State.SetUpPawnInitialPosition(aPawn, aInitPosition);

        var gridElement = State.GetGridElement(aInitPosition).GridElement;

        aPawn.transform.position = new Vector3(gridElement.transform.position.x, PawnHeight, gridElement.transform.position.z);
        // Only the mesh is turned, so red pawns face the other way while their transform stays
        // unrotated.
        aPawn.PawnMesh.transform.eulerAngles = new Vector3(0, aPawn.Color == EPlayerColor.Blue ? 0 : 180, 0);
    }

    #endregion

    #region hints


    public void TutorialHighlightTorii(EPlayerColor aColor)
    {
        // Blue maps to the bottom temple and red to the top one; RemoveTutorialHighlights clears
        // the flag on both.
        switch (aColor)
        {
            case EPlayerColor.Blue:
                BottomTemple.gameObject.GetComponent<Animator>().SetBool("TutorialSelected", true);
                break;
            case EPlayerColor.Red:
                TopTemple.gameObject.GetComponent<Animator>().SetBool("TutorialSelected", true);
                break;
        }
    }

    public void RemoveTutorialHighlights()
    {
        BottomTempleAnimator.SetBool("TutorialSelected", false);
        TopTempleAnimator.SetBool("TutorialSelected", false);
    }

    /// <summary>
    /// Removes the tutorial highlight from the previous cell and adds one to the new cell; a
    /// position outside 0 to 4, such as (-1,-1), is skipped, so it can stand for no cell.
    /// </summary>
    public void TutorialHighlightForcedSelection(Vector2 aPosition, Vector2 aPreviousPosition)
    {
        if (aPreviousPosition.x >= 0 && aPreviousPosition.x < 5 && aPreviousPosition.y >= 0 && aPreviousPosition.y < 5)
        {
            GridColums[(int)aPreviousPosition.x].GridElements[(int)aPreviousPosition.y].TutorialRemoveHighlightGridElement();
        }

        if (aPosition.x >= 0 && aPosition.x < 5 && aPosition.y >= 0 && aPosition.y < 5)
        {
            GridColums[(int)aPosition.x].GridElements[(int)aPosition.y].TutorialHighlightGridElement();
        }
    }

    #endregion

    #region grid element character highlighting & shadow

    //Called when clicking or selecting a pawn.
    public void SelectPawn(Vector2 aGridPosition, EPlayerColor aColor)
    {
        // Clears the earlier selection first, so only one cell shows a selection at a time.
        DeselectPawn();
        // The colour stored here also sets the colours of later ShowTarget calls.
        m_CurrentColor = aColor;
        GridElement gridElement = State.GetGridElement(aGridPosition).GridElement;
        DLCSkinSettings skinSetting = GameManager.Instance.CurrentGame.GameInfo.SkinSettings;
        bool isBlue = m_CurrentColor == EPlayerColor.Blue;
        // Blue selections use the blue selector and glow colours from the current skin, and any
        // other colour uses the red ones.
        gridElement.ShowSelection(isBlue ? skinSetting.GridSelectorBlueColor : skinSetting.GridSelectorRedColor, isBlue ? skinSetting.GridSelectorBlueGlowColor : skinSetting.GridSelectorRedGlowColor);

        m_CurrentSelection = gridElement;
    }

    public void DeselectPawn()
    {
        if (m_CurrentSelection != null)
            m_CurrentSelection.HideSelection();
    }

    /// <summary>
    /// Lights the cell in the current player's colours, highlights any pawn on it, and records the
    /// cell so ResetTargets can undo both.
    /// </summary>
    public void ShowTarget(Vector2 aGridPosition)
    {
        GridElement gridElement = State.GetGridElement(aGridPosition).GridElement;

        DLCSkinSettings skinSetting = GameManager.Instance.CurrentGame.GameInfo.SkinSettings;
        bool isBlue = m_CurrentColor == EPlayerColor.Blue;
        gridElement.ShowTarget(isBlue ? skinSetting.GridSelectorBlueColor : skinSetting.GridSelectorRedColor, isBlue ? skinSetting.GridSelectorBlueGlowColor : skinSetting.GridSelectorRedGlowColor);

        var pawn = State.GetPawnAtPosition(aGridPosition);
        if (pawn != null)
            pawn.HighlightPawn();

        m_ActiveTargets.Add(gridElement);
    }

    /// <summary>
    /// Hides both target and selection visuals on each recorded cell and removes pawn highlights,
    /// then empties the list.
    /// </summary>
    public void ResetTargets()
    {
        foreach (var gridElement in m_ActiveTargets)
        {
            gridElement.HideTarget();

            gridElement.HideSelection();
            var pawn = State.GetPawnAtPosition(gridElement.Position);
            if (pawn != null)
                pawn.RemoveHighlight();
        }

        m_ActiveTargets.Clear();
    }

    #endregion
}

// The gameplay scene the game loads by name, the prefab content its data files cannot state, and the board commands.
using System.Collections.Generic;
using System.Linq;
using LorvaTor.ScreenModule;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	public static class Gameplay
	{
		public const string SCENE_NAME = "OnitamaGameplay";

		/// <summary>
		/// Registers the scene and completes the prefabs of a game whose parts the data files do not
		/// state: pawns with a collider and a mesh, the HUD with its card layouts.
		/// </summary>
		public static void Register(Assets aAssets)
		{
			Engine.RegisterScene(SCENE_NAME, BuildScene);
			DLCSkinMap lSkins = (DLCSkinMap)aAssets.Load("DLCSkinMap");
			foreach (DLCSkinSettings lSkin in lSkins.SkinSettings.Concat(new[] { lSkins.DefaultSettings }))
			{
				CompletePawn(lSkin.KingPawnPrefab);
				CompletePawn(lSkin.MinionPawnPrefab);
			}
			ScreenMap lScreens = (ScreenMap)aAssets.Load("ScreenMap");
			HUDScreen lHud = lScreens.GetScreenElement(EScreen.HUDScreen).ScreenObj.GetComponent<HUDScreen>();
			lHud.LeftOverCard = CardLayout(lHud.transform, "LeftOverCard");
			lHud.TopHudPlayer = Panel(lHud.transform, "TopHudPlayer");
			lHud.BottomHudPlayer = Panel(lHud.transform, "BottomHudPlayer");
			lHud.PanelInfo = Child(lHud.transform, "PanelInfo").AddComponent<HudPanelInfo>();
			lHud.PanelInfo.CardLayout = CardLayout(lHud.PanelInfo.transform, "CardLayout");
		}

		/// <summary>
		/// The board lies on the ground, square (x, y) at world (x, 0, y) under a camera that looks
		/// straight down, so the screen point (x, y) touches it.
		/// </summary>
		private static void BuildScene()
		{
			GameObject lCamera = new GameObject("Main Camera");
			lCamera.transform.position = new Vector3(2f, 10f, 2f);
			Engine.MainCamera = lCamera.AddComponent<Camera>();
			new GameObject("EventSystem").AddComponent<EventSystem>();

			BoardComponent lBoard = new GameObject("Board").AddComponent<BoardComponent>();
			lBoard.GridColums = new List<GridColum>();
			for (int x = 0; x < 5; x++)
			{
				GridColum lColumn = new GridColum { GridElements = new List<GridElement>() };
				for (int y = 0; y < 5; y++)
				{
					GameObject lSquare = Child(lBoard.transform, "Square " + x + " " + y);
					lSquare.transform.localPosition = new Vector3(x, 0f, y);
					lSquare.AddComponent<BoxCollider>();
					lColumn.GridElements.Add(lSquare.AddComponent<GridElement>());
				}
				lBoard.GridColums.Add(lColumn);
			}
			lBoard.PawnSelectionPrefab = Engine.CreatePrefab("PawnSelection");
			lBoard.PawnSelectionPrefab.AddComponent<Animator>();
			lBoard.PawnTargetPrefab = Engine.CreatePrefab("PawnTarget");
			lBoard.PawnTargetPrefab.AddComponent<Animator>();

			new GameObject("OnitamaGame").AddComponent<OnitamaGame>().Board = lBoard;
		}

		private static GameObject Child(Transform aParent, string aName)
		{
			GameObject lChild = new GameObject(aName);
			lChild.transform.SetParent(aParent, false);
			return lChild;
		}

		private static void CompletePawn(GameObject aPrefab)
		{
			Pawn lPawn = aPrefab.GetComponent<Pawn>();
			aPrefab.AddComponent<BoxCollider>();
			lPawn.PawnMesh = Child(aPrefab.transform, "PawnMesh");
			lPawn.PawnMesh.AddComponent<MeshRenderer>();
		}

		private static HudPlayerPanel Panel(Transform aParent, string aName)
		{
			HudPlayerPanel lPanel = Child(aParent, aName).AddComponent<HudPlayerPanel>();
			lPanel.Cards.Add(CardLayout(lPanel.transform, "FirstCard"));
			lPanel.Cards.Add(CardLayout(lPanel.transform, "SecondCard"));
			return lPanel;
		}

		/// <summary>
		/// A card: 5 columns of 5 cells and a selection effect with a renderer.
		/// </summary>
		private static ActionCardLayout CardLayout(Transform aParent, string aName)
		{
			ActionCardLayout lCard = Child(aParent, aName).AddComponent<ActionCardLayout>();
			for (int c = 0; c < 5; c++)
			{
				HUD_GridElement lColumn = new HUD_GridElement();
				for (int r = 0; r < 5; r++)
				{
					lColumn.RowGridElements.Add(Child(lCard.transform, "Cell " + c + " " + r).AddComponent<Image>());
				}
				lCard.ColumnsGridElements.Add(lColumn);
			}
			lCard.SelectionFX = Child(lCard.transform, "SelectionFX");
			lCard.SelectionFX.AddComponent<MeshRenderer>();
			return lCard;
		}

		/// <summary>
		/// A finger down and up on the screen point above square (x, y).
		/// </summary>
		public static void Tap(int aX, int aY)
		{
			Engine.SetTouch(0, new Vector2(aX, aY), true);
			Engine.Tick(Program.FRAME_TIME);
			Engine.SetTouch(0, new Vector2(aX, aY), false);
			Engine.Tick(Program.FRAME_TIME);
			Program.Out.WriteLine("tapped " + aX + " " + aY);
		}

		/// <summary>
		/// Row 4 on top: B/R the blue and red masters, b/r their students; then each player's cards
		/// with their moves on the board, the selected one marked *, and the spare card.
		/// </summary>
		public static void PrintBoard()
		{
			OnitamaGame lGame = GameManager.IsInstantiated ? GameManager.Instance.CurrentGame : null;
			if (lGame == null || lGame.GameFlow == null || lGame.Board.State.LeftOverCard == null)
			{
				Program.Out.WriteLine("no game on the board");
				return;
			}
			BoardState lState = lGame.Board.State;
			Program.Out.WriteLine("  0 1 2 3 4");
			for (int y = 4; y >= 0; y--)
			{
				string lRow = y + " ";
				for (int x = 0; x < 5; x++)
				{
					Pawn lPawn = lState.Grid[x, y].PawnOnPosition;
					string lMark = lPawn == null ? "." : lPawn.Color == EPlayerColor.Blue ? "b" : "r";
					lRow += (lPawn != null && lPawn.IsKingPawn ? lMark.ToUpper() : lMark) + " ";
				}
				Program.Out.WriteLine(lRow.TrimEnd());
			}
			foreach (PlayerState lPlayer in lState.Players)
			{
				Program.Out.WriteLine(lPlayer.PlayerColor.ToString().ToLower() + " (" + (lPlayer.Player.Agent is LorvaTor.EltaVio.AiAgent ? "AI" : "human")
					+ (lPlayer == lState.CurrentPlayer ? ", to play" : "") + "): "
					+ string.Join(", ", lPlayer.Cards.Select((c, i) => Card(c, lPlayer.IsInverseSide) + (lPlayer == lState.CurrentPlayer && i == lPlayer.SelectedCardID ? "*" : ""))));
			}
			Program.Out.WriteLine("spare: " + Card(lState.LeftOverCard, lState.CurrentPlayer.IsInverseSide));
			PlayerState lWinner = lState.GetGameWinner();
			if (lWinner != null)
			{
				Program.Out.WriteLine("winner: " + lWinner.PlayerColor.ToString().ToLower());
			}
		}

		private static string Card(ActionCard aCard, bool aInverse)
		{
			return aCard.CardID + " [" + string.Join(" ", aCard.GetPossibleMoves(aInverse).Select(m => m.x.ToString("+0;-0") + m.y.ToString("+0;-0"))) + "]";
		}
	}
}

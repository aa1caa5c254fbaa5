/*
 * Renders one action card as a grid of cells, marking each square the card's moves can reach.
 * DrawActionCard takes its colours and sprites from the current game's skin settings. It recolours
 * every cell, then updates the selection effect and input blocking. Select only stores a flag,
 * which the next DrawActionCard applies. The tutorial methods drive the "TutorialSelected"
 * animator parameter, and TutorialSetOnlyCardAllowed reads the card drawn last.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class ActionCardLayout : MonoBehaviour
{
    public Image Background;
    public Image Symbol;
    public TextMeshProUGUI CardName;
    public GameObject SelectionFX;
    public CanvasGroup CanvasGroup;

    [Tooltip ("Camera used for rendering FX snapped on Card position")]
    public Camera Camera;

    [Header("Cases")]
    public List<HUD_GridElement> ColumnsGridElements = new List<HUD_GridElement>();


    [Header("Animation")]
    public Animator Animator;

    /// <summary>
    /// Grid cell of the moving piece: cell (c, r) stands for the move (c - 2, r - 2), so the grid
    /// needs at least 3 columns and 3 rows.
    /// </summary>
    private Vector2 m_CenterPosition = new Vector2(2, 2);
    /// <summary>
    /// Stored by Select and read only inside UpdateSelection, so a change shows up on the next
    /// DrawActionCard.
    /// </summary>
    private bool m_Selected;
    /// <summary>
    /// Copy of the effect renderer's material, created on the first selected draw and reused
    /// afterwards, with only its tint changed.
    /// </summary>
    private Material m_SelectionMaterial;
    /// <summary>
    /// Card passed to the latest DrawActionCard; TutorialSetOnlyCardAllowed compares its CardID, so
    /// a card must be drawn first.
    /// </summary>
    private ActionCard m_Card;
    private string m_TutorialOnlyCardAllowed = null;

    // Use this for initialization
    void Start()
    {
        m_Selected = false;

        if (SelectionFX != null)
        {
            SelectionFX.SetActive(false);
        }
    }

    public void DisableAnimator()
    {
        Animator.enabled = false;
    }

    public void EnableAnimator()
    {
        Animator.enabled = true;
    }

    /// <summary>
    /// Every cell is rewritten on each call, so redrawing the same layout with another card leaves
    /// no stale cells.
    /// </summary>
    public void DrawActionCard(ActionCard aActionCard, bool aCanBeSelected)
    {
        m_Card = aActionCard;

        CardColorInfo cardColorInfo = GameManager.Instance.CurrentGame.GameInfo.SkinSettings.CardColorsInfo.GetColorInfo(aActionCard.CardColor);

        Background.sprite = cardColorInfo.Background;
        Symbol.sprite = aActionCard.Symbol;
        CardName.text = aActionCard.Name.ToUpper();
        CardName.color = cardColorInfo.TextColor;

        for (int c = 0; c < ColumnsGridElements.Count; ++c)
        {
            for (int r = 0; r < ColumnsGridElements[c].RowGridElements.Count; ++r)
            {
                // A cell is lit when its offset from the centre is one of the card's moves.
                if (!IsPossiblePosition(aActionCard, new Vector2(c, r)))
                {
                    //Maj on remplie les cases de vide le cas échéant
                    if (c != 2 || r != 2)
                        ColumnsGridElements[c].RowGridElements[r].color = Color.clear;
                }
                else
                {
                    ColumnsGridElements[c].RowGridElements[r].color = cardColorInfo.CaseColor;
                    ColumnsGridElements[c].RowGridElements[r].sprite = GameManager.Instance.CurrentGame.GameInfo.SkinSettings.CardColorsInfo.DotSprite;
                }
            }
        }

        // The centre cell always gets the middle dot, whatever the card's moves are.
        ColumnsGridElements[2].RowGridElements[2].sprite = GameManager.Instance.CurrentGame.GameInfo.SkinSettings.CardColorsInfo.MiddleDotSprite;

        // Runs after the grid is drawn, so the halo colour comes from the same colour info as the
        // cells.
        UpdateSelection(aCanBeSelected, cardColorInfo.HaloColor);
    }

    public void Select(bool aValue)
    {
        m_Selected = aValue;
    }

    /// <summary>
    /// Example: cell (3, 1) minus centre (2, 2) gives (1, -1), which is lit only if PossibleMoves
    /// contains (1, -1).
    /// </summary>
    private bool IsPossiblePosition(ActionCard aActionCard, Vector2 aPosition)
    {
        Vector2 movement = aPosition - m_CenterPosition;

        return aActionCard.PossibleMoves.Exists(v => v.x == movement.x && v.y == movement.y);
    }

    /// <summary>
    /// The selection effect shows only when the card is selectable and flagged selected, tinted
    /// with the halo colour. A missing SelectionFX skips the effect but still sets raycast
    /// blocking.
    /// </summary>
    private void UpdateSelection(bool aCanBeSelected, Color aFxColor)
    {
        if (SelectionFX != null)
        {
            if (aCanBeSelected)
            {
                SelectionFX.SetActive(m_Selected);
                if (m_Selected)
                {
                    if (m_SelectionMaterial == null)
                    {
                        m_SelectionMaterial = new Material(SelectionFX.GetComponentInChildren<Renderer>().material);
                    }

                    m_SelectionMaterial.SetColor("_TintColor", aFxColor);
                    SelectionFX.GetComponentInChildren<Renderer>().material = m_SelectionMaterial;
                }
            }
            else
            {
                SelectionFX.SetActive(false);
            }
        }

        //If the action can be selected or not, we need to be able to raycast to received some input
        CanvasGroup.blocksRaycasts = aCanBeSelected;
    }

    /// <summary>
    /// Hides the effect without clearing m_Selected, so a later selectable draw shows it again
    /// while the flag is still true.
    /// </summary>
    public void RemoveSelection()
    {
        SelectionFX.SetActive(false);
    }

    /// <summary>
    /// Enables the animator and sets "TutorialSelected" to true only for the card whose CardID
    /// matches aCardID; every other card gets false.
    /// </summary>
    public void TutorialSetOnlyCardAllowed(string aCardID)
    {
        m_TutorialOnlyCardAllowed = aCardID;
        if (Animator)
        {
            Animator.enabled = true;
            Animator.SetBool("TutorialSelected", m_Card.CardID == m_TutorialOnlyCardAllowed);
        }
    }

    public void HighlightCard()
    {
        if (Animator)
        {
            Animator.enabled = true;
            Animator.SetBool("TutorialSelected", true);
        }
    }

    /// <summary>
    /// Clears the parameter before disabling the animator, so the false value is set before
    /// animation stops.
    /// </summary>
    public void RemoveHighlightCard()
    {
        if (Animator)
        {
            Animator.SetBool("TutorialSelected", false);
            Animator.enabled = false;
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;
using LorvaTor.Localization;
using LorvaTor;

/// <summary>
/// Représente une carte de coup, elle décrit les mouvements possibles d'un pion donné
/// </summary>
[System.Serializable]
public class ActionCard
{
    #region Variables

    /// <summary>
    /// Clé de localisation du nom de la carte
    /// </summary>
    public string LocalizationKey;

    /// <summary>
    /// Unused et useless
    /// Si on le supprime on casse JSON et les sauvegardes
    /// </summary>
    public string LocalizationCategory;

    /// <summary>
    /// Identifiant de la carte _attention au graphisme de celle-ci
    /// </summary>
    public string CardID;

    /// <summary>
    /// Mouvements autorisés par la carte
    /// </summary>
    public List<Vector2> PossibleMoves = new List<Vector2>();

    /// <summary>
    /// Indication visuelle du choix de la carte pour le joueur
    /// </summary>
    public bool ShowPossibleMoves;

    /// <summary>
    /// Sprite du symbole de la carte
    /// </summary>
    public Sprite Symbol;
    #endregion

    public ActionCard()
    {
    }

    /// <summary>
    /// Nom de la carte localisé
    /// </summary>
    public string Name
    {
        get { return LocalizationInterface.GetLocalizedText(LocalizationKey);}
    }

    #region Properties

    /// <summary>
    /// The colours are stored as ints, so JSON and saved data keep the numeric enum value;
    /// reordering the enum would change how stored cards load.
    /// </summary>
    [JsonProperty]
    [SerializeField]
    private int m_StartingColor;
    public EPlayerColor StartingColor
    {
        get { return (EPlayerColor)m_StartingColor; }
        set { m_StartingColor = (int)value; }
    }

    [JsonProperty]
    [SerializeField]
    private int m_CardColor;
    public ECardColor CardColor
    {
        get { return (ECardColor)m_CardColor; }
        set { m_CardColor = (int)value; }
    }

    #endregion

    /// <summary>
    /// Coordonées du centre du plateau de jeu
    /// </summary>
    private static Vector2 m_CenterPosition = new Vector2(2, 2);

    /// <summary>
    /// Retourne toutes les cases vers lesquelles la carte peut être envoyée
    /// </summary>
    /// <param name="aInverse">Si le mouvement est inversé du fait que le joueur ait la couleur noire</param>
    /// <returns></returns>
    public List<Vector2> GetPossibleMoves(bool aInverse)
    {
        // Works on a copy so that inversion never changes the card's stored moves.
        List<Vector2> tPossibleMoves = new List<Vector2>(PossibleMoves);

        // On multiplie le mouvement par -1 si la couleur du joueur est noire
        if (aInverse)
        {
            for (int i = 0; i < tPossibleMoves.Count; i++)
            {
                // Mirrors through the origin: with aInverse, (1,2) becomes (-1,-2), so the same
                // card points toward the other side.
                tPossibleMoves[i] = new Vector2(-tPossibleMoves[i].x, -tPossibleMoves[i].y);
            }
        }

        return tPossibleMoves;
    }
}

using UnityEngine;

/// <summary>
/// Stocke les informations d'une case de notre jeu
/// </summary>
public class GridElementData
{
    /// <summary>
    /// Pion sur la case
    /// </summary>
    [HideInInspector]
    public Pawn PawnOnPosition;

    /// <summary>
    /// Index en X de la case
    /// </summary>
    [HideInInspector]
    public int ColumnID;

    /// <summary>
    /// Index en Y de la case
    /// </summary>
    [HideInInspector]
    public int RowID;

    /// <summary>
    /// Référence à l'élément graphique de la case
    /// </summary>
    public GridElement GridElement;

    /// <summary>
    /// Constructeur de la classe
    /// </summary>
    /// <param name="aGridObject"></param>
    /// <param name="aColumnID"></param>
    /// <param name="aRowID"></param>
    public GridElementData(GridElement aGridObject, int aColumnID, int aRowID)
    {
        GridElement = aGridObject;

        // The setter also writes the position to the linked GridElement, so GridElement must not
        // be null.
        SetGridPosition(aColumnID, aRowID);
    }

    /// <summary>
    /// Donne un Vecteur de 2 entiers représentant la position
    /// en X et en Y de la case
    /// </summary>
    public Vector2 Position
    {
        // ColumnID is x and RowID is y.
        get { return new Vector2(ColumnID, RowID); }
    }

    /// <summary>
    /// Donne la position de la case sur le plateau de jeu
    /// </summary>
    /// <param name="aColumnID">Index en X</param>
    /// <param name="aRowID">Index en Y</param>
    public void SetGridPosition(int aColumnID, int aRowID)
    {
        ColumnID = aColumnID;
        RowID = aRowID;

        GridElement.Position = Position;
    }

    /// <summary>
    /// Ajoute un pion à la case
    /// </summary>
    /// <param name="aPawnToAdd"></param>
    public void AddPawnToGridPosition(Pawn aPawnToAdd)
    {
        PawnOnPosition = aPawnToAdd;

    }

    /// <summary>
    /// Enlève le pion qui était sur la case
    /// </summary>
    public void RemovePawnFromGridPosition()
    {
        PawnOnPosition = null;
    }

    /// <summary>
    /// Donne une nouvelle instance de la classe avec les mêmes données
    /// que la casse actuelle
    /// </summary>
    /// <returns></returns>
    public GridElementData CopyGridElementData()
    {
        // Shallow copy: the GridElement view and the pawn are shared, not duplicated. Setting the
        // position again rewrites the same view's Position.
        return new GridElementData(GridElement, ColumnID, RowID)
        {
            PawnOnPosition = PawnOnPosition
        };
    }
}

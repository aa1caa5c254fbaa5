/*
 * Serializable column holding a list of grid elements, editable in Unity's inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GridColum
{
	public List<GridElement> GridElements;
}

// Stand-in for NGUI's UIGrid: a layout of children in cells; it only holds the cell size (the game places the children itself).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
}

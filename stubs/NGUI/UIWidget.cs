// Stand-in for NGUI's UIWidget: the base of the UI kit's drawn elements (labels, sprites, textures); it only holds colour, depth and pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Center }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>Nothing is drawn, so there is no size to fit.</summary>
	public void MakePixelPerfect() { }
}

// Stand-in for NGUI's UITexture: a widget showing a whole texture; it only holds the texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

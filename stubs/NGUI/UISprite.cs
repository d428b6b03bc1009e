// Stand-ins for NGUI's UISprite and UISlicedSprite: atlas sprite widgets; they only hold the sprite name and fill amount.
public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UISlicedSprite : UISprite { }

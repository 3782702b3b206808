// Stands in for NGUI's widgets (UIWidget, UILabel, UI2DSprite, UI2DSpriteAnimation, UIButton): they hold their values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UI2DSpriteAnimation : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
}

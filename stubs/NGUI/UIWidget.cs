// Stand-in for NGUI's widgets and panel: UIWidget (tinted element), UILabel (text), UISprite (image)
// and UIPanel (the container that draws them). Only the state scripts read and write is kept.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
}

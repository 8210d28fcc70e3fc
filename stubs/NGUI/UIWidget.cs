// Stand-in for NGUI (Unity UI kit): widgets (sprite, texture, label) keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

// Common base of widgets and panels: alpha, and the nearest such rect above this one.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public bool autoResizeBoxCollider;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { return transform; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && color.a > 0.001f; } }

	// Pivot as a fraction of the size: x 0 left .. 1 right, y 0 bottom .. 1 top.
	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public void SetDirty() { }

	// The bottom edge follows its target's bottom edge; the top stays where it is.
	public void ResetAndUpdateAnchors()
	{
		if (bottomAnchor == null || bottomAnchor.target == null) return;
		UIWidget w = bottomAnchor.target.GetComponent<UIWidget>();
		Vector3 edge = Vector3.zero;
		if (w != null)
		{
			Vector3[] c = w.localCorners;
			edge = new Vector3(0f, c[0].y, 0f);
		}
		float bottom = transform.parent.InverseTransformPoint(bottomAnchor.target.TransformPoint(edge)).y;
		Vector3[] mine = localCorners;
		Vector3 pos = transform.localPosition;
		float top = pos.y + mine[1].y;
		height = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
		pos.y = top - (1f - pivotOffset.y) * height;
		transform.localPosition = pos;
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	public Flip flip = Flip.Nothing;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}

	public void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd == null) return;
		width = sd.width;
		height = sd.height;
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = Mathf.RoundToInt(mainTexture.width * uvRect.width);
		height = Mathf.RoundToInt(mainTexture.height * uvRect.height);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	[SerializeField] string mText = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public void ProcessText() { }

	// No font here: each character counts as one fontSize square; [..] colour tags take no room.
	public void AssumeNaturalSize()
	{
		string plain = System.Text.RegularExpressions.Regex.Replace(mText, @"\[[0-9a-fA-F]{6}\]|\[-\]|\[/?[bisu]\]", "");
		string[] lines = plain.Split('\n');
		int longest = 0;
		foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
		width = Mathf.Max(2, longest * fontSize);
		height = Mathf.Max(2, lines.Length * fontSize);
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	// No art: the atlas holds each sprite it is asked for as blank data.
	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in spriteList) if (sd.name == name) return sd;
		spriteList.Add(new UISpriteData { name = name ?? "" });
		return spriteList[spriteList.Count - 1];
	}
}

public class UIFont : MonoBehaviour { }

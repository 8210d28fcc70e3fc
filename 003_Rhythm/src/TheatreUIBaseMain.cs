using UnityEngine;

/// <summary>
/// UI over the theatre: the title, the look button and the footer. Each part slides in with its
/// TweenPosition played forward and out with it played back.
/// </summary>
public class TheatreUIBaseMain : MonoBehaviour
{
	public void DispUI(bool _flag)
	{
		DispTitle(_flag);
		DispLook(_flag);
		DispFooter(_flag);
	}

	public void DispTitle(bool _flag)
	{
		DispPart("HeaderBase/TitleFrameBase", _flag);
	}

	public void DispLook(bool _flag)
	{
		DispPart("HeaderBase/BtnLook", _flag);
	}

	public void DispFooter(bool _flag)
	{
		DispPart("FooterBase", _flag);
	}

	private void DispPart(string _name, bool _flag)
	{
		TweenPosition tween = transform.SafeFind(_name).GetSafeComponent<TweenPosition>();
		tween.Play(_flag);
	}
}

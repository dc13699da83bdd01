// Small replacement for the NGUI classes that the game calls (NGUI itself is not served by any registry):
// widgets keep their colour, text and sprite name, and a slider tells its object when its value changes.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName = "";

	/// <summary>
	/// Puts the sprite on whole pixels. The art is blank, so there is no pixel size to scale to.
	/// </summary>
	public void MakePixelPerfect() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UISlicedSprite : UISprite {
	public enum Type { Sliced, Tiled }

	public virtual Type type { get { return Type.Sliced; } }
}

public class UISlider : MonoBehaviour {
	[SerializeField] float mValue = 1;

	/// <summary>
	/// A change sends OnSliderChange with the new value to this object.
	/// </summary>
	public float sliderValue {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (v == mValue) { return; }
			mValue = v;
			SendMessage("OnSliderChange", v);
		}
	}
}

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset;
}

public class UIButtonSound : MonoBehaviour {
	public float volume = 1;
}

public class ActiveAnimation : MonoBehaviour { }

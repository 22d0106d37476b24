// Stand-in for the UIToolkit library (not this project's code): UIObject and the sprites built on
// it (UISprite, UITouchableSprite, UIButton, UIToggleButton, UISlider), their placing helpers and
// scale animation. An object's position is its origin in the library's space (y negative
// downward): the top-left corner, or the centre after centerize(). Every image is a blank
// placeholder of 128x64 pixels unless setSize is called.
using System;
using UnityEngine;

public class UIObject
{
	/// <summary>The object's own game object, a child of its toolkit's; destroying it removes the object.</summary>
	public GameObject client;
	public Vector3 position;
	public Vector3 localScale = Vector3.one;
	internal readonly UISpriteManager manager;
	internal float width, height;
	internal bool centered;
	bool isHidden;
	bool destroyed;

	internal UIObject(UISpriteManager manager, string clientName, float x, float y, int depth)
	{
		this.manager = manager;
		position = new Vector3(x, -y, depth);
		client = new GameObject(clientName);
		client.transform.parent = manager.transform;
		manager.Objects.Add(this);
	}

	public bool hidden
	{
		get { return isHidden; }
		set { isHidden = value; }
	}

	/// <summary>Seen on screen: not hidden, not destroyed (nor its client, nor its toolkit), not scaled to nothing.</summary>
	internal virtual bool Shown
	{
		get
		{
			return !isHidden && !destroyed && client != null && manager != null && !Engine.pendingDestroy.Contains(client)
				&& localScale.x != 0 && localScale.y != 0;
		}
	}

	/// <summary>The centre in pixels from the screen's top-left.</summary>
	internal Vector2 Centre
	{
		get { return centered ? new Vector2(position.x, -position.y) : new Vector2(position.x + width / 2, -position.y + height / 2); }
	}

	internal Rect Bounds
	{
		get
		{
			Vector2 c = Centre;
			return new Rect(c.x - width / 2, c.y - height / 2, width, height);
		}
	}

	internal virtual string Describe()
	{
		return UI.Number(Centre.x) + "," + UI.Number(Centre.y);
	}

	/// <summary>The origin moves to the centre; the object stays where it is on screen.</summary>
	public void centerize()
	{
		if (centered) return;
		centered = true;
		position += new Vector3(width / 2, -height / 2, 0);
	}

	/// <summary>Puts a corner of the object (its centre once centerized) at the point, in pixels from the top-left.</summary>
	void PlaceCorner(float x, float y, float right, float bottom)
	{
		if (centered) position = new Vector3(x, -y, position.z);
		else position = new Vector3(x - right * width, -(y - bottom * height), position.z);
	}

	public void positionFromTopLeft(float percentFromTop, float percentFromLeft)
	{
		PlaceCorner(percentFromLeft * Screen.width, percentFromTop * Screen.height, 0, 0);
	}

	public void positionFromBottomLeft(float percentFromBottom, float percentFromLeft)
	{
		PlaceCorner(percentFromLeft * Screen.width, Screen.height - percentFromBottom * Screen.height, 0, 1);
	}

	public void positionFromBottomRight(float percentFromBottom, float percentFromRight)
	{
		PlaceCorner(Screen.width - percentFromRight * Screen.width, Screen.height - percentFromBottom * Screen.height, 1, 1);
	}

	/// <summary>Scales the object from one scale to another over the duration, run by its toolkit each frame.</summary>
	public UIAnimation scaleFromTo(float duration, Vector3 from, Vector3 to, Func<float, float> ease)
	{
		UIAnimation a = new UIAnimation(this, duration, from, to, ease);
		manager.Animations.Add(a);
		return a;
	}

	public virtual void destroy()
	{
		if (destroyed) return;
		destroyed = true;
		if (manager != null) manager.Objects.Remove(this);
		UnityEngine.Object.Destroy(client);
	}
}

public class UISprite : UIObject
{
	public const int placeholderWidth = 128;
	public const int placeholderHeight = 64;
	public Color color = Color.white;
	protected string imageName;

	internal UISprite(UISpriteManager manager, string imageName, int xPos, int yPos, int depth) : base(manager, imageName, xPos, yPos, depth)
	{
		this.imageName = imageName;
		width = placeholderWidth;
		height = placeholderHeight;
	}

	/// <summary>A new size, keeping the origin where it is.</summary>
	public void setSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void setSpriteImage(string name) { imageName = name; }

	protected virtual string Kind { get { return "sprite"; } }

	protected virtual string Image { get { return imageName; } }

	internal override string Describe() { return Kind + " " + Image + " " + base.Describe(); }
}

public class UITouchableSprite : UISprite
{
	internal UITouchableSprite(UISpriteManager manager, string imageName, int xPos, int yPos, int depth) : base(manager, imageName, xPos, yPos, depth)
	{
	}

	/// <summary>A touch began on it (point in pixels from the top-left).</summary>
	internal virtual void Touched(Vector2 point)
	{
	}
}

public class UIButton : UITouchableSprite
{
	public event Action<UIButton> onTouchDown;

	UIButton(UISpriteManager manager, string imageName, int xPos, int yPos, int depth) : base(manager, imageName, xPos, yPos, depth)
	{
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth = 1)
	{
		return new UIButton(manager, filename, xPos, yPos, depth);
	}

	protected override string Kind { get { return "button"; } }

	internal override void Touched(Vector2 point)
	{
		if (onTouchDown != null) onTouchDown(this);
	}
}

public class UIToggleButton : UITouchableSprite
{
	public event Action<UIToggleButton, bool> onToggle;
	public bool selected;
	readonly string selectedImage;

	UIToggleButton(UISpriteManager manager, string imageName, string selectedImage, int xPos, int yPos, int depth) : base(manager, imageName, xPos, yPos, depth)
	{
		this.selectedImage = selectedImage;
	}

	public static UIToggleButton create(UIToolkit manager, string filename, string selectedFilename, string highlightedFilename, int xPos, int yPos, int depth = 1)
	{
		return new UIToggleButton(manager, filename, selectedFilename, xPos, yPos, depth);
	}

	protected override string Kind { get { return "toggle"; } }

	protected override string Image { get { return selected ? selectedImage : imageName; } }

	internal override void Touched(Vector2 point)
	{
		selected = !selected;
		if (onToggle != null) onToggle(this, selected);
	}
}

/// <summary>A horizontal track; a touch on it sets the value from where it lands across the track.</summary>
public class UISlider : UITouchableSprite
{
	public event Action<UISlider, float> onChange;
	public UIEdgeOffsets highlightedTouchOffsets;
	float sliderValue;

	UISlider(UISpriteManager manager, string trackFilename, int xPos, int yPos, int depth) : base(manager, trackFilename, xPos, yPos, depth)
	{
	}

	public static UISlider create(UIToolkit manager, string knobFilename, string trackFilename, int xPos, int yPos, UISliderLayout layout, int depth = 1)
	{
		return new UISlider(manager, trackFilename, xPos, yPos, depth);
	}

	public float value
	{
		get { return sliderValue; }
		set { sliderValue = Mathf.Clamp01(value); }
	}

	protected override string Kind { get { return "slider"; } }

	internal override string Describe() { return base.Describe() + " " + sliderValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }

	internal override void Touched(Vector2 point)
	{
		Rect track = Bounds;
		value = (point.x - track.x) / track.width;
		if (onChange != null) onChange(this, sliderValue);
	}
}

/// <summary>A scale animation; with autoreverse it goes back to where it started.</summary>
public class UIAnimation
{
	public bool autoreverse;
	readonly UIObject target;
	readonly float duration;
	readonly Func<float, float> ease;
	Vector3 from, to;
	float elapsed;
	bool reversing;

	internal UIAnimation(UIObject target, float duration, Vector3 from, Vector3 to, Func<float, float> ease)
	{
		this.target = target;
		this.duration = duration;
		this.from = from;
		this.to = to;
		this.ease = ease;
		target.localScale = from;
	}

	/// <summary>Advances the animation; true once it is over.</summary>
	internal bool Step(float deltaTime)
	{
		elapsed += deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		target.localScale = Vector3.Lerp(from, to, ease != null ? ease(t) : t);
		if (t < 1) return false;
		if (!autoreverse || reversing) return true;
		reversing = true;
		elapsed = 0;
		Vector3 start = from;
		from = to;
		to = start;
		return false;
	}
}

/// <summary>Only declared as a field type by the screens; the placing helpers are UIObject's own.</summary>
public class IPositionablePositioningExtensions
{
}

/// <summary>Declared as a field type by the screens; scaleFromTo is also called through it.</summary>
public class UIObjectAnimationExtensions
{
	public static UIAnimation scaleFromTo(UIObject obj, float duration, Vector3 from, Vector3 to, Func<float, float> ease)
	{
		return obj.scaleFromTo(duration, from, to, ease);
	}
}

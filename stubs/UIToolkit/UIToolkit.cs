// Stand-in for the UIToolkit library (not this project's code): the sprite manager and the
// toolkit component that owns sprites, buttons and texts. There is no texture atlas: every image
// is a blank placeholder of one size. Each frame a toolkit hands the touches that begin on it to
// its own visible touchables and runs its scale animations.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteManager : MonoBehaviour
{
	List<UIObject> objects;
	List<UIAnimation> animations;
	UISpriteManager listsOwner;

	/// <summary>This toolkit's own lists; a clone made by Instantiate starts with empty ones.</summary>
	void OwnLists()
	{
		if (ReferenceEquals(listsOwner, this)) return;
		listsOwner = this;
		objects = new List<UIObject>();
		animations = new List<UIAnimation>();
	}

	internal List<UIObject> Objects { get { OwnLists(); return objects; } }

	internal List<UIAnimation> Animations { get { OwnLists(); return animations; } }

	/// <summary>The toolkit draws through a renderer, whose material the game tints.</summary>
	void Awake()
	{
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
	}

	/// <summary>No atlas to load here.</summary>
	public void loadTextureAndPrepareForUse()
	{
	}

	public UISprite addSprite(string name, int xPos, int yPos, int depth = 1)
	{
		return new UISprite(this, name, xPos, yPos, depth);
	}
}

public class UIToolkit : UISpriteManager
{
	/// <summary>Touches are handed out here, one touchable per touch (the last made of those under it).</summary>
	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase != TouchPhase.Began) continue;
			Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
			UITouchableSprite hit = null;
			foreach (UIObject o in Objects.ToArray())
				if (o is UITouchableSprite t && o.Shown && o.Bounds.Contains(point)) hit = t;
			if (hit != null) hit.Touched(point);
		}
		foreach (UIAnimation a in Animations.ToArray())
			if (a.Step(Time.deltaTime)) Animations.Remove(a);
	}
}

/*
 * Runs a tutorial step that shows a notice, a looping arrow and a 3-2-1 countdown that plays while
 * the device is held level. Start finds or creates three UI toolkit objects by tag, then
 * Initialize builds the text and sprites on them and starts the arrow loop. Each frame, Update
 * shows the step only in the tutorial's balance substate. It starts the countdown while x and y
 * acceleration stay within 0.15 of zero and cancels it on any larger tilt. When the last countdown
 * tween finishes, cbCentered moves the tutorial on. Unload destroys the created sprites and text
 * once.
 */
using System;

[Serializable]
public class Balance : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject background;
	public UnityEngine.GameObject foreground;
	public UnityEngine.GameObject text;

	private UIToolkit backgroundUI;

	private UIToolkit foregroundUI;

	private UIToolkit textUI;

	private UIAnimation ani;

	private IPositionablePositioningExtensions uiPos;

	private UIObjectAnimationExtensions uiAni;

	private UIText txtRoot;

	private UITextInstance txtBody;

	private UISprite sprNoticeBG;

	private UISprite sprArrow;

	private UISprite sprCounter;

	private UISprite spr3;

	private UISprite spr2;

	private UISprite spr1;

	private bool inState;

	private bool inSubState;

	private bool Initialized;

	private bool isBusy;

	private bool Animating;

	private bool Unloading;

	public virtual void Start()
	{
		// An object that already carries the tag is reused as found. Only a freshly instantiated
		// prefab is parented under the UIParent object and has its texture loaded.
		var backgroundObject = UnityEngine.GameObject.FindWithTag("UIBackgrounds");
		if (backgroundObject == null)
		{
			backgroundObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(background, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			backgroundObject.transform.parent = UnityEngine.GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)(UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit));
		// The field is overwritten with the scene instance, so after Start it no longer refers to
		// the prefab.
		background = backgroundObject;
		var foregroundObject = UnityEngine.GameObject.FindWithTag("UITutorial");
		if (foregroundObject == null)
		{
			foregroundObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(foreground, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			foregroundObject.transform.parent = UnityEngine.GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)(UIToolkit)foregroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)foregroundObject.GetComponent(typeof(UIToolkit));
		foreground = foregroundObject;
		var textObject = UnityEngine.GameObject.FindWithTag("UIText");
		if (textObject == null)
		{
			textObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(text, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			textObject.transform.parent = UnityEngine.GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)(UIToolkit)textObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit)textObject.GetComponent(typeof(UIToolkit));
		text = textObject;
		// This must run after all three toolkits are assigned, because Initialize adds sprites and
		// text to them.
		Initialize();
	}

	public virtual void Update()
	{
		// Update skips the frame while any toolkit is missing, for example if Start has not run or
		// failed partway.
		if (backgroundUI == null)
		{
			UnityEngine.Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (foregroundUI == null)
		{
			UnityEngine.Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (textUI == null)
		{
			UnityEngine.Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}
		// The notice, text and arrow are hidden unless both the tutorial state and the Balance
		// substate hold. The digits are never hidden here; they stay invisible only through zero
		// scale.
		inState = Game.State == States.Tutorial;
		inSubState = inState && Game.TutorialState == TutorialStates.Balance;
		sprNoticeBG.hidden = !inSubState;
		txtBody.hidden = !inSubState;
		sprArrow.hidden = !inSubState;
		if (!inSubState)
		{
			return;
		}
		UnityEngine.Vector3 acceleration = UnityEngine.Input.acceleration;
		// The device counts as level only when x and y are both strictly inside -0.15 to 0.15. For
		// example, x=0.1 and y=-0.14 start the countdown, while x=0.15 counts as tilted. This runs
		// every level frame, and StartCountdown ignores repeats while Animating is true.
		if (!(acceleration.x <= -0.15f) && !(acceleration.x >= 0.15f) && !(acceleration.y <= -0.15f) && !(acceleration.y >= 0.15f))
		{
			StartCountdown();
			return;
		}
		// Tilting stops every pending tween named "Count" and zeroes all three digits, so the next
		// level frame restarts the countdown from 3.
		if (Animating)
		{
			Animating = false;
			iTween.StopByName("Count");
			spr3.localScale = UnityEngine.Vector3.zero;
			spr2.localScale = UnityEngine.Vector3.zero;
			spr1.localScale = UnityEngine.Vector3.zero;
		}
	}

	public virtual void Initialize()
	{
		isBusy = true;
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		// The text is centred at 50% across and 30% down the screen.
		txtBody = txtRoot.addTextInstance("Try   to   keep   the   white   dot   in   the   center\nfor   a   few   seconds.", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1.2f, 1, UnityEngine.Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtBody.hidden = true;
		sprNoticeBG = ((UISpriteManager)backgroundUI).addSprite("NoticeBG.jpg", 0, 0, 2);
		// The notice background is stretched to the full screen on the background toolkit, behind
		// the foreground sprites.
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprArrow = ((UISpriteManager)foregroundUI).addSprite("ArrowLeft.png", 0, 0, 1);
		sprArrow.centerize();
		sprArrow.position = new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1f);
		sprArrow.hidden = true;
		spr3 = ((UISpriteManager)foregroundUI).addSprite("Tutorial04_3.png", 0, 0, 1);
		spr3.centerize();
		// All three digits share one spot, 55% down the centre, and start at zero scale so that
		// only the one being tweened shows.
		spr3.position = new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.55f), 1f);
		spr3.localScale = UnityEngine.Vector3.zero;
		spr2 = ((UISpriteManager)foregroundUI).addSprite("Tutorial04_2.png", 0, 0, 1);
		spr2.centerize();
		spr2.position = new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.55f), 1f);
		spr2.localScale = UnityEngine.Vector3.zero;
		spr1 = ((UISpriteManager)foregroundUI).addSprite("Tutorial04_1.png", 0, 0, 1);
		spr1.centerize();
		spr1.position = new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.55f), 1f);
		spr1.localScale = UnityEngine.Vector3.zero;
		// The arrow loop starts here and keeps rescheduling itself for the component's life.
		// Outside the substate the arrow is only hidden.
		ArrowMove();
		Initialized = true;
		isBusy = false;
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// This guard lets Unload be called directly and again from OnDestroy without destroying
		// anything twice. The null checks cover an Unload that happens before Initialize has
		// created the objects.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		if (sprNoticeBG != null)
		{
			((UIObject)sprNoticeBG).destroy();
		}
		if (sprArrow != null)
		{
			((UIObject)sprArrow).destroy();
		}
		if (sprCounter != null)
		{
			((UIObject)sprCounter).destroy();
		}
		if (spr3 != null)
		{
			((UIObject)spr3).destroy();
		}
		if (spr2 != null)
		{
			((UIObject)spr2).destroy();
		}
		if (spr1 != null)
		{
			((UIObject)spr1).destroy();
		}
		if (txtBody != null)
		{
			// The text instance is removed by destroying its client object through Unity.
			UnityEngine.Object.Destroy(txtBody.client);
		}
	}

	public virtual void ArrowMove()
	{
		// Both tweens are queued at once. The first moves the arrow from its current spot to 25%
		// across in 0.5 s. The second starts after a 0.5 s delay and moves it back to 20%, and its
		// completion calls ArrowMove again, so the arrow swings once per second.
		var arrowOut = new Boo.Lang.Hash();
		arrowOut.Add("from", sprArrow.position);
		arrowOut.Add("to", new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1f));
		arrowOut.Add("onupdate", "cbArrowLeft");
		arrowOut.Add("onupdateparams", "Vector3");
		arrowOut.Add("time", 0.5f);
		arrowOut.Add("delay", 0);
		iTween.ValueTo(gameObject, arrowOut);
		var arrowBack = new Boo.Lang.Hash();
		arrowBack.Add("from", new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1f));
		arrowBack.Add("to", new UnityEngine.Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1f));
		arrowBack.Add("oncomplete", "ArrowMove");
		arrowBack.Add("onupdate", "cbArrowLeft");
		arrowBack.Add("onupdateparams", "Rect");
		arrowBack.Add("time", 0.5f);
		arrowBack.Add("delay", 0.5f);
		iTween.ValueTo(gameObject, arrowBack);
	}

	public virtual void cbArrowLeft(object vPos)
	{
		// iTween passes the tweened value boxed, so it is cast back to Vector3 here.
		sprArrow.position = (UnityEngine.Vector3)vPos;
	}

	public virtual void StartCountdown()
	{
		// While a countdown is running, repeated calls from Update add no further tweens.
		if (Animating)
		{
			return;
		}
		// Six tweens are scheduled at once, each lasting 0.5 s, with delays 0, 0.5, 1, 1.5, 2 and
		// 2.5 s. This gives grow 3, shrink 3, grow 2, shrink 2, grow 1, shrink 1, so the countdown
		// takes 3 s. They all share the name "Count" so that Update can cancel every pending one
		// together.
		var grow3 = new Boo.Lang.Hash();
		grow3.Add("name", "Count");
		grow3.Add("from", UnityEngine.Vector3.zero);
		grow3.Add("to", UnityEngine.Vector3.one);
		// Only this first tween has an onstart callback, which sets Animating to true when it
		// begins.
		grow3.Add("onstart", "cbAnimState");
		grow3.Add("onstartparams", true);
		grow3.Add("onupdate", "cb3");
		grow3.Add("onupdateparams", "Vector3");
		grow3.Add("time", 0.5f);
		grow3.Add("easetype", "spring");
		grow3.Add("delay", 0);
		iTween.ValueTo(gameObject, grow3);
		var shrink3 = new Boo.Lang.Hash();
		shrink3.Add("name", "Count");
		shrink3.Add("from", UnityEngine.Vector3.one);
		shrink3.Add("to", UnityEngine.Vector3.zero);
		shrink3.Add("onupdate", "cb3");
		shrink3.Add("onupdateparams", "Vector3");
		shrink3.Add("time", 0.5f);
		shrink3.Add("easetype", "spring");
		shrink3.Add("delay", 0.5f);
		iTween.ValueTo(gameObject, shrink3);
		var grow2 = new Boo.Lang.Hash();
		grow2.Add("name", "Count");
		grow2.Add("from", UnityEngine.Vector3.zero);
		grow2.Add("to", UnityEngine.Vector3.one);
		grow2.Add("onupdate", "cb2");
		grow2.Add("onupdateparams", "Vector3");
		grow2.Add("time", 0.5f);
		grow2.Add("easetype", "spring");
		grow2.Add("delay", 1);
		iTween.ValueTo(gameObject, grow2);
		var shrink2 = new Boo.Lang.Hash();
		shrink2.Add("name", "Count");
		shrink2.Add("from", UnityEngine.Vector3.one);
		shrink2.Add("to", UnityEngine.Vector3.zero);
		shrink2.Add("onupdate", "cb2");
		shrink2.Add("onupdateparams", "Vector3");
		shrink2.Add("time", 0.5f);
		shrink2.Add("easetype", "spring");
		shrink2.Add("delay", 1.5f);
		iTween.ValueTo(gameObject, shrink2);
		var grow1 = new Boo.Lang.Hash();
		grow1.Add("name", "Count");
		grow1.Add("from", UnityEngine.Vector3.zero);
		grow1.Add("to", UnityEngine.Vector3.one);
		grow1.Add("onupdate", "cb1");
		grow1.Add("onupdateparams", "Vector3");
		grow1.Add("time", 0.5f);
		grow1.Add("easetype", "spring");
		grow1.Add("delay", 2);
		iTween.ValueTo(gameObject, grow1);
		var shrink1 = new Boo.Lang.Hash();
		shrink1.Add("name", "Count");
		shrink1.Add("from", UnityEngine.Vector3.one);
		shrink1.Add("to", UnityEngine.Vector3.zero);
		// Only the final shrink has a completion callback, so reaching it means the device stayed
		// level for the full 3 s.
		shrink1.Add("oncomplete", "cbCentered");
		shrink1.Add("onupdate", "cb1");
		shrink1.Add("onupdateparams", "Vector3");
		shrink1.Add("time", 0.5f);
		shrink1.Add("easetype", "spring");
		shrink1.Add("delay", 2.5f);
		iTween.ValueTo(gameObject, shrink1);
	}

	public virtual void cbAnimState(bool bVal)
	{
		Animating = bVal;
	}

	public virtual void cb3(UnityEngine.Vector3 vScale)
	{
		spr3.localScale = vScale;
	}

	public virtual void cb2(UnityEngine.Vector3 vScale)
	{
		spr2.localScale = vScale;
	}

	public virtual void cb1(UnityEngine.Vector3 vScale)
	{
		spr1.localScale = vScale;
	}

	public virtual void cbCentered()
	{
		// Leaving the Balance substate makes the next Update hide this step. The player is
		// released, and Animating cleared, only when the rigidbody is still kinematic.
		Game.TutorialState = TutorialStates.Start;
		if (Game.Player.rigidbody.isKinematic)
		{
			Game.Player.rigidbody.isKinematic = false;
			Game.CanMove = true;
			Animating = false;
		}
	}

	public virtual void Main()
	{
	}
}

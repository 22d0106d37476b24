using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Help screen for the title flow: a background, six slides shown one at a time, a header and
/// prev/close/next buttons, all shown only while the title substate is Instructions.
/// </summary>
[Serializable]
public class Instructions : MonoBehaviour
{
	public GameObject background;

	public GameObject foreground;

	public GameObject text;

	private UIToolkit backgroundUI;

	private UIToolkit foregroundUI;

	private UIToolkit textUI;

	private UIAnimation ani;

	private IPositionablePositioningExtensions uiPos;

	private UIObjectAnimationExtensions uiAni;

	private UISprite sprNoticeBG;

	private UISprite[] sprSlides;

	private UIText txtRoot;

	private UITextInstance txtHeader;

	private UIButton btnPrev;

	private UIButton btnClose;

	private UIButton btnNext;

	private int slideIndex;

	private bool inState;

	private bool inSubState;

	private bool Initialized;

	private bool isBusy;

	private bool Unloading;

	private bool Animating;

	private bool ResetAnim;

	public Instructions()
	{
		ResetAnim = true;
	}

	public virtual void Start()
	{
		// Reuses a toolkit another screen already placed under the UI parent, so only one instance
		// per tag exists; the prefab is cloned and its texture loaded only when none is found.
		var gameObject = GameObject.FindWithTag("UIBackgrounds");
		if (gameObject == null)
		{
			gameObject = ((GameObject)UnityEngine.Object.Instantiate(background, Vector3.zero, Quaternion.identity));
			gameObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)((UIToolkit)gameObject.GetComponent(typeof(UIToolkit)))).loadTextureAndPrepareForUse();
		}
		backgroundUI = ((UIToolkit)gameObject.GetComponent(typeof(UIToolkit)));
		// The field now holds the live instance rather than the prefab, so later code works on the
		// shared object.
		background = gameObject;
		var gameObject2 = GameObject.FindWithTag("UIInstructions");
		if (gameObject2 == null)
		{
			gameObject2 = ((GameObject)UnityEngine.Object.Instantiate(foreground, Vector3.zero, Quaternion.identity));
			gameObject2.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)((UIToolkit)gameObject2.GetComponent(typeof(UIToolkit)))).loadTextureAndPrepareForUse();
		}
		foregroundUI = ((UIToolkit)gameObject2.GetComponent(typeof(UIToolkit)));
		foreground = gameObject2;
		var gameObject3 = GameObject.FindWithTag("UIText");
		if (gameObject3 == null)
		{
			gameObject3 = ((GameObject)UnityEngine.Object.Instantiate(text, Vector3.zero, Quaternion.identity));
			gameObject3.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UISpriteManager)((UIToolkit)gameObject3.GetComponent(typeof(UIToolkit)))).loadTextureAndPrepareForUse();
		}
		textUI = ((UIToolkit)gameObject3.GetComponent(typeof(UIToolkit)));
		text = gameObject3;
		// Runs right away, unlike Intro, so the sprites exist before Update touches them and
		// Update needs no Initialized check.
		Initialize();
	}

	public virtual void Update()
	{
		if (backgroundUI == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Background UI toolkit is not initialized on ", Game.State));
			return;
		}
		if (foregroundUI == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Foreground UI toolkit is not initialized on ", Game.State));
			return;
		}
		if (textUI == null)
		{
			Debug.Log(RuntimeServices.op_Addition("Text toolkit is not initialized on ", Game.State));
			return;
		}
		// Visibility is recomputed every frame from the game state, so no explicit show or hide
		// calls are needed when the state changes.
		inState = Game.State == States.Title;
		var isInstructions2 = this;
		bool condition;
		if (inState)
		{
			condition = Game.TitleState == TitleStates.Instructions;
		}
		else
		{
			condition = false;
		}
		isInstructions2.inSubState = condition;
		sprNoticeBG.hidden = !inSubState;
		txtHeader.hidden = !inSubState;
		// Outside the substate every slide is hidden; inside it only the one at slideIndex shows.
		for (var i = 0; i < sprSlides.Length; i++)
		{
			var sprSlide = sprSlides[i];
			bool condition2;
			if (inSubState)
			{
				condition2 = slideIndex != i;
			}
			else
			{
				condition2 = true;
			}
			sprSlide.hidden = condition2;
		}
		btnPrev.hidden = !inSubState;
		btnClose.hidden = !inSubState;
		btnNext.hidden = !inSubState;
	}

	public virtual void Initialize()
	{
		isBusy = true;
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		// Slide count fixes the wrap range for slideIndex: 0 to 5. Names are built as
		// Instructions01.png through Instructions06.png.
		sprSlides = new UISprite[6];
		for (var j = 0; j < sprSlides.Length; j++)
		{
			sprSlides[j] = foregroundUI.addSprite(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Instructions0", j + 1), ".png"), 0, 0, 1);
			sprSlides[j].centerize();
			sprSlides[j].positionFromTopLeft(0.48f, 0.5f);
			sprSlides[j].hidden = true;
		}
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		txtHeader = txtRoot.addTextInstance("Instructions", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1f, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;
		btnPrev = UIButton.create(foregroundUI, "btn_Prev_N.png", "btn_Prev_N.png", 0, 0, 1);
		btnPrev.centerize();
		// The y value is negated because the toolkit positions downward as negative y; 0.1 puts
		// the buttons a tenth of the screen above the bottom.
		btnPrev.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1f);
		btnPrev.onTouchDown += DownHandler;
		btnPrev.hidden = true;
		btnClose = UIButton.create(foregroundUI, "btn_Close_N.png", "btn_Close_N.png", 0, 0, 1);
		btnClose.centerize();
		btnClose.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1f);
		btnClose.onTouchDown += DownHandler;
		btnClose.hidden = true;
		btnNext = UIButton.create(foregroundUI, "btn_Next_N.png", "btn_Next_N.png", 0, 0, 1);
		btnNext.centerize();
		btnNext.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1f);
		btnNext.onTouchDown += DownHandler;
		btnNext.hidden = true;
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{
		// Pops the button to 1.3x over 0.1 s and back, since autoreverse is set.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		var expr = objUIButton;
		if (expr != null)
		{
			if (RuntimeServices.EqualityOperator(expr, btnPrev))
			{
				// Prev from the first slide wraps to the last, e.g. 0 becomes 5.
				slideIndex--;
				if (slideIndex < 0)
				{
					slideIndex = sprSlides.Length - 1;
				}
			}
			else
			{
				if (RuntimeServices.EqualityOperator(expr, btnClose))
				{
					// Close leaves via a fade to the Help substate; slideIndex is kept, so
					// reopening resumes on the same slide.
					Game.Manager.FadeToState(TitleStates.Help);
				}
				else
				{
					if (RuntimeServices.EqualityOperator(expr, btnNext))
					{
						slideIndex++;
						// Next past the last slide wraps to 0.
						if (slideIndex >= sprSlides.Length)
						{
							slideIndex = 0;
						}
					}
				}
			}
		}
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// Guards against a second call so shared sprites are never destroyed twice.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		if (!RuntimeServices.EqualityOperator(sprNoticeBG, null))
		{
			sprNoticeBG.destroy();
		}
		if (!RuntimeServices.EqualityOperator(txtHeader, null))
		{
			// Text instances are removed by destroying their client object rather than through a
			// destroy method.
			UnityEngine.Object.Destroy(txtHeader.client);
		}
		if (!RuntimeServices.EqualityOperator(sprSlides, null))
		{
			for (var i = 0; i < sprSlides.Length; i++)
			{
				sprSlides[i].destroy();
			}
		}
		if (!RuntimeServices.EqualityOperator(btnPrev, null))
		{
			btnPrev.destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnClose, null))
		{
			btnClose.destroy();
		}
		if (!RuntimeServices.EqualityOperator(btnNext, null))
		{
			btnNext.destroy();
		}
	}

	public virtual void Main()
	{
	}
}

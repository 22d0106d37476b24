/*
 * Builds an instructions screen of a full-screen background, six slide images, a header and three
 * buttons on shared UI toolkits. Start finds each toolkit by tag or creates it from a prefab, then
 * calls Initialize, which creates every element hidden. Update then shows them only while the game
 * is in the Title state with the Instructions sub-state, and shows only the slide at slideIndex.
 * Button presses pulse the button, play a sound, and either step slideIndex with wraparound or
 * fade to the Help sub-state. Unload, run from OnDestroy, destroys the created elements once.
 */
using System;
using UnityEngine;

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
		// A tagged node already in the scene is reused, so several screens share one toolkit.
		// Otherwise the prefab is instantiated under UIParent and its texture is loaded once.
		var backgroundNode = GameObject.FindWithTag("UIBackgrounds");
		if (backgroundNode == null)
		{
			backgroundNode = ((GameObject)UnityEngine.Object.Instantiate(background, Vector3.zero, Quaternion.identity));
			backgroundNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)backgroundNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = ((UIToolkit)backgroundNode.GetComponent(typeof(UIToolkit)));
		// From here the field holds the scene instance rather than the prefab it was instantiated
		// from.
		background = backgroundNode;
		var foregroundNode = GameObject.FindWithTag("UIInstructions");
		if (foregroundNode == null)
		{
			foregroundNode = ((GameObject)UnityEngine.Object.Instantiate(foreground, Vector3.zero, Quaternion.identity));
			foregroundNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)foregroundNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = ((UIToolkit)foregroundNode.GetComponent(typeof(UIToolkit)));
		foreground = foregroundNode;
		var textNode = GameObject.FindWithTag("UIText");
		if (textNode == null)
		{
			textNode = ((GameObject)UnityEngine.Object.Instantiate(text, Vector3.zero, Quaternion.identity));
			textNode.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)textNode.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = ((UIToolkit)textNode.GetComponent(typeof(UIToolkit)));
		text = textNode;
		Initialize();
	}

	public virtual void Update()
	{
		// Update returns early until Start has assigned all three toolkits, so the element fields
		// set by Initialize are not read before they exist.
		if (backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (foregroundUI == null)
		{
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		if (textUI == null)
		{
			Debug.Log("Text toolkit is not initialized on " + Game.State);
			return;
		}
		// Visibility is recomputed every frame from the game state, so the screen appears and
		// disappears without explicit show or hide calls.
		inState = Game.State == States.Title;
		inSubState = inState && Game.TitleState == TitleStates.Instructions;
		sprNoticeBG.hidden = !inSubState;
		txtHeader.hidden = !inSubState;
		for (var i = 0; i < sprSlides.Length; i++)
		{
			// For example, with slideIndex 2 only sprSlides[2] is visible, and only while
			// inSubState is true.
			sprSlides[i].hidden = !inSubState || slideIndex != i;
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
		// The file names come from j+1: j=0 gives "Instructions01.png" and j=5 gives
		// "Instructions06.png". The fixed "0" prefix produces two-digit names only while j+1 is
		// below 10.
		sprSlides = new UISprite[6];
		for (var j = 0; j < sprSlides.Length; j++)
		{
			sprSlides[j] = foregroundUI.addSprite("Instructions0" + (j + 1) + ".png", 0, 0, 1);
			sprSlides[j].centerize();
			sprSlides[j].positionFromTopLeft(0.48f, 0.5f);
			sprSlides[j].hidden = true;
		}
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		txtHeader = txtRoot.addTextInstance("Instructions", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1f, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;
		// The three buttons share a row 10% up from the bottom, at 25% from the left, the centre,
		// and 25% from the right.
		btnPrev = UIButton.create(foregroundUI, "btn_Prev_N.png", "btn_Prev_N.png", 0, 0, 1);
		btnPrev.centerize();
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
		// The button scales to 1.3 over 0.1 s and autoreverses back, giving a press pulse. Each
		// press overwrites ani.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		if (objUIButton != null)
		{
			if (objUIButton == btnPrev)
			{
				// Prev wraps around, so from slide 0 it goes to slide 5 (Length - 1).
				slideIndex--;
				if (slideIndex < 0)
				{
					slideIndex = sprSlides.Length - 1;
				}
			}
			else
			{
				if (objUIButton == btnClose)
				{
					// slideIndex is not reset here, so reopening the screen shows the slide that
					// was last viewed.
					Game.Manager.FadeToState(TitleStates.Help);
				}
				else
				{
					if (objUIButton == btnNext)
					{
						// Next wraps around, so from slide 5 it goes back to slide 0.
						slideIndex++;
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
		// The Unloading flag makes repeated calls no-ops, so elements are not destroyed twice.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		if (sprNoticeBG != null)
		{
			sprNoticeBG.destroy();
		}
		if (txtHeader != null)
		{
			// The text instance is removed by destroying its client object.
			UnityEngine.Object.Destroy(txtHeader.client);
		}
		if (sprSlides != null)
		{
			for (var i = 0; i < sprSlides.Length; i++)
			{
				sprSlides[i].destroy();
			}
		}
		if (btnPrev != null)
		{
			btnPrev.destroy();
		}
		if (btnClose != null)
		{
			btnClose.destroy();
		}
		if (btnNext != null)
		{
			btnNext.destroy();
		}
	}

	public virtual void Main()
	{
	}
}

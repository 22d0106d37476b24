/*
 * Drives the challenge-world menu on the title screen. It finds or creates the shared background
 * and foreground UI toolkits, then builds three world buttons, a lock sprite and a back button on
 * the foreground toolkit, and moves them with iTween value tweens. Update reads Game.State and
 * Game.TitleState each frame, builds the menu the first time the challenge page is entered, and
 * replays the entrance tween whenever ResetAnim is set. Each set of tweens writes positions back
 * through the cb* callbacks. The Animating flag, raised by the first tween's start and lowered
 * when the set ends, blocks overlapping tween sets. Picking a world or going back ends in a Load*
 * method that switches Game.TitleState and sets ResetAnim again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Challenge : MonoBehaviour
{
	/// <summary>
	/// Prefab, used only when no object tagged UIBackgrounds exists yet; Start then replaces it
	/// with the scene instance it found or made.
	/// </summary>
	public GameObject background = null;
	/// <summary>
	/// Prefab, used only when no object tagged UICommon exists; Start replaces it with the scene
	/// instance, and every widget of this menu is drawn on its toolkit.
	/// </summary>
	public GameObject foreground = null;

	private UIToolkit 		backgroundUI;
	private UIToolkit 		foregroundUI;
	/// <summary>
	/// Holds the most recent press-scale tween started by DownHandler.
	/// </summary>
	private UIAnimation 	ani = null;
	private IPositionablePositioningExtensions 	uiPos;
	private UIObjectAnimationExtensions 		uiAni;

	private UIButton btnUndiscovered = null;
	private UIButton btnTitan = null;
	private UIButton btnUltramaze = null;
	private UISprite sprUltramaze = null;
	private UIButton btnBack = null;

	/// <summary>
	/// inState is true on the title screen; inSubState is true only when the title screen is also
	/// on its challenge page. Update recomputes both every frame.
	/// </summary>
	private bool inState = false;
	private bool inSubState = false;	
	/// <summary>
	/// Initialized turns true once Initialize has built the widgets. isBusy is set only while
	/// Initialize runs.
	/// </summary>
	private bool Initialized = false;
	private bool isBusy = false;
	/// <summary>
	/// Set once by Unload, after which Update stops touching the destroyed widgets.
	/// </summary>
	private bool Unloading = false;
	/// <summary>
	/// True while a tween set is playing; LoadMenu, GoBack and each Pick method return early while
	/// it is set.
	/// </summary>
	private bool Animating = false;
	/// <summary>
	/// Starts true so the first visit plays the entrance. LoadMenu clears it, and each Load* method
	/// sets it again so the next visit to the page replays it.
	/// </summary>
	private bool ResetAnim = true;
//----------------------------------------------------------------------------------

	public void Start () 
	{
		// An existing toolkit object is reused, so several menus can share one background and one
		// foreground instance.
		GameObject newGO = GameObject.FindWithTag("UIBackgrounds");
		if (newGO == null)
		{	// Create a new prefab with toolkit
			newGO = (GameObject)Instantiate(background, Vector3.zero, Quaternion.identity);
			newGO.transform.parent = GameObject.FindWithTag("UIParent").transform;
			backgroundUI = ((UIToolkit)newGO.GetComponent(typeof(UIToolkit)));
			// The texture is loaded only for an instance created here; a found instance is assumed
			// to be prepared already.
			backgroundUI.loadTextureAndPrepareForUse();
		}
		// Read again so the field is also set when the object was found rather than created.
		backgroundUI = ((UIToolkit)newGO.GetComponent(typeof(UIToolkit)));
		background = newGO;

		newGO = GameObject.FindWithTag("UICommon");
		if (newGO == null)
		{	// Create a new prefab with toolkit
			newGO = (GameObject)Instantiate(foreground, Vector3.zero, Quaternion.identity);
			newGO.transform.parent = GameObject.FindWithTag("UIParent").transform;
			foregroundUI = ((UIToolkit)newGO.GetComponent(typeof(UIToolkit)));
			foregroundUI.loadTextureAndPrepareForUse();
		}
		foregroundUI = ((UIToolkit)newGO.GetComponent(typeof(UIToolkit)));
		foreground = newGO;
	}

//----------------------------------------------------------------------------------

	public void Update () 
	{
		// Nothing runs until both toolkits exist, so Initialize never builds widgets on a null
		// toolkit.
		if (backgroundUI == null)
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
		else if (foregroundUI == null)
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		else
		{

			inState = (Game.State == States.Title);
			inSubState = ((inState == true) && (Game.TitleState == TitleStates.Challenge));
			
			if (Initialized == false)
			{
				// The widgets are created lazily, on the first frame the challenge page is active,
				// not in Start.
				if ((inSubState == true) && (isBusy == false))
					Initialize();					
			}
			else
			{
				// While the game is off the title screen, the buttons are parked at the -0.2
				// column every frame, so the next LoadMenu tweens them in from there.
				if (inState == false)
					ResetPos();
			
				// If the challenge page is not transitioning
				if (Unloading == false)
				{
					// Reset the button position on every autoreverse animating call
					if ((inSubState == true) && (ResetAnim == true))
						LoadMenu();
				
					// Toggle on/off the visibility of the menu
					btnUndiscovered.hidden = !inSubState;
					btnTitan.hidden = !inSubState;
					// Below, the Ultramaze button and its lock sprite share one slot, and at most
					// one of them shows: inside the page and locked, the button is hidden (true ||
					// false) and the sprite shows (false || false); unlocked, the reverse; outside
					// the page, both are hidden.
					btnBack.hidden = !inSubState;
					
					// Check if the 3rd world is unlocked
					bool isUnlocked = Game.GetBool("World3Unlocked");
					
					// If the world is unlocked, show the button only
					btnUltramaze.hidden = (!isUnlocked) || (!inSubState);
					
					// If the world is locked, show the lock sprite
					sprUltramaze.hidden = (isUnlocked) || (!inSubState);
				}
			}
			
			// Escape works only on the challenge page and goes through the same Animating guard as
			// the back button.
			if ((inSubState == true) && (Input.GetKeyDown(KeyCode.Escape)))
				GoBack();
		}
	}

	public void Initialize ()
	{
		isBusy = true;

		// Create all the button objects
		btnUndiscovered = UIButton.create(foregroundUI, "btn_Undiscovered_N.png","btn_Undiscovered_N.png",0,0,1);
		btnUndiscovered.centerize();
		// The world buttons start at x offset -0.2 from the right edge, at 0.3, 0.5 and 0.7 from
		// the top; these are the same spots GoBack and ResetPos return them to.
		btnUndiscovered.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f);
		btnUndiscovered.onTouchDown += DownHandler;
		btnUndiscovered.hidden = true;
		
		btnTitan = UIButton.create(foregroundUI, "btn_Titan_N.png","btn_Titan_N.png",0,0,1);
		btnTitan.centerize();
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f);
		btnTitan.onTouchDown += DownHandler;
		btnTitan.hidden = true;
		
		btnUltramaze = UIButton.create(foregroundUI, "btn_Ultramaze_N.png","btn_Ultramaze_N.png",0,0,1);
		btnUltramaze.centerize();
		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f);
		btnUltramaze.onTouchDown += DownHandler;
		btnUltramaze.hidden = true;
		
		// The lock is a plain sprite with no touch handler, placed on the Ultramaze slot, so a
		// locked world cannot be picked.
		sprUltramaze = foregroundUI.addSprite("btn_Ultramaze_L.png",0,0,1);		
		sprUltramaze.centerize();
		sprUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f);
		sprUltramaze.hidden = true;
		
		btnBack = UIButton.create(foregroundUI, "btn_BackRound_N.png","btn_BackRound_N.png",0,0,1);
		btnBack.centerize();
		btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.15f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.15f), 1f);
		btnBack.onTouchDown += DownHandler;
		btnBack.hidden = true;

		// This clears ResetAnim, so Update does not start a second entrance in the same visit.
		LoadMenu();

		Initialized = true;
		isBusy = false;
	}
	/// <summary>
	/// All four buttons share this handler. It plays the press feedback and sound first, then
	/// dispatches by comparing the button reference.
	/// </summary>
	public void DownHandler(UIButton objUIButton)
	{
		// Scale up/down the button
		ani = objUIButton.scaleFromTo(0.05f, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.3f, 1.3f, 1.0f), Easing.Linear.easeInOut);
		// With autoreverse, the 0.05 s scale from 1.0 to 1.3 returns to the original size.
		ani.autoreverse = true;
		
		// Play the sound
		Sound.Manager.Play("ButtonSelect");

		// Identify which button is pressed
		if (objUIButton == btnUndiscovered)
			PickUndiscovered();
		else if (objUIButton == btnTitan)
			PickTitan();
		else if (objUIButton == btnUltramaze)
			PickUltramaze();
		else if (objUIButton == btnBack)
			GoBack();
	}
//----------------------------------------------------------------------------------

	private void LoadMenu()
	{
		// LoadMenu is ignored while another set plays; ResetAnim then stays true, so Update tries
		// again on a later frame.
		if (Animating == true)
			return;
		
		// The three tweens are staggered by delays of 0, 0.15 and 0.3 s, each 0.3 s long, so the
		// set ends 0.6 s after the call. Only the first raises Animating, and only the last lowers
		// it.
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUndiscovered.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f)}, 
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUndiscovered"}, 
			{"time", 0.3f}, 
			{"easetype", "spring"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnTitan.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f)},
			{"onupdate", "cbTitan"}, 
			{"time", 0.3f}, 
			{"easetype", "spring"}, 
			{"delay", 0.15f}
		});
		// Its completion calls cbAnimState(false), which re-enables the other tween sets once the
		// last button has settled.
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUltramaze.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f)}, 
			{"oncomplete", "cbAnimState"},
			{"oncompleteparams", false},
			{"onupdate", "cbUltramaze"}, 
			{"time", 0.3f}, 
			{"easetype", "spring"}, 
			{"delay", 0.3f}
		});
		
		// Cleared as soon as the tweens are queued, so Update does not queue them again the next
		// frame.
		ResetAnim = false;
	}

	/// <summary>
	/// Moves all three world buttons back to the -0.2 column at once, with no stagger; the last
	/// tween's completion hands control to LoadMain.
	/// </summary>
	private void GoBack ()
	{
		if (Animating == true)
			return;
		
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUndiscovered.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f)}, 
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUndiscovered"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnTitan.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f)}, 
			{"onupdate", "cbTitan"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		// LoadMain, not cbAnimState, ends this set, so it must also clear Animating.
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUltramaze.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f)}, 
			{"oncomplete", "LoadMain"},
			{"onupdate", "cbUltramaze"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
	}

	/// <summary>
	/// The chosen button rises to 0.2 from the top in the 0.2 column, while the other two leave for
	/// the -0.2 column. The Ultramaze tween's completion then runs LoadUndiscovered.
	/// </summary>
	public void PickUndiscovered()
	{
		if (Animating == true)
			return;

		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUndiscovered.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f)}, 
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUndiscovered"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnTitan.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f)}, 
			{"onupdate", "cbTitan"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUltramaze.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f)}, 
			{"oncomplete", "LoadUndiscovered"},
			{"onupdate", "cbUltramaze"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
	}
	/// <summary>
	/// Same pattern as PickUndiscovered, with the Titan button raised and LoadTitan run at the end.
	/// </summary>
	public void PickTitan()
	{
		if (Animating == true)
			return;

		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUndiscovered.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f)}, 
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUndiscovered"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnTitan.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f)}, 
			{"onupdate", "cbTitan"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUltramaze.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f)}, 
			{"oncomplete", "LoadTitan"},
			{"onupdate", "cbUltramaze"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
	}
	/// <summary>
	/// Same pattern, with the Ultramaze button raised, its lock sprite following through
	/// cbUltramaze, and LoadUltra run at the end.
	/// </summary>
	public void PickUltramaze()
	{
		if (Animating == true)
			return;

		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUndiscovered.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f)}, 
			{"onstart", "cbAnimState"},
			{"onstartparams", true},
			{"onupdate", "cbUndiscovered"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnTitan.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f)}, 
			{"onupdate", "cbTitan"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
		iTween.ValueTo(this.gameObject, new Hashtable{
			{"from", btnUltramaze.position}, 
			{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.2f), 1f)}, 
			{"oncomplete", "LoadUltra"},
			{"onupdate", "cbUltramaze"}, 
			{"time", 0.3f}, 
			{"easetype", "easeInBack"}, 
			{"delay", 0}
		});
	}
//----------------------------------------------------------------------------------

	private void LoadMain()
	{
		// Clears the flag raised by the first GoBack tween, then returns the title screen to its
		// start page and sets ResetAnim again for the next visit.
		Animating = false;

		Game.TitleState = TitleStates.Start;
		ResetAnim = true;
	}
	/// <summary>
	/// Switches to the first world's stage page. After yielding once, it puts the raised button
	/// back at its menu slot, 0.3 from the top, undoing the 0.2 raise from PickUndiscovered.
	/// </summary>
	private IEnumerator LoadUndiscovered()
	{
		Animating = false;
		
		Game.TitleState = TitleStates.World1Stages;		
		ResetAnim = true;

		yield return null;

		btnUndiscovered.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f);
	}
	private IEnumerator LoadTitan()
	{
		Animating = false;
		
		Game.TitleState = TitleStates.World2Stages;		
		ResetAnim = true;

		yield return null;

		// Undoes the 0.2 raise from PickTitan; the button's menu slot is 0.5 from the top.
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f);
	}
	private IEnumerator LoadUltra()
	{
		Animating = false;
		
		Game.TitleState = TitleStates.World3Stages;		
		ResetAnim = true;

		yield return null;

		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f);
		// The lock sprite is moved with the button so both stay on the same slot.
		sprUltramaze.position = btnUltramaze.position;
	}
//----------------------------------------------------------------------------------
		
	private void cbAnimState(bool bVal)
	{
		// Called with true at a set's start and false at LoadMenu's end. The Load* methods clear
		// the flag themselves, after GoBack and the Pick methods.
		Animating = bVal;
	}
	private void cbUndiscovered(Vector3 vPos)
	{
		btnUndiscovered.position = vPos;
	}
	private void cbTitan(Vector3 vPos)
	{
		btnTitan.position = vPos;
	}
	private void cbUltramaze(Vector3 vPos)
	{
		// Both widgets follow the tween, so whichever one is visible moves correctly, locked or
		// not.
		btnUltramaze.position = vPos;
		sprUltramaze.position = vPos;
	}

//----------------------------------------------------------------------------------

	public void OnDestroy()
	{
		// Widgets are removed from the toolkit when this component is destroyed, because the
		// toolkit object can outlive this component.
		Unload();
	}
	public void Unload()
	{
		// A repeated call returns at once, so no widget is destroyed twice. The null checks cover
		// the case where Initialize never ran.
		if (Unloading == true)
			return;
		
		Unloading = true;
		
		if (btnUndiscovered != null)
			btnUndiscovered.destroy();
		
		if (btnTitan != null)
			btnTitan.destroy();
		
		if (btnUltramaze != null)
			btnUltramaze.destroy();
		
		if (sprUltramaze != null)
			sprUltramaze.destroy();
		
		if (btnBack != null)
			btnBack.destroy();
	}
	
	/// <summary>
	/// Puts every world widget back at the -0.2 column. It has no null checks, so Update calls it
	/// only after Initialize has built the widgets.
	/// </summary>
	public void ResetPos()
	{
		btnUndiscovered.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1f);
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1f);
		btnUltramaze.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1f);
		sprUltramaze.position = btnUltramaze.position;
	}

}

/*
 * Runs a stage-select menu on the title screen with three stage buttons showing saved star ranks,
 * gray placeholders for locked stages, and two buttons that leave the menu. Start finds or creates
 * the background and foreground UIToolkit objects. Update then polls Game.State and
 * Game.TitleState every frame: it builds the controls once, slides them in with iTween, and
 * refreshes their images and visibility from saved data. A stage press sets up Game for that stage
 * and loads level 4. A leave press runs an exit tween that ends in LoadChallenge. The Animating
 * and ResetAnim flags keep Update and the tween callbacks from starting overlapping animations.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class World2Stages : MonoBehaviour 
{
	/// <summary>
	/// Prefabs that are instantiated only when no object with the matching tag exists; Start then
	/// replaces both with the instance actually in use.
	/// </summary>
	public GameObject background, foreground;
	
	private UIToolkit 	backgroundUI, 
						foregroundUI;
	/// <summary>
	/// Holds the press pulse from the most recent DownHandler call, overwritten on each press.
	/// </summary>
	private UIAnimation ani;

	private UIButton	btnTitan,
						btnStage1,
						btnStage2,
						btnStage3,
						btnBack;
	/// <summary>
	/// Grayed copies of the stage 2 and 3 images, shown in place of the buttons while a stage is
	/// locked.
	/// </summary>
	private UISprite	sprStage2,
						sprStage3;	
	
	/// <summary>
	/// inState and inSubState are recomputed at the top of every Update; Initialized stays true
	/// after the first build.
	/// </summary>
	private bool	inState,
					inSubState,
					Initialized;
	/// <summary>
	/// Animating is true only during the exit tween. ResetAnim requests a slide-in on the next
	/// Update in the sub-state. Unloading stops all per-frame refreshes once the controls are
	/// destroyed.
	/// </summary>
	private bool	isBusy,
					Unloading,
					Animating,
					ResetAnim = true;
	
	public virtual void Start()
	{
		GameObject toolkitObject = GameObject.FindWithTag("UIBackgrounds");
		if(toolkitObject == null)
		{
			toolkitObject = Instantiate(background, Vector3.zero, Quaternion.identity) as GameObject;
			// The scene must contain an object tagged UIParent, otherwise FindWithTag returns null
			// and reading transform throws.
			toolkitObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(toolkitObject.GetComponent(typeof(UIToolkit))as UIToolkit).loadTextureAndPrepareForUse();
		}
		backgroundUI = toolkitObject.GetComponent(typeof(UIToolkit))as UIToolkit;
		background = toolkitObject;
		
		toolkitObject = GameObject.FindWithTag("UICommon");
		if(toolkitObject == null)
		{
			toolkitObject = Instantiate(foreground, Vector3.zero, Quaternion.identity) as GameObject;
			toolkitObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			(toolkitObject.GetComponent(typeof(UIToolkit))as UIToolkit).loadTextureAndPrepareForUse();
		}
		foregroundUI = toolkitObject.GetComponent(typeof(UIToolkit))as UIToolkit;
		foreground = toolkitObject;
	}
	
	/// <summary>
	/// Without both toolkits no controls can exist, so the frame is skipped and logged.
	/// </summary>
	public virtual void Update()
	{
		if(backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		if(foregroundUI == null)
		{
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
			return;
		}
		
		inState = (Game.State == States.Title);
		inSubState = (inState && (Game.TitleState == TitleStates.World2Stages));

		if(!Initialized)
		{
			// Controls are built only on the first frame the sub-state is active, so this menu
			// creates nothing until it is first opened.
			if(inSubState && !isBusy)
				Initialize();
		}
		else
		{
			// Any state other than Title snaps every control back to its start position each frame
			// and re-arms the slide-in.
			if(!inState)
				ResetPos();
			if(!Unloading)
			{
				// ResetAnim is true on first entry and after LoadChallenge or ResetPos, so the
				// slide-in plays once per visit rather than every frame.
				if(inSubState && ResetAnim)
					LoadMenu();
				
				if(inSubState)
				{
					// A missing key reads as rank 0, which matches the images Initialize used. For
					// example, rank 2 for stage 1 gives "Stage1_2Star_N.png".
					int stage1Rank = PlayerPref.GetInt("World2Stage1Rank", 0),
						stage2Rank = PlayerPref.GetInt("World2Stage2Rank", 0),
						stage3Rank = PlayerPref.GetInt("World2Stage3Rank", 0);
					btnStage1.setSpriteImage("Stage1_" + stage1Rank + "Star_N.png");
					btnStage2.setSpriteImage("Stage2_" + stage2Rank + "Star_N.png");
					btnStage3.setSpriteImage("Stage3_" + stage3Rank + "Star_N.png");
					
					sprStage2.setSpriteImage("Stage2_" + stage2Rank + "Star_N.png");
					sprStage3.setSpriteImage("Stage3_" + stage3Rank + "Star_N.png");
				}
				
				bool 	boolstage2Unlocked = Game.GetBool("World2Stage2Unlocked"),
						boolstage3Unlocked = Game.GetBool("World2Stage3Unlocked");
				// An unlocked stage shows its button and hides the gray sprite; a locked stage
				// does the reverse. Outside the sub-state both are hidden. Example: locked and in
				// sub-state gives button hidden true and sprite hidden false.
				btnStage2.hidden = (boolstage2Unlocked ? !inSubState : true);
				sprStage2.hidden = (boolstage2Unlocked ? true : !inSubState);
				btnStage3.hidden = (boolstage3Unlocked ? !inSubState : true);
				sprStage3.hidden = (boolstage3Unlocked ? true : !inSubState);
				btnTitan.hidden = !inSubState;
				btnBack.hidden = !inSubState;
				btnStage1.hidden = !inSubState;
			}
		}
		
		if(inSubState && Input.GetKeyDown(KeyCode.Escape))
			GoBack();
	}
	
	/// <summary>
	/// isBusy blocks a second build while this one runs. The stage buttons start at -0.25 from the
	/// right anchor, and LoadMenu moves them to 0.2. The call to LoadMenu at the end plays the
	/// first slide-in and clears ResetAnim, so Update does not repeat it.
	/// </summary>
	public virtual void Initialize()
	{
		isBusy = true;
		
		btnTitan = UIButton.create(foregroundUI, "btn_Titan_N.png", "btn_Titan_N.png", 0, 0, 1);
		btnTitan.centerize();
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.2f),
										1);
		btnTitan.onTouchDown += DownHandler;
		
		btnStage1 = UIButton.create(foregroundUI, "Stage1_0Star_N.png", "Stage1_0Star_N.png", 0, 0, 1);
		btnStage1.centerize();
		btnStage1.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.4f),
										1);
		btnStage1.onTouchDown += DownHandler;
		btnStage1.hidden = true;
		
		btnStage2 = UIButton.create(foregroundUI, "Stage2_0Star_N.png", "Stage2_0Star_N.png", 0, 0, 1);
		btnStage2.centerize();
		btnStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.6f),
										1);
		btnStage2.onTouchDown += DownHandler;
		btnStage2.hidden = true;
		
		btnStage3 = UIButton.create(foregroundUI, "Stage3_0Star_N.png", "Stage3_0Star_N.png", 0, 0, 1);
		btnStage3.centerize();
		btnStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.8f),
										1);
		btnStage3.onTouchDown += DownHandler;
		btnStage3.hidden = true;
		
		// Its start position differs from btnStage2, but cbStage2 moves it onto the button as soon
		// as a tween runs.
		sprStage2 = foregroundUI.addSprite("Stage2_0Star_N.png", 0, 0, 1);
		sprStage2.centerize();
		sprStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.2f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.7f),
										1);
		sprStage2.color = Color.gray;
		sprStage2.hidden = true;
		
		sprStage3 = foregroundUI.addSprite("Stage3_0Star_N.png", 0, 0, 1);
		sprStage3.centerize();
		sprStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.8f),
										1);
		sprStage3.color = Color.gray;
		sprStage3.hidden = true;
		
		btnBack = UIButton.create(foregroundUI, "btn_BackRound_N.png", "btn_BackRound_N.png", 0, 0, 1);
		btnBack.centerize();
		btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.15f),
										-UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.15f),
										1);
		btnBack.onTouchDown += DownHandler;
								
		LoadMenu();

		Initialized = true;
		isBusy = false;
		
	}
	
	/// <summary>
	/// Every press plays a 0.05 s pulse to 1.3x scale that reverses back, plus a sound, before the
	/// press is handled. The three stage branches differ only in Game.Stage and the checkpoint
	/// index. The restart checkpoint and rotation are copied from the just-set start checkpoint.
	/// </summary>
	public virtual void DownHandler(UIButton objUIButton)
	{
		ani =(UIObjectAnimationExtensions.scaleFromTo(objUIButton, 0.05f,
								new Vector3(1, 1, 1),
								new Vector3(1.3f, 1.3f, 1),
								Easing.Linear.easeInOut));
		ani.autoreverse = true;

		Sound.Manager.Play("ButtonSelect");
		
		// btnTitan and btnBack both lead to the same exit.
		if(objUIButton == btnTitan)
		{
			GoBack();
		}
		else if(objUIButton == btnStage1)
		{
			Game.Manager.LoadLevel(4, States.World2, PlayStates.Intro);
			Game.Stage = 1;
			Game.CPIndex = 0;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 4;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnStage2)
		{
			Game.Manager.LoadLevel(4, States.World2, PlayStates.Intro);
			Game.Stage = 2;
			Game.CPIndex = 7;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 4;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnStage3)
		{
			Game.Manager.LoadLevel(4, States.World2, PlayStates.Intro);
			Game.Stage = 3;
			Game.CPIndex = 18;
			Game.CPRotation = Vector3.zero;
			Game.RestartIndex = Game.CPIndex;
			Game.RestartRotation = Game.CPRotation;
			Game.RestartWorld = 4;
			Game.Lives = PlayerPref.GetInt("Lives");
		}
		else if(objUIButton == btnBack)
		{
			GoBack();
		}
	}
	
	/// <summary>
	/// Skipped while the exit tween runs. The three tweens start from wherever the buttons are,
	/// 0.15 s apart, and each lasts 0.3 s. iTween reaches the cb methods by name, so the strings
	/// must match the method names.
	/// </summary>
	private void LoadMenu()
	{
		if(Animating)
			return;
		
		// Only stage 1's tween lacks an oncomplete; stages 2 and 3 reset Animating to false when
		// they finish.
		iTween.ValueTo(gameObject, 
			new Hashtable{
				{"from", btnStage1.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.4f),
									1)},
				{"onupdate", "cbStage1"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0}
			});
		
		iTween.ValueTo(gameObject,
			new Hashtable{
				{"from", btnStage2.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.6f),
									1)},
				{"oncomplete", "cbAnimState"},
				{"oncompleteparams", false},
				{"onupdate", "cbStage2"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0.15f}
			});
	
		iTween.ValueTo(gameObject,
			new Hashtable{
				{"from", btnStage3.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.8f),
									1)},
				{"oncomplete", "cbAnimState"},
				{"oncompleteparams", false},
				{"onupdate", "cbStage3"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0.3f}
			});
		ResetAnim = false;
	}
	
	/// <summary>
	/// The Titan tween's onstart sets Animating to true, so further GoBack or LoadMenu calls are
	/// ignored until a completion clears it. The stage buttons slide back toward -0.2 from the
	/// right, all with no delay.
	/// </summary>
	private void GoBack()
	{
		if(Animating)
			return;
		
		iTween.ValueTo(gameObject,
			new Hashtable{
				{"from", btnTitan.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.5f),
									1)},
				{"onstart", "cbAnimState"},
				{"onstartparams", true},
				{"onupdate", "cbTitan"},
				{"oncomplete", "LoadChallenge"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0}
			});
		
		iTween.ValueTo(gameObject, 
			new Hashtable{
				{"from", btnStage1.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.4f),
									1)},
				{"onupdate", "cbStage1"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0}
			});
		
		iTween.ValueTo(gameObject,
			new Hashtable{
				{"from", btnStage2.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.6f),
									1)},
				{"oncomplete", "cbAnimState"},
				{"oncompleteparams", false},
				{"onupdate", "cbStage2"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0}
			});
		
		iTween.ValueTo(gameObject,
			new Hashtable{
				{"from", btnStage3.position},
				{"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.2f),
									-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.8f),
									1)},
				{"oncomplete", "cbAnimState"},
				{"oncompleteparams", false},
				{"onupdate", "cbStage3"},
				{"time", 0.3f},
				{"easetype", "spring"},
				{"delay", 0}
			});
		// Keeps Update from starting a slide-in while the exit tween is still running in the
		// sub-state.
		ResetAnim = false;
	}

	/// <summary>
	/// Called by name when the Titan tween completes. Changing TitleState makes inSubState false,
	/// so the next Update hides the controls. ResetAnim is set so the menu slides in again on the
	/// next visit. The Titan button is put back at its rest position after the frame ends.
	/// </summary>
	private IEnumerator LoadChallenge()
	{
		Animating = false;
		Game.TitleState = TitleStates.Challenge;
		ResetAnim = true;
		yield return new WaitForEndOfFrame();
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.2f),
										1);
	}
	
	/// <summary>
	/// Completion and start callback from iTween that raises or clears the tween guard.
	/// </summary>
	private void cbAnimState(bool bVal) { Animating = bVal; }

	private void cbTitan(Vector3 vPos) { btnTitan.position = vPos; }
	private void cbStage1(Vector3 vPos) { btnStage1.position = vPos; }
	/// <summary>
	/// Moves the gray sprite with the button so the locked placeholder follows the same slide.
	/// </summary>
	private void cbStage2(Vector3 vPos)
	{
		btnStage2.position = vPos;
		sprStage2.position = vPos;
	}
	
	private void cbStage3(Vector3 vPos)
	{
		btnStage3.position = vPos;
		sprStage3.position = vPos;
	}
	
	public virtual void OnDestroy()
	{
		Unload();
	}
	
	/// <summary>
	/// Can run more than once, since the flag makes repeat calls return at once. The null checks
	/// cover a destroy before Initialize has built anything.
	/// </summary>
	public virtual void Unload()
	{
		if(Unloading)
			return;
		
		Unloading = true;
		if(btnTitan != null) btnTitan.destroy();
		if(btnStage1 != null) btnStage1.destroy();
		if(btnStage2 != null) btnStage2.destroy();
		if(btnStage3 != null) btnStage3.destroy();
		
		if(sprStage2 != null) sprStage2.destroy();
		if(sprStage3 != null) sprStage3.destroy();
		
		if(btnBack != null) btnBack.destroy();
	}
	
	/// <summary>
	/// Puts every control at the position Initialize gave it, with each sprite on its button's
	/// spot. This runs every frame while outside Title, and it re-arms the slide-in.
	/// </summary>
	public virtual void ResetPos()
	{
		btnTitan.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, 0.2f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.2f),
										1);
		btnStage1.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.4f),
										1);
		btnStage2.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.6f),
										1);
		btnStage3.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.RIGHT, -0.25f),
										-UIRelative.yPercentFrom(UIyAnchor.TOP, 0.8f),
										1);
		
		sprStage2.position = btnStage2.position;
		sprStage3.position = btnStage3.position;
		ResetAnim = true;
	}
	
	public virtual void Main(){}
}

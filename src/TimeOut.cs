/*
 * Shows and animates the time-out overlay: a touch prompt sprite, a platform sprite and a takeover
 * sprite that slide in and out over the shared UIToolkit layer. Update polls the global Game state
 * each frame, builds the sprites once on first entry into the TimeOut play state, and turns a
 * mouse press or touch into an exit animation. Motion comes from iTween.ValueTo, which calls the
 * cb* setters by name on each frame and named methods on start and completion. The static
 * Animating flag, set and cleared through those callbacks, keeps new tweens from starting while
 * one runs, and PlayStart resumes play once the sprites are off screen.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TimeOut : MonoBehaviour
{
    public GameObject foreground;
    UIToolkit foregroundUI;
    UIAnimation ani;
    IPositionablePositioningExtensions uiPos;
    UIObjectAnimationExtensions uiAni;
    UISprite sprTouchStart;
    UISprite sprPlatform;
    UISprite sprTakeover;
    bool inState;
    bool inSubState;
    bool Initialized;
    bool isBusy;
    bool Unloading;
    [NonSerialized]
    static bool Animating;
    [NonSerialized]
    static bool ResetAnim;
    bool isTakingover;
    bool isInTransition;

    public virtual void Start()
    {
        // The UI layer is shared through the "UICommon" tag; the prefab is only instantiated and
        // its texture loaded when no object with that tag exists yet.
        GameObject uiCommon = GameObject.FindWithTag("UICommon");
        if (uiCommon == null)
        {
            uiCommon = UnityEngine.Object.Instantiate(foreground, Vector3.zero, Quaternion.identity) as GameObject;
            uiCommon.transform.parent = GameObject.FindWithTag("UIParent").transform;
            uiCommon.GetComponent<UIToolkit>().loadTextureAndPrepareForUse();
        }
        foregroundUI = uiCommon.GetComponent<UIToolkit>();
        foreground = uiCommon;
		// Both flags are static, so they are shared by every TimeOut instance and are reset
		// whenever one starts.
		Animating = false;
		ResetAnim = false;
    }

    public virtual void Update()
    {
        if(foregroundUI == null)
        Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
        else
        {
            // inState holds only in the three worlds, the tutorial and time trial; the overlay
            // shows only when the play state there is also TimeOut.
            inState = Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3 || Game.State == States.Tutorial || Game.State == States.TimeTrial;
            inSubState = inState && Game.PlayState == PlayStates.TimeOut;
            if (!Initialized)
            {
                // isBusy keeps Initialize from running again while it is still building sprites.
                if (inSubState && !isBusy)
                {
                    Initialize();
                }
            }
            else
            {
                if (!Unloading)
                {
                    // Sprites are created once and then only shown or hidden, so leaving the
                    // TimeOut state hides them without destroying them.
                    sprTouchStart.hidden = !inSubState;
                    sprPlatform.hidden = !inSubState;
                    sprTakeover.hidden = !inSubState;
                    if (inSubState)
                    {
                        // PlayStart sets ResetAnim after each exit, so the next time-out slides
                        // the sprites back in through LoadTouchStart, since Initialize does not
                        // run twice.
                        if (ResetAnim)
                        {
                            LoadTouchStart();
                        }
                        // A held button or touch fires on every frame; repeat calls are absorbed
                        // by the Animating guard in ExitTouchStart and by clearing isTakingover in
                        // ExitTakeover.
                        if (Input.GetMouseButton(0) || Input.touchCount > 0)
						{
							if (isTakingover)
            	                ExitTakeover();
							else
								if(!isInTransition)
        	        	        	ExitTouchStart();
						}
                    }
                }
            }
        }
    }

    public virtual void Initialize()
    {
        isBusy = true;
        // All three sprites start at the -0.2 offsets, the same spots the exit tweens return them
        // to, and stay hidden until Update shows them.
        sprTouchStart = foregroundUI.addSprite("BallLost.png", 0, 0, 2);
        sprTouchStart.centerize();
        sprTouchStart.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1f);
        sprTouchStart.hidden = true;
        sprPlatform = foregroundUI.addSprite("Platform.png", 0, 0, 3);
        sprPlatform.centerize();
        sprPlatform.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.45f), 1f);
        sprPlatform.hidden = true;
        sprTakeover = foregroundUI.addSprite("TouchStart.png", 0, 0, 2);
        sprTakeover.centerize();
        sprTakeover.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1f);
        sprTakeover.hidden = true;
        LoadTouchStart();
        Initialized = true;
        isBusy = false;
    }

    public virtual void LoadTouchStart()
    {
        // Animating goes true when the touch tween starts (onstartparams true) and false when the
        // platform tween completes (oncompleteparams false), so a second call during the 0.3
        // second slide does nothing.
        if (!Animating)
        {
            ResetAnim = false;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("from", sprTouchStart.position);
            hashtable.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2f));
            hashtable.Add("onstart", "cbAnimState");
            hashtable.Add("onstartparams", true);
            hashtable.Add("onupdate", "cbTouch");
            hashtable.Add("time", 0.3f);
            hashtable.Add("easetype", "spring");
            hashtable.Add("delay", 0);
            // iTween interpolates between the two Vector3 values and sends each value to the
            // method named in "onupdate", which moves the sprite; those names must match the cb*
            // methods below.
            iTween.ValueTo(gameObject, hashtable);
            Hashtable hashtable2 = new Hashtable();
            hashtable2.Add("from", sprPlatform.position);
            hashtable2.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3f));
            hashtable2.Add("oncomplete", "cbAnimState");
            hashtable2.Add("oncompleteparams", false);
            hashtable2.Add("onupdate", "cbPlatform");
            hashtable2.Add("time", 0.3f);
            hashtable2.Add("easetype", "spring");
            hashtable2.Add("delay", 0);
            iTween.ValueTo(gameObject, hashtable2);
        }
    }

    public virtual void ExitTouchStart()
    {
        // The press is ignored while a slide-in or another exit is still running.
        if (!Animating)
        {
            Game.Zoom = 3;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("from", sprTouchStart.position);
            hashtable.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2f));
            hashtable.Add("onstart", "cbAnimState");
            hashtable.Add("onstartparams", true);
            hashtable.Add("onupdate", "cbTouch");
            hashtable.Add("time", 0.3f);
            hashtable.Add("easetype", "spring");
            hashtable.Add("delay", 0);
            iTween.ValueTo(gameObject, hashtable);
            Hashtable hashtable2 = new Hashtable();
            hashtable2.Add("from", sprPlatform.position);
            hashtable2.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3f));
            // When the platform finishes sliding out, CheckLives decides between respawn and game
            // over.
            hashtable2.Add("oncomplete", "CheckLives");
            hashtable2.Add("onupdate", "cbPlatform");
            hashtable2.Add("time", 0.3f);
            hashtable2.Add("easetype", "spring");
            hashtable2.Add("delay", 0);
            iTween.ValueTo(gameObject, hashtable2);
            // Same test as CheckLives, so IsRespawning is only raised when that call will go on to
            // resume play.
            if (Game.State == States.Tutorial || Game.Lives > 1)
            	Game.IsRespawning = true;
        }
    }
	public virtual void LoadTakeover()
	{
		if(!Animating)
		{
			// Animating is set at once here rather than via an onstart callback, and stays true
			// after completion because cbAnimTakingOverState sets it true again.
			Animating = true;
            Hashtable hashtable = new Hashtable();
            // Start points are fixed positions rather than the sprites' current positions, so the
            // slide always begins from the same spot.
            hashtable.Add("from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 1f));
            hashtable.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2f));
            hashtable.Add("onupdate", "cbTakeover");
            hashtable.Add("time", 0.3f);
            hashtable.Add("easetype", "spring");
            hashtable.Add("delay", 0);
            iTween.ValueTo(gameObject, hashtable);
            Hashtable hashtable2 = new Hashtable();
            hashtable2.Add("from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 1f));
            hashtable2.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3f));
            hashtable2.Add("oncomplete", "cbAnimTakingOverState");
            hashtable2.Add("onupdate", "cbPlatform");
            hashtable2.Add("time", 0.3f);
            hashtable2.Add("easetype", "spring");
            hashtable2.Add("delay", 0);
            iTween.ValueTo(gameObject, hashtable2);
		}
	}

    public virtual void ExitTakeover()
    {
        // No Animating guard here; clearing isTakingover at the end makes the next frame's press
        // fall through to ExitTouchStart, which the still-true Animating flag blocks until
        // PlayStart clears it.
        Game.Zoom = 3;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("from", sprTakeover.position);
        hashtable.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2f));
        hashtable.Add("onupdate", "cbTakeover");
        hashtable.Add("time", 0.3f);
        hashtable.Add("easetype", "spring");
        hashtable.Add("delay", 0);
        iTween.ValueTo(gameObject, hashtable);
        Hashtable hashtable2 = new Hashtable();
        hashtable2.Add("from", sprPlatform.position);
        hashtable2.Add("to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3f));
        hashtable2.Add("oncomplete", "PlayStart");
        hashtable2.Add("onupdate", "cbPlatform");
        hashtable2.Add("time", 0.3f);
        hashtable2.Add("easetype", "spring");
        hashtable2.Add("delay", 0);
        iTween.ValueTo(gameObject, hashtable2);
		isTakingover = false;
    }

    /// <summary>
    /// Static so CheckLives can call it directly; as an iTween "oncomplete" target it is reached by
    /// name from ExitTakeover. It sets ResetAnim so the next time-out replays the slide-in.
    /// </summary>
    public static void PlayStart()
    {
        Animating = false;
        Game.PlayState = PlayStates.Play;
        Game.CanMove = true;
        Game.Player.rigidbody.isKinematic = false;
        Game.Zoom = 1;
        ResetAnim = true;
    }

    public virtual void CheckLives()
    {
        // Example: with Lives at 2 the player loses one, leaving 1, and play resumes; with Lives
        // at 1 outside the tutorial the game ends and no life is taken.
        if (Game.State == States.Tutorial || Game.Lives > 1)
        {
            Game.Lives--;
            TimeOut.PlayStart();
        }
        else
        {
            // In this branch Animating stays true, since PlayStart is not called, and the player
            // body is frozen by making it kinematic.
            Game.PlayState = PlayStates.GameOver;
            Game.Player.rigidbody.isKinematic = true;
            Game.CanMove = false;
        }
    }

    /// <summary>
    /// Receives the onstartparams or oncompleteparams value from the tweens in LoadTouchStart and
    /// ExitTouchStart.
    /// </summary>
    public virtual void cbAnimState(bool bVal)
    {
        Animating = bVal;
    }

    public virtual void cbTouch(Vector3 rPos)
    {
        sprTouchStart.position = rPos;
    }

    public virtual void cbPlatform(Vector3 rPos)
    {
        sprPlatform.position = rPos;
    }

    public virtual void cbTakeover(Vector3 rPos)
    {
        sprTakeover.position = rPos;
    }

    /// <summary>
    /// Completion target of LoadTakeover's platform tween; it leaves Animating true so
    /// ExitTouchStart stays blocked while the takeover sprite is on screen.
    /// </summary>
    public virtual void cbAnimTakingOverState()
    {
		Animating = true;
        isTakingover = true;
		isInTransition = false;
    }

    public virtual void OnDestroy()
    {
        Unload();
    }

    public virtual void Unload()
    {
        // Unloading stops repeat destruction and makes Update stop touching the sprites; the null
        // checks cover an object destroyed before Initialize ran.
        if (!Unloading)
        {
            Unloading = true;
            if (sprTouchStart != null)
            {
                sprTouchStart.destroy();
            }
            if (sprPlatform != null)
            {
                sprPlatform.destroy();
            }
            if (sprTakeover != null)
            {
                sprTakeover.destroy();
            }
        }  
    }

    public virtual void Main()
    {
    }
}

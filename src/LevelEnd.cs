/*
 * Shows the end-of-stage screen for the three world states and a slide-in "takeover" overlay, and
 * handles its buttons. Start finds or creates three shared UI toolkits, and the first Update that
 * sees a world state calls Initialize to build hidden sprites, texts and buttons. After that,
 * Update derives the phase from Game.State, Game.PlayState and isTakingover each frame, refreshes
 * the results text, and shows or hides each element. LoadTakeover, ExitTakeover and their iTween
 * callbacks move the overlay in and out, and OnBtnContinue ends it. OnDestroy calls Unload to
 * destroy every created element once.
 */
using UnityEngine;
using System.Collections;

// ===========================================================================
public class LevelEnd : MonoBehaviour
{
  /// <summary>
  /// Prefab fields; Start replaces each with the live toolkit object it finds or creates, so after
  /// Start they no longer hold the prefabs.
  /// </summary>
  public GameObject    background;

  public GameObject    foreground;

  public GameObject    text;

  private UIToolkit    backgroundUI = null;

  private UIToolkit    foregroundUI = null;

  private UIToolkit    textUI = null;

  private UIAnimation  ani = null;

  /// <summary>
  /// Result messages indexed by star rank minus one, so they only cover ranks 1 to 3.
  /// </summary>
  private string[]     endMsg;

  private UISprite     sprNoticeBG;

  private UIText       txtRoot;

  private UITextInstance  txtHeader;

  private UITextInstance  txtBodyBig;

  private UITextInstance  txtBody;

  private UITextInstance  txtTip;

  private UISprite     sprStar;

  private UIButton     btnContinue;

  private UIButton     btnRetry;

  private UIButton     btnMainMenu;

  /// <summary>
  /// Recomputed every Update: inState is true in any of the three world states.
  /// </summary>
  private bool         inState  = false;

  /// <summary>
  /// True on the results screen while the takeover has not taken over; drives the visibility of the
  /// menu elements.
  /// </summary>
  private bool         inSubState  = false;

  private bool         Initialized = false;

  /// <summary>
  /// Set for the length of Initialize so Update does not start building a second time.
  /// </summary>
  private bool         isBusy      = false;

  private bool         Unloading   = false;

  /// <summary>
  /// Set when a slide-in starts and again when it completes, cleared when an exit starts; it gates
  /// both LoadTakeover and the tap that triggers ExitTakeover.
  /// </summary>
  private bool         Animating   = false;

  /// <summary>
  /// Set only by cbAnimTakingOverState and cleared only by OnBtnContinue; switches the LevelEnd
  /// phase from results to overlay.
  /// </summary>
  private bool         isTakingover   = false;

  private UISprite     sprPlatform; 

  private UISprite     sprTakeover; 

  /// <summary>
  /// Recomputed every Update: LevelEnd play state while the takeover is active.
  /// </summary>
  private bool         isTransitioning  = false;

  // public methods
  // ===========================================================================
  // Use this for initialization
  // ===========================================================================
  public virtual void Start()
  {
    // Each toolkit is looked up by tag first so that screens sharing it reuse one instance, and a
    // new one is created only when none exists yet.
    var  go = GameObject.FindWithTag("UIBackgrounds");
    if(go == null) {
      go = GameObject.Instantiate(background, Vector3.zero, Quaternion.identity) as GameObject;
      // The new instance is parented under the object tagged UIParent, and its texture is loaded
      // before any sprite is added in Initialize.
      go.transform.parent = GameObject.FindWithTag("UIParent").transform;
      (go.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse(); 
    }
    backgroundUI = go.GetComponent(typeof(UIToolkit)) as UIToolkit;
    this.background = go;

          go = GameObject.FindWithTag("UICommon");
          if(go == null) {
      go = GameObject.Instantiate(foreground, Vector3.zero, Quaternion.identity) as GameObject;
      go.transform.parent = GameObject.FindWithTag("UIParent").transform;
      (go.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse(); 
    }
    foregroundUI = go.GetComponent(typeof(UIToolkit)) as UIToolkit;
    this.foreground = go;
    
    go = GameObject.FindWithTag("UIText");
    if(go == null) {
      go = GameObject.Instantiate(text, Vector3.zero, Quaternion.identity) as GameObject;
      go.transform.parent = GameObject.FindWithTag("UIParent").transform;
      (go.GetComponent(typeof(UIToolkit)) as UIToolkit).loadTextureAndPrepareForUse(); 
    }
    textUI = go.GetComponent(typeof(UIToolkit)) as UIToolkit;
    this.text = go;

    // Spacing is written as runs of three spaces, in the same style as the other text set on the
    // Bebas font.
    endMsg = new string[3];
    endMsg[0] = "Cool!   You   managed   to   complete   the   stage!";
    endMsg[1] = "Nice!   That   was   a   good   run!";
    endMsg[2] = "Woah!   What   an   awesome   run!";
  }

  // ===========================================================================
  // Update is called once per frame
  // ===========================================================================
  public virtual void Update()
  {
    // Ensure background UI is created
    if(backgroundUI == null) {
      // Any missing toolkit stops the whole frame, since Initialize and the visibility code use
      // all three.
      Debug.Log("Background UI toolkit is not initialized on " + Game.State);
      return;
    }
    if(foregroundUI == null) {
      Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
      return;
    }
    if(textUI == null) {
      Debug.Log("Text toolkit is not initialized on " + Game.State);
      return;
    }

    // All three flags are rebuilt from shared game state each frame, so a change made elsewhere
    // takes effect on the next frame.
    inState = (Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3);
    inSubState = (inState && Game.PlayState == PlayStates.LevelEnd && !isTakingover);
    isTransitioning = (inState && Game.PlayState == PlayStates.LevelEnd && isTakingover);

    // Initialization is deferred until the game first enters a world state, and it runs only once
    // per component.
    if(Initialized == false) {
      if(inState && !isBusy)
        Initialize();
    }
    else {
      // After Unload the elements are destroyed, so nothing below may touch them.
      if(Unloading)
        return;

      if(inSubState) {
        var  elapsed = Game.PlayElapsed;
        // The rank is looked up from world, stage and whole seconds elapsed. For example, a rank
        // of 2 picks endMsg[1] and loads the sprite "2Star.png", so a rank outside 1 to 3 would
        // fall outside endMsg.
        var  starRank = Game.Manager.GetStageRank((int)Game.State, Game.Stage, (int)elapsed);
        txtBodyBig.text = endMsg[starRank - 1];
        txtBody.text = "Record:   " + Game.Manager.TimeElapsed();
        sprStar.setSpriteImage(starRank + "Star.png");
        txtTip.text = Game.Manager.GetStageTime((int)Game.State, Game.Stage, (int)elapsed);
        // The header is rewritten every frame because the text set in Initialize used the stage
        // number at build time.
        txtHeader.text = "Stage   " + Game.Stage + "   Complete!";
      }
      else if(isTransitioning && Animating) {
        // A held mouse button or any touch starts the exit only once the slide-in has finished,
        // because ExitTakeover clears Animating straight away.
        if(Input.GetMouseButton(0) || Input.touchCount > 0)
          ExitTakeover();
      }

      // This block runs in every phase, including outside the world states, so every element stays
      // hidden unless its phase is active.
      sprNoticeBG.hidden = !inSubState;
      txtHeader.hidden = !inSubState;
      txtBody.hidden = !inSubState;
      txtBodyBig.hidden = !inSubState;
      btnRetry.hidden = !inSubState;
      btnContinue.hidden = !inSubState;
      btnMainMenu.hidden = !inSubState;
      sprPlatform.hidden = !isTransitioning;
      sprTakeover.hidden = !isTransitioning;
      sprStar.hidden = !inSubState;
      // The tip is also hidden for World1 stage 3, even on the results screen.
      txtTip.hidden = !inSubState || (Game.State == States.World1 && Game.Stage == 3);
    }
  }

  // ===========================================================================
  // Initialize this Object
  // ===========================================================================
  public virtual void Initialize()
  {
    // isBusy covers the whole build; every element is created hidden, and Update decides when to
    // show it.
    isBusy = true;
    sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
    // The notice background is stretched to the full screen size.
    sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
    txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
    txtHeader = txtRoot.addTextInstance("Stage   " + Game.Stage + "   Complete!",
                                        UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f),
                                        UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f),
                                        1.0f, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle
                                       );
    txtHeader.hidden = true;

    txtBody = txtRoot.addTextInstance(" ",
                                      UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f),
                                      UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f),
                                      1.0f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle
                                     );
    txtBody.hidden = true;

    txtBodyBig = txtRoot.addTextInstance(" ",
                                         UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f),
                                         UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f),
                                         1.1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle
                                        );
    txtBodyBig.hidden = true;

    txtTip = txtRoot.addTextInstance(" ",
                                     UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f),
                                     UIRelative.yPercentFrom(UIyAnchor.Top, 0.6f),
                                     1.1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle
                                    );
    txtTip.hidden = true;

    // Buttons
    btnRetry = UIButton.create(foregroundUI, "btn_Retry_N.png", "btn_Retry_N.png", 0, 0, 1);
    btnRetry.centerize();
    // Buttons sit at 25%, 50% and 25% from the right, along a row 10% up from the bottom. The y
    // value is negated to fit the toolkit's downward y axis.
    btnRetry.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
    btnRetry.onTouchDown += DownHandler;
    btnRetry.hidden = true;

    btnContinue = UIButton.create(foregroundUI, "btn_Continue_N.png", "btn_Continue_N.png", 0, 0, 1);
    btnContinue.centerize();
    btnContinue.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
    btnContinue.onTouchDown += DownHandler;
    btnContinue.hidden = true;

    btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0, 1);
    btnMainMenu.centerize();
    btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
    btnMainMenu.onTouchDown += DownHandler;
    btnMainMenu.hidden = true;

    sprStar = foregroundUI.addSprite("1Star.png", 0, 0, 1);
    sprStar.centerize();
    sprStar.positionFromTopLeft(0.4f, 0.5f);
    sprStar.hidden = true;

    // Takeover and platform start just outside the right and left edges, using -0.2 offsets, ready
    // for LoadTakeover to slide them in.
    sprTakeover = foregroundUI.addSprite("TouchStart.png", 0, 0, 2);
    sprTakeover.centerize();
    sprTakeover.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1);
    sprTakeover.hidden = true;

    sprPlatform = foregroundUI.addSprite("Platform.png", 0, 0, 3);
    sprPlatform.centerize();
    sprPlatform.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.45f), 1);
    sprPlatform.hidden = true;

    Initialized = true;
    isBusy = false;
  }

  // ===========================================================================
  // Default on-press event handler
  // ===========================================================================
  public virtual void DownHandler(UIButton objUIButton)
  {
    // Pulses the touched button from scale 1 to 1.3 over 0.1 seconds and back, since autoreverse
    // is set.
    ani = objUIButton.scaleFromTo(0.1f, new Vector3(1,1,1), new Vector3(1.3f,1.3f,1f), Easing.Linear.easeInOut);
    ani.autoreverse = true;
    Sound.Manager.Play("ButtonSelect");
    if(objUIButton == btnRetry) {        OnBtnRetry(); }
    else if(objUIButton == btnContinue) {
      Time.timeScale  = 1.0f;
      // The record is saved before OnBtnContinue resets PlayElapsed to 0; swapping these two calls
      // would save a zero time.
      Game.Manager.SetStageRecord((int)Game.PlayElapsed);
      OnBtnContinue();
    }
    else if(objUIButton == btnMainMenu) {        OnBtnMainMenu(); }
  }

  // ===========================================================================
  // Event Handler - When Retry button is touched
  // ===========================================================================
  public virtual void OnBtnRetry()
  {
    // Restarts from the restart checkpoint captured at the last Continue, with lives reloaded from
    // PlayerPref and the elapsed time cleared.
    Game.CPIndex    = Game.RestartIndex;
    Game.CPRotation = Game.RestartRotation;
    Game.Lives      = PlayerPref.GetInt("Lives");
    Game.PlayState  = PlayStates.Start;
    Game.CheckPoint = null;
    Game.IsRespawning = true;
    Time.timeScale  = 1.0f;
    Game.PlayElapsed = 0;
  }

  // ===========================================================================
  public virtual void OnBtnContinue()
  {
    // Resumes play on the next stage, and the current checkpoint becomes the restart point that a
    // later Retry returns to. Clearing isTakingover moves Update out of the overlay phase.
    Game.PlayState   = PlayStates.Play;
    Game.CanMove     = true;
    // Setting isKinematic back to false lets the player body move under physics again.
    Game.Player.rigidbody.isKinematic = false;
    Time.timeScale   = 1.0f;
    Game.Stage++;
    Game.PlayElapsed = 0;
    Game.RestartIndex = Game.CPIndex;
    Game.RestartRotation = Game.CPRotation;
    isTakingover = false;
  }

  // ===========================================================================
  // Event Handler - When MainMenu button is pressed
  // ===========================================================================
  public virtual void OnBtnMainMenu()
  {
    Time.timeScale   = 1.0f;
    Game.CanMove     = false;
    // Loads level 1 in the Title state and resets the title sub-state; movement stays off.
    Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
    Game.TitleState = TitleStates.Start;
  }

  /// <summary>
  /// iTween's ValueTo calls the named onupdate and oncomplete methods on this GameObject by name,
  /// so renaming cbTakeover, cbPlatform or cbAnimTakingOverState breaks the tweens. Both tweens run
  /// 0.3 seconds with spring easing and start together.
  /// </summary>
  public virtual void LoadTakeover()
  {
    if(!Animating)
    {
      // Set at once so repeated calls during the slide-in start no extra tweens.
      Animating = true;
      iTween.ValueTo(this.gameObject,
        new Hashtable() { {"from",new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f),
                                         -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 1)},
        {"to",  new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.5f),
                                         -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2)},
        {"onupdate", "cbTakeover"},
        {"time", 0.3f},
        {"easetype","spring"},
        {"delay", 0}
      });

      // Only this tween has an oncomplete, and both tweens end at the same time. Its callback
      // flips isTakingover, which makes Update show the overlay and accept the tap that exits it.
      iTween.ValueTo(this.gameObject,
        new Hashtable() { {"from",new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f),
                                         -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 1)},
        {"to",  new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f),
                                         -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3)},
        {"oncomplete", "cbAnimTakingOverState"},
        {"onupdate", "cbPlatform"},
        {"time", 0.3f},
        {"easetype","spring"},
        {"delay", 0}
      });
    }
  }

  /// <summary>
  /// Each tween starts from the sprite's current position, so the exit can begin from wherever the
  /// slide-in left it. Clearing Animating stops a held touch from restarting the exit, and lets a
  /// later LoadTakeover slide in again.
  /// </summary>
  public virtual void ExitTakeover()
  {
    Animating = false;
    iTween.ValueTo(this.gameObject,
      new Hashtable() { {"from",sprTakeover.position},
      {"to",  new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f),
                                       -UIRelative.yPercentFrom(UIyAnchor.Top, 0.38f), 2)},
      {"onupdate", "cbTakeover"},
      {"time", 0.3f},
      {"easetype","spring"},
      {"delay", 0}
    });

    // When the platform has slid out, OnBtnContinue runs by name, so leaving the overlay also
    // advances the stage.
    iTween.ValueTo(this.gameObject,
      new Hashtable() { {"from",sprPlatform.position},
      {"to",  new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, -0.2f),
                                       -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.38f), 3)},
      {"oncomplete", "OnBtnContinue"},
      {"onupdate", "cbPlatform"},
      {"time", 0.3f},
      {"easetype","spring"},
      {"delay", 0}
    });
  }

  /// <summary>
  /// Called by iTween each step with the interpolated position.
  /// </summary>
  public virtual void cbTakeover(Vector3 rPos)
  {
    sprTakeover.position = rPos;
  }

  public virtual void cbAnimTakingOverState()
  {
    // Animating is set again here so that Update's tap check, which needs both flags, can fire.
    Animating = true;
    isTakingover = true;
  }

  public virtual void cbPlatform(Vector3 rPos)
  {
    sprPlatform.position = rPos;
  }

  // ===========================================================================
  public virtual void OnDestroy()
  {
    // Makes sure the UI elements this component created are removed along with it.
    Unload();
  }

  // ===========================================================================
  public virtual void Unload()
  {
    // The guard makes Unload run only once, whether it is called directly or from OnDestroy.
    if(Unloading)
      return;
    Unloading = true;

    // Null checks cover teardown before Initialize ran, when none of these exist yet.
    if(sprStar != null) sprStar.destroy();
    if(sprNoticeBG != null) sprNoticeBG.destroy();

    if(btnRetry != null) btnRetry.destroy();
    if(btnContinue != null) btnContinue.destroy();
    if(btnMainMenu != null) btnMainMenu.destroy();
    if(sprTakeover != null) sprTakeover.destroy();
    if(sprPlatform != null) sprPlatform.destroy();

    // Text instances are removed by destroying their client GameObject, not through a destroy
    // method.
    if(txtHeader != null) UnityEngine.Object.Destroy(txtHeader.client);
    if(txtBody != null) UnityEngine.Object.Destroy(txtBody.client);
    if(txtBodyBig != null) UnityEngine.Object.Destroy(txtBodyBig.client);
    if(txtTip != null) UnityEngine.Object.Destroy(txtTip.client);
  }
}

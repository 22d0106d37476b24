/*
 * Runs the World 1 stage-select screen within the Title state: two stage buttons, a gray
 * placeholder for a locked stage 2, and two buttons that lead to the Challenge sub-state. Start
 * only attaches to the shared background and UICommon toolkits. Update builds the elements the
 * first time the World1Stages sub-state is entered, then refreshes star images and visibility
 * every frame. Movement comes from iTween value tweens that call the cb methods by name, while
 * Animating and ResetAnim decide when the slide-in and slide-out may start.
 */
#pragma warning disable 109

[System.Serializable()]
public class World1Stages : global::UnityEngine.MonoBehaviour {
  public global::UnityEngine.GameObject background;
  public global::UnityEngine.GameObject foreground;
  private global::UIToolkit backgroundUI;
  private global::UIToolkit foregroundUI;
  private global::UIAnimation ani;
  private global::UIButton btnUndiscovered;
  private global::UIButton btnStage1;
  private global::UIButton btnStage2;
  private global::UISprite sprStage2;
  private global::UIButton btnBack;
  private bool inState;
  private bool inSubState;
  private bool Initialized;
  private bool isBusy;
  private bool Unloading;
  private bool Animating;
  private bool ResetAnim;
  
  public World1Stages() {
    ResetAnim = true;
  }
  
  public virtual void Start() {
    global::UnityEngine.GameObject existBackgroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIBackgrounds")));
    if (existBackgroundUI == null) {
      existBackgroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.Instantiate(background, global::UnityEngine.Vector3.zero, global::UnityEngine.Quaternion.identity)));
      existBackgroundUI.transform.parent = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIParent"))).transform;
      ((global::UIToolkit)(existBackgroundUI.GetComponent(typeof(global::UIToolkit)))).loadTextureAndPrepareForUse();
    }
    backgroundUI = ((global::UIToolkit)(existBackgroundUI.GetComponent(typeof(global::UIToolkit))));
    background = existBackgroundUI;
    // Start does not call Initialize here; the elements are built later by Update, on first entry
    // to the sub-state.
    global::UnityEngine.GameObject existForegroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UICommon")));
    if (existForegroundUI == null) {
      existForegroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.Instantiate(foreground, global::UnityEngine.Vector3.zero, global::UnityEngine.Quaternion.identity)));
      existForegroundUI.transform.parent = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIParent"))).transform;
      ((global::UIToolkit)(existForegroundUI.GetComponent(typeof(global::UIToolkit)))).loadTextureAndPrepareForUse();
    }
    foregroundUI = ((global::UIToolkit)(existForegroundUI.GetComponent(typeof(global::UIToolkit))));
    foreground = existForegroundUI;
  }
  
  public virtual void Update() {
    if (backgroundUI == null) {
      global::UnityEngine.Debug.Log("Background UI toolkit is not initialized on " + Game.State);
      return;
    }
    if (foregroundUI == null) {
      global::UnityEngine.Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
      return;
    }
    inState = Game.State == global::States.Title;
    inSubState = inState && Game.TitleState == global::TitleStates.World1Stages;
    // Elements are created only on a frame that is in the sub-state and not mid-build.
    if ((!Initialized)) {
      if ((inSubState && !(isBusy))) {
        Initialize();
      }
    }
    else {
      // Outside the Title state this runs every frame, returning the buttons to their start
      // positions and re-arming ResetAnim.
      if ((!inState)) {
        ResetPos();
      }
      // Once Unload has destroyed the elements, the per-frame refresh below is skipped.
      if ((!Unloading)) {
        // ResetAnim is set again only by LoadChallenge and ResetPos, so the slide-in plays once per
        // visit, not every frame.
        if ((inSubState && ResetAnim)) {
          LoadMenu();
        }
    if (inSubState) {
      // Ranks default to 0 when unset and are spliced into the image name; for example, a stored
      // World1Stage1Rank of 2 selects Stage1_2Star_N.png.
      int stage1Rank = PlayerPref.GetInt("World1Stage1Rank", 0);
      int stage2Rank = PlayerPref.GetInt("World1Stage2Rank", 0);
      btnStage1.setSpriteImage("Stage1_" + stage1Rank + "Star_N.png");
      btnStage2.setSpriteImage("Stage2_" + stage2Rank + "Star_N.png");
      sprStage2.setSpriteImage("Stage2_" + stage2Rank + "Star_N.png");
    }
    bool World1Stage2Unlocked = global::Game.GetBool("World1Stage2Unlocked");
    // Exactly one stage 2 element shows in the sub-state: the button when World1Stage2Unlocked is
    // true, and the gray sprite when it is false. Outside the sub-state both are hidden.
    btnStage2.hidden = !World1Stage2Unlocked || !inSubState;
    sprStage2.hidden = World1Stage2Unlocked || !inSubState;
    btnUndiscovered.hidden = (!inSubState);
    btnBack.hidden = (!inSubState);
    btnStage1.hidden = (!inSubState);
      }
    }

    // Escape acts like the back button, but only while the screen is in its sub-state.
    if (inSubState && (UnityEngine.Input.GetKeyDown (UnityEngine.KeyCode.Escape))) {
      GoBack ();
    }
  }
  
  public virtual void Initialize() {
    isBusy = true;
    btnUndiscovered = global::UIButton.create(foregroundUI, "btn_Undiscovered_N.png", "btn_Undiscovered_N.png", 0, 0, 1);
    btnUndiscovered.centerize();
    // This is the undiscovered button's resting spot, 0.2 from the right and 0.2 from the top.
    // GoBack moves it down to 0.3, and LoadChallenge puts it back here.
    btnUndiscovered.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.2f)), 1);
    btnUndiscovered.onTouchDown += new global::System.Action<global::UIButton>(this.DownHandler);
    btnStage1 = global::UIButton.create(foregroundUI, "Stage1_0Star_N.png", "Stage1_0Star_N.png", 0, 0, 1);
    btnStage1.centerize();
    // The stage buttons start at -0.25 from the right anchor, opposite the 0.2 target that
    // LoadMenu tweens them to, and stay hidden until Update shows them.
    btnStage1.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.25f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.4f)), 1);
    btnStage1.onTouchDown += new global::System.Action<global::UIButton>(this.DownHandler);
    btnStage1.hidden = true;
    btnStage2 = global::UIButton.create(foregroundUI, "Stage2_0Star_N.png", "Stage2_0Star_N.png", 0, 0, 1);
    btnStage2.centerize();
    btnStage2.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.25f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.6f)), 1);
    btnStage2.onTouchDown += new global::System.Action<global::UIButton>(this.DownHandler);
    btnStage2.hidden = true;
    sprStage2 = foregroundUI.addSprite("Stage2_0Star_N.png", 0, 0, 1);
    sprStage2.centerize();
    // This start spot does not last: cbStage2 and ResetPos copy btnStage2's position onto the
    // sprite, so it travels with the button.
    sprStage2.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.7f)), 1);
    sprStage2.color = global::UnityEngine.Color.gray;
    sprStage2.hidden = true;
    btnBack = global::UIButton.create(foregroundUI, "btn_BackRound_N.png", "btn_BackRound_N.png", 0, 0, 1);
    btnBack.centerize();
    btnBack.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Left, 0.15f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Bottom, 0.15f)), 1);
    btnBack.onTouchDown += new global::System.Action<global::UIButton>(this.DownHandler);
    // Starts the slide-in for the first entry and clears ResetAnim, so Update does not start it
    // again during the same visit.
    LoadMenu();
    Initialized = true;
    isBusy = false;
  }
  
  public virtual void DownHandler(global::UIButton objUIButton) {
    // Every press pulses the button from scale 1 to 1.3 over 0.05 seconds and back, and plays the
    // select sound, before the branch on which button was pressed.
    ani = global::UIObjectAnimationExtensions.scaleFromTo(objUIButton, 0.05f, new global::UnityEngine.Vector3(1, 1, 1), new global::UnityEngine.Vector3(1.3f, 1.3f, 1), new global::System.Func<float, float>(global::Easing.Linear.easeInOut));
    ani.autoreverse = true;
    global::Sound.Manager.Play("ButtonSelect");
    if (objUIButton == btnUndiscovered)
    {
      GoBack();
      return;
    }
    else if (objUIButton == btnStage1)
    {
      // The two stage branches pass the same arguments to LoadLevel. They differ only in Stage and
      // the checkpoint index and rotation. The restart fields copy that checkpoint, RestartWorld
      // matches the 3 given to LoadLevel, and Lives is read from the saved Lives value.
      Game.Manager.LoadLevel(3, global::States.World1, global::PlayStates.Intro);
      Game.Stage = 1;
      Game.CPIndex = 0;
      Game.CPRotation = global::UnityEngine.Vector3.zero;
      Game.RestartIndex = Game.CPIndex;
      Game.RestartRotation = Game.CPRotation;
      Game.RestartWorld = 3;
      Game.Lives = PlayerPref.GetInt("Lives");
      return;
    }
    else if (objUIButton == btnStage2)
    {
      Game.Manager.LoadLevel(3, global::States.World1, global::PlayStates.Intro);
      Game.Stage = 2;
      Game.CPIndex = 12;
      Game.CPRotation = new global::UnityEngine.Vector3(180, 270, 0);
      Game.RestartIndex = Game.CPIndex;
      Game.RestartRotation = Game.CPRotation;
      Game.RestartWorld = 3;
      Game.Lives = PlayerPref.GetInt("Lives");
      return;
    }
    else if (objUIButton == btnBack)
    {
      GoBack();
      return;
    }
  }
  
  private void LoadMenu() {
    // Returns while a GoBack slide-out is under way. Only GoBack's onstart callback raises
    // Animating; this slide-in never sets it and only clears it on completion.
    if ((Animating)) {
      return;
    }
    global::Boo.Lang.Hash tweenHash1 = new global::Boo.Lang.Hash();
    tweenHash1.Add("from", btnStage1.position);
    // Each update sends the tweened value to cbStage1 or cbStage2 by name. Stage 2 starts 0.15
    // seconds after stage 1, so with 0.3-second tweens the whole slide-in ends about 0.45 seconds
    // after the call.
    tweenHash1.Add("to", new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.4f)), 1));
    tweenHash1.Add("onupdate", "cbStage1");
    tweenHash1.Add("time", 0.3f);
    tweenHash1.Add("easetype", "spring");
    tweenHash1.Add("delay", 0);
    global::iTween.ValueTo(gameObject, tweenHash1);
    global::Boo.Lang.Hash tweenHash2 = new global::Boo.Lang.Hash();
    tweenHash2.Add("from", btnStage2.position);
    tweenHash2.Add("to", new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.6f)), 1));
    // Completion of the later stage 2 tween, not the stage 1 tween, clears Animating.
    tweenHash2.Add("oncomplete", "cbAnimState");
    tweenHash2.Add("oncompleteparams", false);
    tweenHash2.Add("onupdate", "cbStage2");
    tweenHash2.Add("time", 0.3f);
    tweenHash2.Add("easetype", "spring");
    tweenHash2.Add("delay", 0.15f);
    global::iTween.ValueTo(gameObject, tweenHash2);

    ResetAnim = false;
  }

  private void GoBack () {
    // A second press or Escape during the slide-out returns here instead of starting three more
    // tweens.
    if (Animating) {
      return;
    }
    global::Boo.Lang.Hash tweenHash1 = new global::Boo.Lang.Hash();
    tweenHash1.Add("from", btnUndiscovered.position);
    tweenHash1.Add("to", new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.3f)), 1));
    // Animating turns true when this tween starts, and LoadChallenge runs when it completes. The
    // other two tweens move the stage buttons to -0.2 from the right.
    tweenHash1.Add("onstart", "cbAnimState");
    tweenHash1.Add("onstartparams", true);
    tweenHash1.Add("onupdate", "cbUndiscovered");
    tweenHash1.Add("oncomplete", "LoadChallenge");
    tweenHash1.Add("time", 0.3f);
    tweenHash1.Add("easetype", "spring");
    tweenHash1.Add("delay", 0);
    global::iTween.ValueTo(gameObject, tweenHash1);
    global::Boo.Lang.Hash tweenHash2 = new global::Boo.Lang.Hash();
    tweenHash2.Add("from", btnStage1.position);
    tweenHash2.Add("to", new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.4f)), 1));
    tweenHash2.Add("onupdate", "cbStage1");
    tweenHash2.Add("time", 0.3f);
    tweenHash2.Add("easetype", "spring");
    tweenHash2.Add("delay", 0);
    global::iTween.ValueTo(gameObject, tweenHash2);
    global::Boo.Lang.Hash tweenHash3 = new global::Boo.Lang.Hash();
    tweenHash3.Add("from", btnStage2.position);
    tweenHash3.Add("to", new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.6f)), 1));
    tweenHash3.Add("oncomplete", "cbAnimState");
    tweenHash3.Add("oncompleteparams", false);
    tweenHash3.Add("onupdate", "cbStage2");
    tweenHash3.Add("time", 0.3f);
    tweenHash3.Add("easetype", "spring");
    tweenHash3.Add("delay", 0);
    global::iTween.ValueTo(gameObject, tweenHash3);

    // With ResetAnim false, Update cannot start LoadMenu during the slide-out; LoadChallenge
    // re-arms it.
    ResetAnim = false;
  }
  
  private global::System.Collections.IEnumerator LoadChallenge () {
    Animating = false;
    // The new TitleState makes inSubState false on the next Update, which hides every element.
    Game.TitleState = global::TitleStates.Challenge;
    ResetAnim = true;
    yield return typeof(global::UnityEngine.WaitForEndOfFrame);
    // Runs after the coroutine resumes from its yield, moving the undiscovered button from 0.3
    // back to its 0.2 resting spot for the next visit.
    btnUndiscovered.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.2f)), 1);
  }
  
  private void cbAnimState (bool bVal) {
    Animating = bVal;
  }
  
  private void cbUndiscovered (global::UnityEngine.Vector3 vPos) {
    btnUndiscovered.position = vPos;
  }
  
  private void cbStage1 (global::UnityEngine.Vector3 vPos) {
    btnStage1.position = vPos;
  }
  
  private void cbStage2 (global::UnityEngine.Vector3 vPos) {
    btnStage2.position = vPos;
    // The placeholder moves with the button, so whichever one is visible appears at the same spot.
    sprStage2.position = vPos;
  }
  
  public virtual void OnDestroy() {
    Unload();
  }
  
  public virtual void Unload() {
    if (Unloading) return;
    Unloading = true;
    // Null checks are needed because Initialize runs only on first entry to the sub-state, so a
    // screen that was never visited has no elements to destroy.
    if (btnUndiscovered != null) {
      btnUndiscovered.destroy();
    }
    if (btnStage1 != null) {
      btnStage1.destroy();
    }
    if (btnStage2 != null) {
      btnStage2.destroy();
    }
    if (sprStage2 != null) {
      sprStage2.destroy();
    }
    if (btnBack != null) {
      btnBack.destroy();
    }
  }
  
  public virtual void ResetPos() {
    btnUndiscovered.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, 0.2f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.2f)), 1);
    btnStage1.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.25f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.4f)), 1);
    btnStage2.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Right, -0.25f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.6f)), 1);
    // The placeholder is aligned with the button's reset spot, not the spot Initialize first gave
    // it.
    sprStage2.position = btnStage2.position;
    ResetAnim = true;
  }
  
  public virtual void Main() {
  }
}

/*
 * Shows one tutorial page (a full-screen notice background, an info image and an OK button) while
 * the game is in the Tutorial state with the Vertical sub-state. Start attaches to the tagged
 * background and foreground UI toolkits, creating them only when absent, and then builds the
 * elements once through Initialize. Update only toggles visibility from the global game state.
 * Pressing OK moves the tutorial on to Balance, and Unload releases the elements when the
 * component is destroyed.
 */
#pragma warning disable 109

[System.Serializable()]
public class Vertical : global::UnityEngine.MonoBehaviour {
  public global::UnityEngine.GameObject background;
  public global::UnityEngine.GameObject foreground;
  private global::UIToolkit backgroundUI;
  private global::UIToolkit foregroundUI;
  private global::UIAnimation ani;
  private global::UISprite sprNoticeBG;
  private global::UISprite sprInfo;
  private global::UIButton btnClose;
  private bool inState;
  private bool inSubState;
  private bool Initialized;
  private bool isBusy;
  private bool Unloading;
  
  public Vertical() {
  }
  
  public virtual void Start() {
    // Reuses an existing object tagged UIBackgrounds. Only when none exists is the prefab
    // instantiated at the origin, parented under the UIParent-tagged object and told to load its
    // texture.
    global::UnityEngine.GameObject existBackgroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIBackgrounds")));
    if (existBackgroundUI == null) {
      existBackgroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.Instantiate(background, global::UnityEngine.Vector3.zero, global::UnityEngine.Quaternion.identity)));
      existBackgroundUI.transform.parent = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIParent"))).transform;
      ((global::UIToolkit)(existBackgroundUI.GetComponent(typeof(global::UIToolkit)))).loadTextureAndPrepareForUse();
    }
    backgroundUI = ((global::UIToolkit)(existBackgroundUI.GetComponent(typeof(global::UIToolkit))));
    // The public prefab field is overwritten with the scene instance, so after Start it no longer
    // refers to the prefab.
    background = existBackgroundUI;
    // The foreground follows the same find-or-create rule, using the UITutorial tag.
    global::UnityEngine.GameObject existForegroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UITutorial")));
    if (existForegroundUI == null) {
      existForegroundUI = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.Instantiate(foreground, global::UnityEngine.Vector3.zero, global::UnityEngine.Quaternion.identity)));
      existForegroundUI.transform.parent = ((global::UnityEngine.GameObject)(global::UnityEngine.GameObject.FindWithTag("UIParent"))).transform;
      ((global::UIToolkit)(existForegroundUI.GetComponent(typeof(global::UIToolkit)))).loadTextureAndPrepareForUse();
    }
    foregroundUI = ((global::UIToolkit)(existForegroundUI.GetComponent(typeof(global::UIToolkit))));
    foreground = existForegroundUI;
    // Unity runs Start before the first Update, so the sprite fields that Update touches are
    // already set when it reads them.
    Initialize();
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
    inState = Game.State == global::States.Tutorial;
    inSubState = inState && Game.TutorialState == global::TutorialStates.Vertical;
    // All three elements share one flag. For example, with Game.State Tutorial but TutorialState
    // Balance, inSubState is false and everything hides.
    sprNoticeBG.hidden = (!inSubState);
    sprInfo.hidden = (!inSubState);
    btnClose.hidden = (!inSubState);
  }
  
  public virtual void Initialize() {
    isBusy = true;
    // The notice background goes on the background toolkit and is stretched to the screen size,
    // while the info image and button use the foreground toolkit.
    sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 2);
    sprNoticeBG.setSize(global::UI.GetScreenWidth(), global::UI.GetScreenHeight());
    sprInfo = foregroundUI.addSprite("Tutorial07.png", 0, 0, 1);
    sprInfo.centerize();
    sprInfo.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Left, 0.5f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Top, 0.5f)), 1);
    sprInfo.hidden = true;
    btnClose = global::UIButton.create(foregroundUI, "btn_OK_N.png", "btn_OK_N.png", 0, 0, 1);
    btnClose.centerize();
    btnClose.position = new global::UnityEngine.Vector3(global::UIRelative.xPercentFrom(global::UIxAnchor.Left, 0.5f), (-global::UIRelative.yPercentFrom(global::UIyAnchor.Bottom, 0.1f)), 1);
    btnClose.onTouchDown += new global::System.Action<global::UIButton>(this.DownHandler);
    btnClose.hidden = true;
    Initialized = true;
    isBusy = false;
  }
  
  public virtual void DownHandler(global::UIButton objUIButton) {
    // Pulses the pressed button from scale 1 to 1.3 over 0.1 seconds, and autoreverse brings it
    // back again.
    ani = global::UIObjectAnimationExtensions.scaleFromTo(objUIButton, 0.1f, new global::UnityEngine.Vector3(1, 1, 1), new global::UnityEngine.Vector3(1.3f, 1.3f, 1), new global::System.Func<float, float>(global::Easing.Linear.easeInOut));
    ani.autoreverse = true;
    global::Sound.Manager.Play("ButtonSelect");
    if (objUIButton == btnClose) {
      // Changing the sub-state is enough to close the page: on the next Update inSubState becomes
      // false and all three elements hide.
      Game.TutorialState = global::TutorialStates.Balance;
      return;
    }
  }
  
  public virtual void OnDestroy() {
    Unload();
  }
  
  public virtual void Unload() {
    // Returns early on a repeat call, such as OnDestroy after an explicit Unload. The null checks
    // skip elements that were never created.
    if (Unloading) return;
    Unloading = true;
    if (sprNoticeBG != null) {
      sprNoticeBG.destroy();
    }
    if (sprInfo != null) {
      sprInfo.destroy();
    }
    if (btnClose != null) {
      btnClose.destroy();
    }
  }
  
  public virtual void Main() {
  }
}

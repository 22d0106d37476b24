/*
 * Shows the closing tutorial notice: a full-screen background sprite, an info image and an OK
 * button, built once in Start on shared UI toolkits found by tag. Update shows these widgets only
 * while Game.State is Tutorial and Game.TutorialState is End. Pressing OK sends the game back to
 * the title by loading level 1. OnDestroy removes the widgets through Unload.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialEnd : MonoBehaviour
{
	public GameObject background;

	public GameObject foreground;

	private UIToolkit backgroundUI;

	private UIToolkit foregroundUI;

	private UIAnimation ani;

	private UISprite sprNoticeBG;

	private UISprite sprInfo;

	private UIButton btnClose;

	private bool inState = false;

	private bool inSubState = false;

	private bool Initialized = false;

	private bool isBusy = false;

	private bool Unloading = false;

	public virtual void Start()
	{
		// Reuse the toolkit tagged UIBackgrounds if one already exists; otherwise instantiate the
		// prefab under the UIParent object and load its texture before any sprite is added to it.
		GameObject backgroundRoot = GameObject.FindWithTag("UIBackgrounds");
		if (backgroundRoot == null)
		{
			backgroundRoot = (GameObject)Instantiate(background, Vector3.zero, Quaternion.identity);
			backgroundRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)backgroundRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit)backgroundRoot.GetComponent(typeof(UIToolkit));
		// The public prefab field is overwritten with the live root, so after Start it holds the
		// instance rather than the prefab.
		background = backgroundRoot;
		GameObject foregroundRoot = GameObject.FindWithTag("UITutorial");
		if (foregroundRoot == null)
		{
			foregroundRoot = (GameObject)Instantiate(foreground, Vector3.zero, Quaternion.identity);
			foregroundRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)foregroundRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit)foregroundRoot.GetComponent(typeof(UIToolkit));
		foreground = foregroundRoot;
		Initialize();
	}

	public virtual void Update()
	{
		// If either toolkit is missing, the frame is skipped and only a log line is written.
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
		// Visibility is recomputed every frame from the game state, so the three widgets appear
		// and vanish with the tutorial's End step without any other code touching them.
		inState = Game.State == States.Tutorial;
		inSubState = inState && Game.TutorialState == TutorialStates.End;
		sprNoticeBG.hidden = !inSubState;
		sprInfo.hidden = !inSubState;
		btnClose.hidden = !inSubState;
	}

	public virtual void Initialize()
	{
		isBusy = true;
		// The notice background is stretched to the full screen size; the info image and the
		// button are centred on their anchor points and start hidden until Update reveals them.
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 2);
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		sprInfo = foregroundUI.addSprite("Tutorial09.png", 0, 0, 1);
		sprInfo.centerize();
		sprInfo.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), (0f - UIRelative.yPercentFrom(UIyAnchor.TOP, 0.5f)), 1f);
		sprInfo.hidden = true;
		btnClose = UIButton.create(foregroundUI, "btn_OK_N.png", "btn_OK_N.png", 0, 0, 1);
		btnClose.centerize();
		btnClose.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.LEFT, 0.5f), (0f - UIRelative.yPercentFrom(UIyAnchor.BOTTOM, 0.1f)), 1f);
		btnClose.onTouchDown += DownHandler;
		btnClose.hidden = true;
		Initialized = true;
		isBusy = false;
	}

	public virtual void DownHandler(UIButton objUIButton)
	{
		// Every press scales the pressed button from 1 to 1.3 over 0.1 seconds and back, and plays
		// the select sound, before checking which button it was.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1f, 1f, 1f), new Vector3(1.3f, 1.3f, 1f), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		if (objUIButton == btnClose)
		{
			// Movement is blocked, level 1 is loaded in the Title state, and then the title
			// sub-state is set to Start.
			Game.CanMove = false;
			Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
			Game.TitleState = TitleStates.Start;
		}
	}

	public virtual void OnDestroy()
	{
		Unload();
	}

	public virtual void Unload()
	{
		// The Unloading flag makes repeat calls do nothing, so each widget is destroyed at most
		// once; the null checks cover widgets that were never created.
		if (!Unloading)
		{
			Unloading = true;
			if (sprNoticeBG != null)
			{
				sprNoticeBG.destroy();
			}
			if (sprInfo != null)
			{
				sprInfo.destroy();
			}
			if (btnClose != null)
			{
				btnClose.destroy();
			}
		}
	}
}

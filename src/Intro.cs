/*
 * Shows a full-screen intro image while the game is in the Intro state. On the first click or
 * touch it plays a sound, fades to PostIntro or Title depending on the stored "Run" value, and
 * removes the image after half a second. Start finds or creates the shared background toolkit, and
 * Update creates the sprite lazily once the state is Intro. Escape quits the application while in
 * Intro.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Intro : MonoBehaviour
{
	public GameObject background;

	private UIToolkit backgroundUI;

	private UISprite sprIntro;

	private bool inState;

	private bool Initialized;

	private bool isBusy;

	private bool Unloading;

	public Intro()
	{
	}

	public virtual void Start()
	{
		var backgroundObject = GameObject.FindWithTag("UIBackgrounds");
		if (backgroundObject == null)
		{
			backgroundObject = ((GameObject)UnityEngine.Object.Instantiate(background, Vector3.zero, Quaternion.identity));
			backgroundObject.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = ((UIToolkit)backgroundObject.GetComponent(typeof(UIToolkit)));
		background = backgroundObject;
	}

	public virtual void Update()
	{
		if (backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
			return;
		}
		inState = Game.State == States.Intro;
		// Initialize is deferred until the state is Intro, so the sprite is not created while
		// other states are showing.
		if (!Initialized)
		{
			if (inState && !isBusy)
			{
				Initialize();
			}
		}
		else
		{
			if (!Unloading)
			{
				sprIntro.hidden = !inState;
				if (Input.GetMouseButton(0) || Input.touchCount > 0)
				{
					// StartCoroutine runs Unload synchronously up to its first yield, so Unloading
					// is already set and later frames' input cannot start it again.
					StartCoroutine_Auto(Unload());
				}
			}
		}
		if (inState)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}

	public virtual void Initialize()
	{
		isBusy = true;
		sprIntro = backgroundUI.addSprite("Intro.jpg", 0, 0, 1);
		sprIntro.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		Initialized = true;
		isBusy = false;
	}

	public virtual IEnumerator Unload()
	{
		Unloading = true;
		Sound.Manager.Play("ButtonSelect");
		// A stored "Run" of 0 leads to PostIntro, and any other value leads to Title.
		if (PlayerPref.GetInt("Run") == 0)
		{
			Game.Manager.FadeToState(States.PostIntro);
		}
		else
		{
			Game.Manager.FadeToState(States.Title);
		}
		// The sprite stays on screen for 0.5 s while the fade begins, and is then destroyed.
		yield return new WaitForSeconds(0.5f);
		sprIntro.destroy();
	}

	public virtual void Main()
	{
	}
}

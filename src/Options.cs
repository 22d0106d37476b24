/*
 * Builds and runs the options screen shown while Game is in the Title state with the Options
 * sub-state. Start finds or creates three shared UIToolkit objects: backgrounds, common sprites
 * and text. Once all three exist, Update calls Initialize on the first frame the sub-state is
 * active, which builds the widgets hidden. After that, each frame shows or hides them and re-syncs
 * the control radios to Game.MazeControl. Handlers write changes straight into Game's settings,
 * Back or Escape saves them and fades to the title start, and Unload (run from OnDestroy) tears
 * the widgets down.
 */
using System;
using UnityEngine;

[Serializable]
public class Options : UnityEngine.MonoBehaviour
{
	public GameObject background;
	public GameObject foreground;
	public GameObject text;
	/// <summary>
	/// Resolved in Start; until all three are non-null, Update only logs and does nothing else.
	/// </summary>
	UIToolkit backgroundUI;
	UIToolkit foregroundUI;
	UIToolkit textUI;
	/// <summary>
	/// Holds the most recent press animation started by DownHandler.
	/// </summary>
	UIAnimation ani;
	IPositionablePositioningExtensions uiPos;
	UIObjectAnimationExtensions uiAni;
	
	UISprite sprNoticeBG;
	UIText txtRoot;
	UITextInstance txtHeader;
	UITextInstance txtControl;
	UITextInstance txtControlSingle;
	UITextInstance txtControlTilt;
	UITextInstance txtControlDual;
	UITextInstance txtControlSmart;
	UITextInstance txtSensitivity;
	UITextInstance txtSound;
	UITextInstance txtSoundToggle;
	UIToggleButton optTiltWithJoyStick;
	UIToggleButton optFullTilt;
	UIToggleButton optJoystickOnly;
	UIToggleButton optSmartTilt;
	UIToggleButton optSound;
	UISlider sprSlider;
	UIButton btnInfo;
	UIButton btnBack;
	
	/// <summary>
	/// Recomputed at the start of every Update that has all three toolkits.
	/// </summary>
	bool inState;
	bool inSubState;
	/// <summary>
	/// Initialized is set only at the end of Initialize, and isBusy is true while it runs.
	/// Unloading, set by Unload, blocks both Initialize and the per-frame visibility pass, so
	/// destroyed widgets are not touched again.
	/// </summary>
	bool Initialized = false;
	bool isBusy = false;
	bool Unloading = false;
	
	public virtual void Start()
	{
		GameObject uiBackgrounds;
		// An object already carrying this tag is reused. Only when none is found is the prefab
		// instantiated under the UIParent object and its texture loaded.
		uiBackgrounds = GameObject.FindWithTag("UIBackgrounds");
		if (uiBackgrounds == null)
		{
			uiBackgrounds = (GameObject)Instantiate(background, Vector3.zero, Quaternion.identity);
			uiBackgrounds.transform.parent = GameObject.FindWithTag("UIParent").transform;
			uiBackgrounds.GetComponent<UIToolkit>().loadTextureAndPrepareForUse();
		}
		backgroundUI = uiBackgrounds.GetComponent<UIToolkit>();
		// From here on the field points at the live scene object rather than the prefab it was
		// assigned.
		background = uiBackgrounds;
		
		GameObject uiCommon;
		uiCommon = GameObject.FindWithTag("UICommon");
		if (uiCommon == null)
		{
			uiCommon = (GameObject)Instantiate(foreground, Vector3.zero, Quaternion.identity);
			uiCommon.transform.parent = GameObject.FindWithTag("UIParent").transform;
			uiCommon.GetComponent<UIToolkit>().loadTextureAndPrepareForUse();
		}
		foregroundUI = uiCommon.GetComponent<UIToolkit>();
		foreground = uiCommon;
		
		GameObject uiTexts;
		uiTexts = GameObject.FindWithTag("UIText");
		if (uiTexts == null)
		{
			uiTexts = (GameObject)Instantiate(text, Vector3.zero, Quaternion.identity);
			uiTexts.transform.parent = GameObject.FindWithTag("UIParent").transform;
			uiTexts.GetComponent<UIToolkit>().loadTextureAndPrepareForUse();
		}
		textUI = uiTexts.GetComponent<UIToolkit>();
		text = uiTexts;
	}
	
	public virtual void Update()
	{
		// Checked in the same order as Start fills them; a missing toolkit skips the whole frame,
		// Escape handling included.
		if (backgroundUI == null)
		{
			Debug.Log("Background UI toolkit is not initialized on " + Game.State);
		}
		else if (foregroundUI == null)
		{
			Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		}
		else if (textUI == null)
		{
			Debug.Log("Text toolkit is not initialized on " + Game.State);
		}
		else
		{
			inState = Game.State == States.Title;
			inSubState = inState && Game.TitleState == TitleStates.Options;
			
			if (!Initialized)
			{
				// Widgets are created lazily, on the first frame Options is actually open, not
				// when the component starts.
				if (inSubState && !isBusy && !Unloading)
				{
					Initialize();
				}
			}
			else if (!Unloading)
			{
				// Leaving the sub-state only hides the widgets; they stay alive until Unload.
				sprNoticeBG.hidden = !inSubState;
				txtHeader.hidden = !inSubState;
				txtControl.hidden = !inSubState;
				txtControlSingle.hidden = !inSubState;
				txtControlTilt.hidden = !inSubState;
				txtControlDual.hidden = !inSubState;
				txtControlSmart.hidden = !inSubState;
				optTiltWithJoyStick.hidden = !inSubState;
				// Each frame the four control radios are forced to mirror Game.MazeControl, so a
				// tap on one radio shows up as turning the others off on the next frame. This is
				// what makes them behave as a single radio group.
				optTiltWithJoyStick.selected = false;
				optTiltWithJoyStick.selected = Game.MazeControl == MazeControls.TiltSingle;
				optFullTilt.hidden = !inSubState;
				optFullTilt.selected = false;
				optFullTilt.selected = Game.MazeControl == MazeControls.Tilt;
				optJoystickOnly.hidden = !inSubState;
				optJoystickOnly.selected = false;
				optJoystickOnly.selected = Game.MazeControl == MazeControls.Dual;
				optSmartTilt.hidden = !inSubState;
				optSmartTilt.selected = false;
				optSmartTilt.selected = Game.MazeControl == MazeControls.SmartTilt;
				txtSensitivity.hidden = !inSubState;
				sprSlider.hidden = !inSubState;
				txtSound.hidden = !inSubState;
				optSound.hidden = !inSubState;
				txtSoundToggle.hidden = !inSubState;
				btnInfo.hidden = !inSubState;
				btnBack.hidden = !inSubState;
			}
			// Escape (the Android back key) saves and leaves Options as the Back button does.
			if (inSubState && Input.GetKeyDown(KeyCode.Escape))
			{
				Game.SaveSettings();
				Game.Manager.FadeToState(TitleStates.Start);
			}
		}
	}
	
	public virtual void Initialize()
	{
		// Marks construction in progress; Update will not start another Initialize while this is
		// true.
		isBusy = true;
		
		// Full-screen backdrop, sized to the current screen width and height.
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		// Positions are fractions of the screen measured from the left and top, so 0.5 and 0.1 put
		// the header centred horizontally, a tenth of the way down. Every widget starts hidden,
		// and Update reveals them.
		txtHeader = txtRoot.addTextInstance("Options", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;
		
		txtControl = txtRoot.addTextInstance("Control Type", UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtControl.hidden = true;
		
		txtControlSingle = txtRoot.addTextInstance("Tilt Joystick", UIRelative.xPercentFrom(UIxAnchor.Left, 0.58f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtControlSingle.hidden = true;
		
		txtControlTilt = txtRoot.addTextInstance("Full Tilt", UIRelative.xPercentFrom(UIxAnchor.Left, 0.88f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.3f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtControlTilt.hidden = true;
		
		txtControlDual = txtRoot.addTextInstance("Joystick Only", UIRelative.xPercentFrom(UIxAnchor.Left, 0.58f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.43f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtControlDual.hidden = true;
		
		txtControlSmart = txtRoot.addTextInstance("Smart Tilt", UIRelative.xPercentFrom(UIxAnchor.Left, 0.88f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.43f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtControlSmart.hidden = true;
		
		optTiltWithJoyStick = UIToggleButton.create(foregroundUI, "btn_Radio_Off.png", "btn_Radio_On.png", "btn_Radio_Off.png", 0, 0);
		optTiltWithJoyStick.positionFromTopLeft(0.25f, 0.39f);
		// The lambda discards the selected flag and passes only the button, so ToggleHandler
		// decides purely by which button it is.
		optTiltWithJoyStick.onToggle += (button, selected) => ToggleHandler(button);
		optTiltWithJoyStick.hidden = true;
		
		optFullTilt = UIToggleButton.create(foregroundUI, "btn_Radio_Off.png", "btn_Radio_On.png", "btn_Radio_Off.png", 0, 0);
		optFullTilt.positionFromTopLeft(0.25f, 0.7f);
		optFullTilt.onToggle += (button, selected) => ToggleHandler(button);
		optFullTilt.hidden = true;
		
		optJoystickOnly = UIToggleButton.create(foregroundUI, "btn_Radio_Off.png", "btn_Radio_On.png", "btn_Radio_Off.png", 0, 0);
		optJoystickOnly.positionFromTopLeft(0.38f, 0.39f);
		optJoystickOnly.onToggle += (button, selected) => ToggleHandler(button);
		optJoystickOnly.hidden = true;
		
		optSmartTilt = UIToggleButton.create(foregroundUI, "btn_Radio_Off.png", "btn_Radio_On.png", "btn_Radio_Off.png", 0, 0);
		optSmartTilt.positionFromTopLeft(0.38f, 0.7f);
		optSmartTilt.onToggle += (button, selected) => ToggleHandler(button);
		optSmartTilt.hidden = true;
		
		txtSensitivity = txtRoot.addTextInstance("Tilt Sensitivity", UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.57f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtSensitivity.hidden = true;
		
		sprSlider = UISlider.create(foregroundUI, "SliderThumb.png", "SliderBG.png", (int)UIRelative.xPercentFrom(UIxAnchor.Left, 0.4f), (int)UIRelative.yPercentFrom(UIyAnchor.Top, 0.54f), UISliderLayout.Horizontal);
		sprSlider.highlightedTouchOffsets = new UIEdgeOffsets(4, 17, 8, 17);
		// InverseLerp maps Game.TiltSpeed from the 60 to 200 range onto 0 to 1, so 130 gives 0.5,
		// and values outside the range are clamped to the ends.
		sprSlider.value = Mathf.InverseLerp(60, 200, Game.TiltSpeed);
		sprSlider.onChange += (slider, value) => SliderHandler(slider);
		sprSlider.hidden = true;
		
		txtSound = txtRoot.addTextInstance("Enable Sound", UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtSound.hidden = true;
		
		optSound = UIToggleButton.create(foregroundUI, "btn_Radio_Off.png", "btn_Radio_On.png", "btn_Radio_Off.png", 0, 0);
		optSound.positionFromTopLeft(0.65f, 0.39f);
		optSound.onToggle += (button, selected) => ToggleHandler(button);
		// The sound radio is set from Game.EnableAudio only here; unlike the control radios,
		// Update never re-syncs it.
		optSound.selected = Game.EnableAudio;
		optSound.hidden = true;
		
		txtSoundToggle = txtRoot.addTextInstance("ON/OFF", UIRelative.xPercentFrom(UIxAnchor.Left, 0.54f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.7f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtSoundToggle.hidden = true;
		
		btnInfo = UIButton.create(foregroundUI, "btn_Info.png", "btn_Info.png", 0, 0, 1);
		btnInfo.positionFromTopLeft(0.65f, 0.7f);
		btnInfo.centerize();
		btnInfo.onTouchDown += DownHandler;
		btnInfo.hidden = true;
		
		btnBack = UIButton.create(foregroundUI, "btn_Back_N.png", "btn_Back_N.png", 0, 0, 1);
		btnBack.centerize();
		// Centred horizontally and placed a tenth of the screen up from the bottom. Its y value is
		// negated before use, unlike the positionFromTopLeft calls above.
		btnBack.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
		btnBack.onTouchDown += DownHandler;
		btnBack.hidden = true;
		
		// Initialized is set before isBusy clears, so Update switches straight to the visibility
		// pass.
		Initialized = true;
		isBusy = false;
	}
	
	/// <summary>
	/// Chooses the control scheme for the tapped radio, or copies the sound toggle's state into
	/// Game.EnableAudio. The choice is not saved until Back or Escape is pressed.
	/// </summary>
	public virtual void ToggleHandler(UIToggleButton objUIButton)
	{
		// The click sound plays for any toggle, even one that matches none of the branches.
		Sound.Manager.Play("ButtonSelect");
		if (objUIButton == optTiltWithJoyStick)
		{
			Game.MazeControl = MazeControls.TiltSingle;
		}
		else if (objUIButton == optFullTilt)
		{
			Game.MazeControl = MazeControls.Tilt;
		}
		else if (objUIButton == optJoystickOnly)
		{
			Game.MazeControl = MazeControls.Dual;
		}
		else if (objUIButton == optSmartTilt)
		{
			Game.MazeControl = MazeControls.SmartTilt;
		}
		else if (objUIButton == optSound)
		{
			// Copies the radio's own state rather than flipping the setting, so the two cannot
			// drift apart.
			Game.EnableAudio = optSound.selected;
		}
	}
	
	public virtual void SliderHandler(UISlider objSlider)
	{
		// This is the inverse of the mapping in Initialize: a value of 0 gives 60, 1 gives 200 and
		// 0.5 gives 130. It reads the sprSlider field instead of the parameter.
		Game.TiltSpeed = Mathf.Lerp(60, 200, sprSlider.value);
	}
	
	public virtual void DownHandler(UIButton objUIButton)
	{
		// Scales the pressed button from 1 to 1.3 over 0.1 seconds; autoreverse brings it back to
		// its normal size.
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		if (objUIButton == btnInfo)
		{
			// Opens the address held in Game.InfoPage outside the game.
			Application.OpenURL(Game.InfoPage);
		}
		else if (objUIButton == btnBack)
		{
			// Settings are saved before the fade back to the title start screen.
			Game.SaveSettings();
			Game.Manager.FadeToState(TitleStates.Start);
		}
	}
	
	public virtual void OnDestroy()
	{
		Unload();
	}
	
	public virtual void Unload()
	{
		// Makes repeated calls do nothing, whether they come from OnDestroy or from elsewhere.
		if (Unloading)
		{
			return;
		}
		Unloading = true;
		
		// Each widget is null-checked because Unload can run before Initialize ever built
		// anything.
		if (sprNoticeBG != null)
		{
			sprNoticeBG.destroy();
		}
		if (optTiltWithJoyStick != null)
		{
			optTiltWithJoyStick.destroy();
		}
		if (optFullTilt != null)
		{
			optFullTilt.destroy();
		}
		if (optJoystickOnly != null)
		{
			optJoystickOnly.destroy();
		}
		if (optSmartTilt != null)
		{
			optSmartTilt.destroy();
		}
		
		if (txtHeader != null)
		{
			// Text instances are removed by destroying their client object with Unity's Destroy,
			// whereas sprites, radios, the slider and buttons use their own destroy method.
			Destroy(txtHeader.client);
		}
		if (txtControl != null)
		{
			Destroy(txtControl.client);
		}
		if (txtControlSingle != null)
		{
			Destroy(txtControlSingle.client);
		}
		if (txtControlTilt != null)
		{
			Destroy(txtControlTilt.client);
		}
		if (txtControlDual != null)
		{
			Destroy(txtControlDual.client);
		}
		if (txtControlSmart != null)
		{
			Destroy(txtControlSmart.client);
		}
		if (txtSensitivity != null)
		{
			Destroy(txtSensitivity.client);
		}
		if (txtSound != null)
		{
			Destroy(txtSound.client);
		}
		if (txtSoundToggle != null)
		{
			Destroy(txtSoundToggle.client);
		}
		if (sprSlider != null)
		{
			sprSlider.destroy();
		}
		if (optSound != null)
		{
			optSound.destroy();
		}
		if (btnInfo != null)
		{
			btnInfo.destroy();
		}
		if (btnBack != null)
		{
			btnBack.destroy();
		}
	}
}

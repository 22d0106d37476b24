using UnityEngine;
using System;

[Serializable]
public class GameOver : MonoBehaviour
{
	public GameObject background;
	public GameObject foreground;
	public GameObject text;
	private UIToolkit backgroundUI, foregroundUI, textUI;
	private UIAnimation ani;
	private UISprite sprNoticeBG;
	private UIText txtRoot;
	private UITextInstance txtHeader, txtBody, txtBodyBig;
	private UIButton btnRestart, btnUpgrade, btnMainMenu;
	private bool inState, inSubState, Initialized, isBusy, Unloading;
	
	void Start ()
	{
		var objUIRoot = GameObject.FindWithTag("UIBackgrounds");
		if(objUIRoot == null){
			objUIRoot = (GameObject) Instantiate(background, Vector3.zero, Quaternion.identity);
			objUIRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		backgroundUI = (UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit));
		background = objUIRoot;
		
		objUIRoot = GameObject.FindWithTag("UICommon");
		if(objUIRoot == null){
			objUIRoot = (GameObject) Instantiate(foreground, Vector3.zero, Quaternion.identity);
			objUIRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit));
		foreground = objUIRoot;
		
		objUIRoot = GameObject.FindWithTag("UIText");
		if(objUIRoot == null){
			objUIRoot = (GameObject) Instantiate(text, Vector3.zero, Quaternion.identity);
			objUIRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		textUI = (UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit));
		text = objUIRoot;
	}
	
	void Update ()
	{
		if(backgroundUI == null) Debug.Log("Background UI toolkit is not initialized on " + Game.State);
		else if(foregroundUI == null) Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		else if(textUI == null) Debug.Log("Text toolkit is not initialized on " + Game.State);
		else{
			inState = Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3;
			inSubState = inState && Game.PlayState == PlayStates.GameOver; 
			if(Initialized == false){
				if(inState == true && isBusy == false) Initialize();
			}else{
				if(Unloading == false){
					sprNoticeBG.hidden = !inSubState;
					txtHeader.hidden = !inSubState;
					txtBody.hidden = !inSubState;
					btnRestart.hidden = !inSubState;
					if(Game.NoExtras == false){
						txtBodyBig.hidden = !inSubState;
						btnUpgrade.hidden = !inSubState;
					}
					btnMainMenu.hidden = !inSubState;
				}
			}
		}
	}
	
	public void Initialize ()
	{
		isBusy = true;
		
		sprNoticeBG = backgroundUI.addSprite("NoticeBG.jpg", 0, 0, 1);
		sprNoticeBG.setSize(UI.GetScreenWidth(), UI.GetScreenHeight());
		
		txtRoot = new UIText(textUI, "Bebas", "Bebas.png");
		txtHeader = txtRoot.addTextInstance("Game   Over", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.1f), 1, 1, Color.yellow, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtHeader.hidden = true;
		
		txtBody = txtRoot.addTextInstance("You   have   run   out   of   balls.", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.45f), 1, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtBody.hidden = true;
		
		txtBodyBig = txtRoot.addTextInstance("Upgrade   now   and   get   more!", UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), UIRelative.yPercentFrom(UIyAnchor.Top, 0.55f), 1.1f, 1, Color.white, UITextAlignMode.Center, UITextVerticalAlignMode.Middle);
		txtBodyBig.hidden = true;
		
		btnRestart = UIButton.create(foregroundUI, "btn_Retry_N.png", "btn_Retry_N.png", 0, 0, 1);
		btnRestart.centerize();
		btnRestart.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
		btnRestart.onTouchDown += DownHandler;
		btnRestart.hidden = true;
		
		btnUpgrade = UIButton.create(foregroundUI, "btn_UpgradeBig_N.png", "btn_UpgradeBig_N.png", 0, 0, 1);
		btnUpgrade.centerize();
		btnUpgrade.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
		btnUpgrade.onTouchDown += DownHandler;
		btnUpgrade.hidden = true;
		
		btnMainMenu = UIButton.create(foregroundUI, "btn_MainMenu_N.png", "btn_MainMenu_N.png", 0, 0, 1);
		btnMainMenu.centerize();
		btnMainMenu.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, 0.25f), -UIRelative.yPercentFrom(UIyAnchor.Bottom, 0.1f), 1);
		btnMainMenu.onTouchDown += DownHandler;
		btnMainMenu.hidden = true;
		
		Initialized = true;
		isBusy = false;
	}
	
	public void DownHandler(UIButton objUIButton)
	{
		ani = objUIButton.scaleFromTo(0.1f, new Vector3(1,1,1), new Vector3(1.3f, 1.3f, 1), Easing.Linear.easeInOut);
		ani.autoreverse = true;
		Sound.Manager.Play("ButtonSelect");
		
		if(objUIButton == btnRestart){
			Game.Manager.ReloadLevel(Application.loadedLevel, (States) Game.RestartWorld, PlayStates.Intro);
			Game.CPIndex = Game.RestartIndex;
			Game.CPRotation = Game.RestartRotation;
			Game.Lives = PlayerPref.GetInt("Lives");
		}else if(objUIButton == btnUpgrade){
			Time.timeScale = 1;
			Game.CanMove = false;
			Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
			Game.TitleState = TitleStates.Upgrades;
		}else if(objUIButton == btnMainMenu){
			Time.timeScale = 1;
			Game.CanMove = false;
			Game.Manager.LoadLevel(1, States.Title, PlayStates.Start);
			Game.TitleState = TitleStates.Start;
		}
	}
	
	void OnDestroy ()
	{
		Unload();
	}
	
	public void Unload ()
	{
		if(Unloading == true) return;
		Unloading = true;
		if(sprNoticeBG != null) sprNoticeBG.destroy();
		if(btnRestart != null) btnRestart.destroy();
		if(btnUpgrade != null) btnUpgrade.destroy();
		if(btnMainMenu != null) btnMainMenu.destroy();
		
		if(txtHeader != null){
			txtHeader.clear();
			Destroy(txtHeader.client);
		}
		if(txtBody != null){
			txtBody.clear();
			Destroy(txtBody.client);
		}
		if(txtBodyBig != null){
			txtBodyBig.clear();
			Destroy(txtBodyBig.client);
		}
	}
}

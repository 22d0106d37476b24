using UnityEngine;
using System;

/// <summary>
/// The touch-to-start notice of the worlds and the time trial. Play waits in PlayStates.Start after
/// the intro flight, after WrongWay's Yes and after a Retry; while it does, "TouchStart.png" slides
/// in, and a touch once it is in place starts play. The tutorial runs its own steps and has none.
/// </summary>
[Serializable]
public class TouchStart : MonoBehaviour
{
	public GameObject foreground;
	private UIToolkit foregroundUI;
	private UISprite sprTouchStart;
	private bool inState, inSubState, Initialized, isBusy, Unloading, Animating, Shown;
	
	void Start ()
	{
		var objUIRoot = GameObject.FindWithTag("UICommon");
		if(objUIRoot == null){
			objUIRoot = (GameObject) Instantiate(foreground, Vector3.zero, Quaternion.identity);
			objUIRoot.transform.parent = GameObject.FindWithTag("UIParent").transform;
			((UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit))).loadTextureAndPrepareForUse();
		}
		foregroundUI = (UIToolkit) objUIRoot.GetComponent(typeof(UIToolkit));
		foreground = objUIRoot;
	}
	
	void Update ()
	{
		if(foregroundUI == null) Debug.Log("Foreground UI toolkit is not initialized on " + Game.State);
		else{
			inState = Game.State == States.World1 || Game.State == States.World2 || Game.State == States.World3 || Game.State == States.TimeTrial;
			inSubState = inState && Game.PlayState == PlayStates.Start; 
			if(Initialized == false){
				if(inSubState == true && isBusy == false) Initialize();
			}else{
				if(Unloading == false){
					sprTouchStart.hidden = !inSubState;
					
					// Touches count only once the sprite has slid in, so the touch that put play back
					// in Start (WrongWay's Yes, a Retry) does not also start it.
					if(inSubState == true){
						if(Shown == false) LoadTouchStart();
						else if(Animating == false) if(Input.touchCount > 0) if(Input.GetTouch(0).phase == TouchPhase.Began) PlayStart();
					}else Shown = false;
				}
			}
		}
	}
	
	public void Initialize ()
	{
		isBusy = true;
		
		sprTouchStart = foregroundUI.addSprite("TouchStart.png", 0, 0, 2);
		sprTouchStart.centerize();
		sprTouchStart.position = new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1);
		sprTouchStart.hidden = true;
		
		LoadTouchStart();

		Initialized = true;
		isBusy = false;
	}
	
	public void LoadTouchStart ()
	{
		Shown = true;
		Animating = true;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Right, -0.2f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 1),
			"to", new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, 0.5f), -UIRelative.yPercentFrom(UIyAnchor.Top, 0.5f), 2),
			"oncomplete", "cbAnimState",
			"oncompleteparams", false,
			"onupdate", "cbTouch",
			"time", 0.3f,
			"easetype", "spring",
			"delay", 0
		));
	}
	
	public void PlayStart ()
	{
		Game.PlayState = PlayStates.Play;
		Game.CanMove = true;
		Game.Player.rigidbody.isKinematic = false;
		Shown = false;
	}
	
	public void cbAnimState(bool bVal){Animating = bVal;}
	public void cbTouch(Vector3 rPos){sprTouchStart.position = rPos;}

	void OnDestroy ()
	{
		Unload();
	}
	
	public void Unload ()
	{
		if(Unloading == true) return;
		Unloading = true;
		if(sprTouchStart != null) sprTouchStart.destroy();
	}
}

/*
 * Reads the platform picked in the inspector and passes that platform's keys to the ad and
 * purchase library's Manager. It also copies the platform's URLs into Game, then hooks the
 * library's static purchase and message events to this component. Update must call
 * Manager.Synchronize every frame so that queued library callbacks fire. On the upgrades title
 * screen, Update also polls for credit messages, which gotMessage adds to a stored points total. A
 * persistent "adsDisabled" flag, set by DisableAds and read by adsEnabled, keeps ads off on later
 * launches once any paid purchase succeeds.
 */
using System;
using UnityEngine;
using Muneris; // import Muneris

// Initialize Muneris, that's the ad/revenue library

// Drop this script inside an active game object and review the fields in the inspector.

[Serializable]
public class PluginsController : MonoBehaviour
{
	public PlatformSettings samsungSettings = new PlatformSettings(); // Samsung platform
	public PlatformSettings androidSettings = new PlatformSettings(); // Android platform
	public PlatformSettings amazonSettings = new PlatformSettings(); // Amazon platform
	public PlatformSettings iphoneSettings = new PlatformSettings(); // iPhone platform
	/// <summary>
	/// Chooses which of the four settings blocks initMuneris copies from.
	/// </summary>
	public ActiveSetting activeSetting = ActiveSetting.ANDROID; // initialized to Android as default

	public void Start ()
	{
		// Init Muneris
		initMuneris();
		// Muneris global callback for successful purchase
		PurchaseImpl.onPurchaseSucceeded += purchaseSuccessful;
		// Muneris global callback for failed purchase
		PurchaseImpl.onPurchaseFailed += purchaseFailed;
		// Incoming points from Muneris (global)
		MessageImpl.onMessageReceived += gotMessage;

		// Game Center sign-in is tried only where the binding reports it available, and it runs
		// after the library setup above.
		if(GameCenterBinding.isGameCenterAvailable())
			GameCenterBinding.authenticateLocalPlayer();
	}

	// Init Muneris with the active platform settings
	public void initMuneris() {

		PlatformSettings settings = null;
		if(activeSetting == ActiveSetting.ANDROID)
			settings = androidSettings;
		if(activeSetting == ActiveSetting.AMAZON)
			settings = amazonSettings;
		if(activeSetting == ActiveSetting.SAMSUNG)
			settings = samsungSettings;
		if(activeSetting == ActiveSetting.IPHONE)
			settings = iphoneSettings;
		

		// Debug is always off here, whatever the settings hold.
		var initInfo = new InitializeInfo ();
		initInfo.bundleId = settings.bundleId ;
		initInfo.appKey = settings.appKey ;
		initInfo.appVersion = settings.appVersion ;
		initInfo.debug = false;
		// Ads start on only when the platform allows them and no earlier purchase stored the flag.
		// For example, platform true with a stored flag of 1 gives false.
		initInfo.adsEnabled = settings.adsEnabled && adsEnabled();

		// Special setup for Samsung
		if(activeSetting == ActiveSetting.SAMSUNG) {
			// Samsung builds also drop extras and extra balls and use their own default ball
			// style.
			Game.Samsung = true;
			Game.DefaultBallStyle = "Samsung White";
			Game.ExtraBallsAvailable = false;
			Game.NoExtras=true;
		}

		Game.RatingURL = settings.ratingURL;
		Game.InfoPage = settings.infoURL;

		
		Manager.Initialize (initInfo);

		// Runs after Initialize so the manager is set up when told to stop ads. It also rewrites
		// the stored flag.
		if( ! initInfo.adsEnabled) DisableAds();
	}

	// Handle Muneris async callbacks
	public void Update () {
		// Trigger Muneris async callbacks
		Manager.Synchronize ();
		// Polls on one frame in every 150, and only while the title screen shows upgrades.
		if (Time.frameCount % 150 == 0 && Game.State == States.Title && Game.TitleState == TitleStates.Upgrades)		
						getPoints ();
  }

	// Show the Muneris offer wall
	public static void showOffers() {
		Debug.Log("PluginsController.showOffers called");
		TakeoverImpl takeover = new TakeoverImpl();
		Manager.ShowMediationOffers("offers", takeover);
	}

	// Load the featured app takeover, only when ads are enabled
	public static void showFeaturedApp(TakeoverImpl takeover) {
		// The featured takeover is skipped entirely once ads are disabled.
		if (!adsEnabled()) return;
		Manager.LoadTakeover("featured", takeover, null);
	}

	// Ask Muneris for credit messages
	public static void getPoints() {
		GetMessageOptions options = new GetMessageOptions();
		options.types = MessageTypes.MUNERIS_MESSAGE_CREDIT;
		MessageDelegate handler = new MessageImpl();
		Manager.GetMessages(handler, options);
	}

	// Incoming Muneris points
	public void gotMessage (Message msg) {
		Debug.Log ("Got Muneris message: " + msg.GetPoints());
		int points = msg.GetPoints();
		// A missing key reads as 0, so a first credit of 50 stores 50. Later credits add to the
		// stored total.
		int old = PlayerPref.GetInt("Epoints", 0);
		Debug.Log("New points: " + (old + points));
		PlayerPref.SetInt("Epoints",  old + points);
	}

	public static void DisableAds() {
		PlayerPrefs.SetInt("adsDisabled",  1); // Disable Ads
		Manager.SetAdsEnabled (false);
	}

	public static bool adsEnabled() {
		// GetInt returns 0 for an absent key, so ads stay enabled until DisableAds stores 1.
		return
			PlayerPrefs.GetInt("adsDisabled") != 1; // Disable Ads;
	}
	
	// Handle app pause and resume
	public void OnApplicationPause(bool paused) {

		// Pausing ends the library session and resuming starts a new one.
		if (paused)
			Manager.EndSession ();
		else
			Manager.BeginSession ();
	}	

	public static void OnFeaturedAppClosed() {
		Debug.LogError("PluginsController: Featured App Closed");
	}

	// Incoming purchase
	public void purchaseSuccessful(object productId) {
		Debug.Log("PURCHASE DONE: " + productId);
		int upgrade = 0;
		// object.Equals compares the boxed id with each string by value. Known ids map to upgrade
		// levels 4, 3, 2 and 1, and each also disables ads. An unknown id is only logged.
		if (object.Equals(productId, "com.pelmevel.ultimaze.sku.custom_balls")) {
			upgrade = 4;
			Game.UnlockUpgrades(upgrade);
			Game.UpgradeState = UpgradeStates.Success;
			Manager.LogEvent("Purchased custom balls");
			DisableAds();
		} else if (object.Equals(productId, "com.pelmevel.ultimaze.sku.800_ePoints")) {
			upgrade = 3;
			Game.UnlockUpgrades(upgrade);
			Game.UpgradeState = UpgradeStates.Success;
			DisableAds();
			Manager.LogEvent("Purchased ultimate upgrade");
		} else if (object.Equals(productId, "com.pelmevel.ultimaze.sku.300_ePoints")) {
			upgrade = 2;
			Game.UnlockUpgrades(upgrade);
			Game.UpgradeState = UpgradeStates.Success;
			DisableAds();
			Manager.LogEvent("Purchased global challenge upgrade");
		} else if (object.Equals(productId, "com.pelmevel.ultimaze.sku.100_ePoints")) {
			upgrade = 1;
			Game.UnlockUpgrades(upgrade);
			Game.UpgradeState = UpgradeStates.Success;
			DisableAds();
			Manager.LogEvent("Purchased time limit upgrade");
		}
	}

	// Failed purchase
	public void purchaseFailed(object error) {
		// With extras off, as in the Samsung setup, a failure returns to customization instead of
		// upgrade selection.
		if (Game.NoExtras)
			Game.Manager.FadeToState(TitleStates.Customization);
		else
			Game.UpgradeState = UpgradeStates.Select;
		Debug.Log("PURCHASE FAILED");
	}
}

/*
 * Bridges a set of Muneris plugin interfaces to native code and web requests for Unity builds.
 * Flurry reads reward, takeover and event settings from a VariableProvider and forwards sessions,
 * events and interstitials to a Java class over JNI only on Android, while its other native
 * helpers return fixed values. Moreapps opens a more-apps page in the device browser. Two
 * RequestCallback classes handle server replies: one applies downloaded envars and reconfigures
 * plugins, the other turns downloaded inbox entries into messages. Each callback resubmits its own
 * request after a failure, sharing one retry counter across attempts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using MunerisPlugin;

namespace MunerisPlugin
{
    /// <summary>
    /// Receives the reply to a "getEnvars" request and merges the returned variables into the
    /// shared configuration.
    /// </summary>
    internal class EnvarsRequestComplete : Muneris.RequestCallback
    {
        private Muneris.VariableProvider config;
        private Envars plugin;
        /// <summary>
        /// Shared by every resubmission because RequestError passes this same instance back to the
        /// manager, so at most three retries follow the first failure.
        /// </summary>
        private int retries = 3;

        public EnvarsRequestComplete(Envars plugin, Muneris.VariableProvider config)
        {
            this.plugin = plugin;
            this.config = config;
        }

        /// <summary>
        /// An empty "envars" object is logged and ignored, so nothing is merged. Plugins are
        /// reconfigured only when Update returns true, which avoids reinitialising every plugin
        /// when nothing was applied.
        /// </summary>
        public void RequestComplete(WWW req, LitJson.JsonData data, LitJson.JsonData header)
        {
            Muneris.Manager.Log("Request for envars has completed");
            LitJson.JsonData envars = data["envars"];
            if (envars.Count == 0) {
                Muneris.Manager.Log("Envars is empty, ignoring...");
                return;
            }
            if (config.Update(envars)) {
                Muneris.Manager.ReconfigurePlugins();
            }
        }

        /// <summary>
        /// The counter is decremented before the request is resent. After the third retry fails,
        /// the error is only logged and no further request is made.
        /// </summary>
        public void RequestError(WWW req)
        {
            Muneris.Manager.LogError("Error downloading envars: " + req.error);
            if (retries > 0) {
                retries--;
                Muneris.Manager.Request("getEnvars", this);
            }
        }
    }

    /// <summary>
    /// Stores its configuration in fields during Initialize and reads it again in LoadTakeover and
    /// RequestMessages. A pending takeover delegate links LoadTakeover to Synchronize.
    /// </summary>
    public class Flurry : Muneris.AnalyticsPlugin, Muneris.BannerAdsPlugin, Muneris.MessagePlugin, Muneris.Plugin,
                          Muneris.SynchronizePlugin, Muneris.SessionPlugin, Muneris.TakeoverPlugin
    {
        /// <summary>
        /// Counter for message IDs, so successive credit messages get "FLURRY_MSG_0",
        /// "FLURRY_MSG_1", and so on for the life of the instance.
        /// </summary>
        private int msgId = 0;
        private string intentName;
        /// <summary>
        /// Non-null while a takeover is waiting to be reported finished. LoadTakeover refuses new
        /// loads until Synchronize clears it.
        /// </summary>
        private Muneris.TakeoverDelegate takeoverDelegate = null;
        private Muneris.BannerAdsDelegate adsDelegate = null;
        private Muneris.VariableProvider config = null;
        /// <summary>
        /// Currency names attached to credit messages in RequestMessages. Initialize sets them to
        /// "Points" before reading the rewards config.
        /// </summary>
        private string clipsCurrency = string.Empty;
        private string circleCurrency = string.Empty;
        private bool playing;

        public Flurry() {}

        /// <summary>
        /// JNI class name in slash form, passed to FindClass and to JNICallVoid for every native
        /// call in this class.
        /// </summary>
        static string FlurryClassPath = "com/tordavex/muneris/unity/FlurryInterface";

        /// <summary>
        /// Always returns false, so the "featured" zone fails on platforms other than Android.
        /// </summary>
        private bool IsFlurryVideoAvailable(string zone)
        {
            Muneris.Manager.Log("Loading flurry video.");
            return false;
        }

        private void LoadFlurryTakeover(string zone)
        {
            Muneris.Manager.Log("Loading flurry takeover.");
        }

        /// <summary>
        /// Always returns true, so Synchronize finishes any pending takeover on its next call.
        /// </summary>
        private bool IsFlurryTakeoverClosed()
        {
            return true;
        }

        private bool IsFlurryAppAdAvailable(string zone)
        {
            return false;
        }

        private bool ShowFlurryBannerAds(int alignment)
        {
            return false;
        }

        private void CloseFlurryBannerAds()
        {
        }

        /// <summary>
        /// Joins the flat key/value array into one "k=v;k=v" string, because the Java method takes
        /// two strings and two booleans (signature (String,String,boolean,boolean)void). Example:
        /// ["level","3","mode","hard"] with pcount 4 gives "level=3;mode=hard". The semicolon is
        /// skipped when i equals pcount-2, so no separator trails. A pcount of 0 sends an empty
        /// string. Both Java strings are disposed after the call to release their references.
        /// </summary>
        private void LogFlurryEvent(string name, string[] parameters, int pcount, bool timed, bool end)
        {
            if (Application.platform != RuntimePlatform.Android) return;
            IntPtr sender = AndroidJNI.FindClass(FlurryClassPath);
            IntPtr method = AndroidJNI.GetStaticMethodID(sender, "logEvent", "(Ljava/lang/String;Ljava/lang/String;ZZ)V");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pcount; i += 2)
            {
                sb.Append(parameters[i]);
                sb.Append("=");
                sb.Append(parameters[i + 1]);
                if (i != pcount - 2) {
                    sb.Append(";");
                }
            }
            AndroidJavaObject javaname = new AndroidJavaObject("java.lang.String", new object[] { name });
            AndroidJavaObject javaparams = new AndroidJavaObject("java.lang.String", new object[] { sb.ToString() });
            jvalue[] args = new jvalue[4];
            args[0].l = javaname.GetRawObject();
            args[1].l = javaparams.GetRawObject();
            args[2].z = timed;
            args[3].z = end;
            AndroidJNI.CallStaticVoidMethod(sender, method, args);
            javaname.Dispose();
            javaparams.Dispose();
        }

        /// <summary>
        /// Of the reward and video arguments, only apiKey, appVersion and the intentName field
        /// reach the native initialize call.
        /// </summary>
        private void InitializeFlurry(string apiKey, string appVersion, string clipsCurrency, string clipsImage, int clipsReward, string circleCurrency, string circleImage, int circleReward, bool enableVideo)
        {
            if (Application.platform != RuntimePlatform.Android) return;
            Muneris.NativeInterface.JNICallVoid(FlurryClassPath, "initialize", apiKey, appVersion, intentName);
        }

        private void PlayFlurryVideo(string zone)
        {
            Muneris.Manager.Log("Playing flurry video.");
        }

        private int GetFlurryCircleReward()
        {
            return 0;
        }

        private int GetFlurryClipsReward()
        {
            return 0;
        }

        private void ResetFlurryRewards()
        {
        }

        private void BeginFlurrySession()
        {
            Muneris.Manager.Log("Beginning Flurry session...");
            if (Application.platform != RuntimePlatform.Android) return;
            Muneris.NativeInterface.JNICallVoid(FlurryClassPath, "beginSession");
        }

        private void EndFlurrySession()
        {
            Muneris.Manager.Log("Ending Flurry session...");
            if (Application.platform != RuntimePlatform.Android) return;
            // Resolves the class and method itself and passes an empty jvalue array to match the
            // no-argument signature.
            IntPtr sender = AndroidJNI.FindClass(FlurryClassPath);
            IntPtr method = AndroidJNI.GetStaticMethodID(sender, "endSession", "()V");
            AndroidJNI.CallStaticVoidMethod(sender, method, new jvalue[]{});
        }

        /// <summary>
        /// Resolves reward settings in two layers. Values in "rewards.default" replace the built-in
        /// defaults (0 points, "Points", empty image), and "clips" or "appCircle" entries override
        /// them per key. Example: default points 5 and clips points 10 give a clips reward of 10
        /// and a circle reward of 5. With no "rewards" key, both rewards stay 0 and both currencies
        /// stay "Points".
        /// </summary>
        public void Initialize(Muneris.VariableProvider data)
        {
            this.config = data;
            this.intentName = data.Get("intentName") != null ? data.Get("intentName").ToString() : "com.tordavex.muneris.intent.flurry";
            // A missing "apiKey" makes Get return null, and ToString then throws.
            string apiKey = data.Get("apiKey").ToString();
            Muneris.Manager.Log("Flurry API Key: " + apiKey);
            int clipsReward = 0;
            int circleReward = 0;
            bool clipsEnabled = false;
            bool circleEnabled = false;
            int defaultReward = 0;
            string defaultCurrency = "Points";
            string defaultImage = string.Empty;
            string clipsImage = defaultImage;
            string circleImage = defaultImage;
            this.clipsCurrency = defaultCurrency;
            this.circleCurrency = defaultCurrency;
            LitJson.JsonData jsonRewards = (LitJson.JsonData) data.Get("rewards");
            if (jsonRewards != null) {
                if (jsonRewards.ContainsKey("default")) {
                    LitJson.JsonData jsonDefaultRewards = jsonRewards["default"];
                    if (jsonDefaultRewards.ContainsKey("points")) {
                        defaultReward = (int) jsonDefaultRewards["points"];
                    }
                    if (jsonDefaultRewards.ContainsKey("currency")) {
                        defaultCurrency = jsonDefaultRewards["currency"].ToString();
                    }
                    if (jsonDefaultRewards.ContainsKey("image")) {
                        defaultImage = jsonDefaultRewards["image"].ToString();
                    }
                }
                if (jsonRewards.ContainsKey("clips")) {
                    LitJson.JsonData r = jsonRewards["clips"];
                    clipsReward = r.ContainsKey("points") ? (int) r["points"] : defaultReward;
                    clipsCurrency = r.ContainsKey("currency") ? r["currency"].ToString() : defaultCurrency;
                    clipsImage = r.ContainsKey("image") ? r["image"].ToString() : defaultImage;
                }
                else {
                    clipsReward = defaultReward;
                    clipsCurrency = defaultCurrency;
                    clipsImage = defaultImage;
                }
                if (jsonRewards.ContainsKey("appCircle")) {
                    LitJson.JsonData r = jsonRewards["appCircle"];
                    circleReward = r.ContainsKey("points") ? (int) r["points"] : defaultReward;
                    circleCurrency = r.ContainsKey("currency") ? r["currency"].ToString() : defaultCurrency;
                    circleImage = r.ContainsKey("image") ? r["image"].ToString() : defaultImage;
                }
                else {
                    circleReward = defaultReward;
                    circleCurrency = defaultCurrency;
                    circleImage = defaultImage;
                }
            }
            Debug.Log("Flurry clips reward: " + clipsReward);
            Debug.Log("Flurry circle reward: " + circleReward);
            // Video defaults to enabled when "videoEnabled" is absent. Otherwise the value is
            // unboxed from JsonData to bool.
            bool enableVideo = data.Get("videoEnabled") != null ? (bool)(LitJson.JsonData)data.Get("videoEnabled") : true;
            InitializeFlurry(apiKey, Muneris.Manager.GetApplicationVersion(), clipsCurrency, clipsImage, clipsReward,
                             circleCurrency, circleImage, circleReward, enableVideo);
        }

        /// <summary>
        /// Appends one credit message per positive reward, each with its own currency, and then
        /// calls the reset helper. Because both reward getters return 0, no messages are appended
        /// here.
        /// </summary>
        public void RequestMessages(Muneris.MessageRequest inbox)
        {
            int clipsReward = GetFlurryClipsReward();
            int circleReward = GetFlurryCircleReward();
            if (clipsReward > 0) {
                LitJson.JsonData body = new LitJson.JsonData();
                Muneris.MunerisMessage message = new Muneris.MunerisMessage("FLURRY_MSG_" + this.msgId++, Muneris.MessageTypes.MUNERIS_MESSAGE_CREDIT, body, this.clipsCurrency, clipsReward);
                inbox.Append(message);
            }
            if (circleReward > 0) {
                LitJson.JsonData body = new LitJson.JsonData();
                Muneris.MunerisMessage message = new Muneris.MunerisMessage("FLURRY_MSG_" + this.msgId++, Muneris.MessageTypes.MUNERIS_MESSAGE_CREDIT, body, this.circleCurrency, circleReward);
                inbox.Append(message);
            }
            ResetFlurryRewards();
        }

        public void MarkUnread(System.Collections.ObjectModel.ReadOnlyCollection<Muneris.Message> messages)
        {
        }

        /// <summary>
        /// Initialize also assigns config, so reconfiguring fully redoes setup, including the
        /// reward resolution.
        /// </summary>
        public void Reconfigure(Muneris.VariableProvider config)
        {
            this.config = config;
            Initialize(config);
        }

        /// <summary>
        /// Only one takeover may be pending at a time. The requested zone can be remapped through
        /// the config "takeovers.zones" object. Example: zones {"pause":"featured"} turns a "pause"
        /// request into "featured".
        /// </summary>
        public void LoadTakeover(string zone, Muneris.TakeoverDelegate callback)
        {
            if (this.takeoverDelegate != null) {
                callback.TakeoverLoadFailed();
                return;
            }
            string loadZone = zone;
            LitJson.JsonData jsonZonesData = (LitJson.JsonData) config.Get("takeovers");
            if (jsonZonesData != null)
            {
                LitJson.JsonData jsonZones = jsonZonesData["zones"];
                if (jsonZones != null && jsonZones.ContainsKey(zone))
                {
                    loadZone = jsonZones[zone].ToString();
                }
            }

            // On Android the load is reported complete before anything is shown. If the callback
            // accepts, the interstitial is requested and TakeoverFinished fires immediately, so no
            // delegate is stored for Synchronize.
            if (Application.platform == RuntimePlatform.Android) {
                    var info = new Dictionary<string, object>();
                    info["plugin"] = this;
                    if (callback.TakeoverLoadCompleted(info)) {
                        Muneris.Manager.Log("Showing flurry interstitial...");
                        IntPtr sender = AndroidJNI.FindClass(FlurryClassPath);
                        IntPtr method = AndroidJNI.GetStaticMethodID(sender, "loadInterstitial", "(Ljava/lang/String;)V");
                        AndroidJavaObject loadZoneObject = new AndroidJavaObject("java.lang.String", new object[] { loadZone });
                        jvalue[] args = new jvalue[1];
                        args[0].l = loadZoneObject.GetRawObject();
                        AndroidJNI.CallStaticVoidMethod(sender, method, args);
                        callback.TakeoverFinished(info);
                    }
                return;
            }
            if (loadZone == "featured") {
                var info = new Dictionary<string, object>();
                info["plugin"] = this;
                if (IsFlurryVideoAvailable(loadZone))
                {
                    if (callback.TakeoverLoadCompleted(info))
                    {
                        PlayFlurryVideo(loadZone);
                    }
                    // The delegate is stored even when the callback declined display, so
                    // Synchronize still reports the takeover finished later.
                    this.takeoverDelegate = callback;
                }
                else
                {
                    callback.TakeoverLoadFailed();
                }
            }
            else if (loadZone == "offers")
            {
                var info = new Dictionary<string, object>();
                info["plugin"] = this;
                if (IsFlurryAppAdAvailable(loadZone))
                {
                    if (callback.TakeoverLoadCompleted(info))
                    {
                        LoadFlurryTakeover(loadZone);
                    }
                    this.takeoverDelegate = callback;
                }
                else
                {
                    callback.TakeoverLoadFailed();
                }
            }
            else
            {
                callback.TakeoverLoadFailed();
            }
        }

        /// <summary>
        /// Intended to be called repeatedly with the elapsed time (delta is unused). It reports a
        /// pending takeover finished once it is closed, and clearing the delegate lets LoadTakeover
        /// accept a new one.
        /// </summary>
        public void Synchronize(float delta)
        {
            if (takeoverDelegate != null && IsFlurryTakeoverClosed())
            {
                var info = new Dictionary<string, object>();
                info["plugin"] = this;
                takeoverDelegate.TakeoverFinished(info);
                takeoverDelegate = null;
            }
        }

        /// <summary>
        /// Flattens the dictionary into alternating key and value strings, producing twice as many
        /// entries as pairs, in the dictionary's enumeration order. A null dictionary gives an
        /// empty array. A null value throws on ToString.
        /// </summary>
        private string[] GetParamArray(Dictionary<string, object> parameters)
        {
            if (parameters == null) {
                return new string[] { };
            }
            string[] strParams = new string[parameters.Count * 2];
            int i = 0;
            foreach (KeyValuePair<string, object> entry in parameters)
            {
                strParams[i] = entry.Key;
                strParams[i + 1] = entry.Value.ToString();
                i += 2;
            }
            return strParams;
        }

        /// <summary>
        /// The banner orientation enum is passed as its integer value for the alignment argument.
        /// Because ShowFlurryBannerAds returns false, the delegate always receives FailedAds.
        /// </summary>
        public void LoadAds(Muneris.BannerAdOptions options, Muneris.BannerAdsDelegate del)
        {
            if (ShowFlurryBannerAds((int) options.orientation)) {
                del.ReceivedAds();
            } else {
                del.FailedAds();
            }
        }

        public void CloseAds()
        {
            CloseFlurryBannerAds();
            adsDelegate = null;
        }

        public void LogEvent(string name, Dictionary<string, object> parameters)
        {
            string[] strParams = this.GetParamArray(parameters);
            LogFlurryEvent(name, strParams, strParams.Length, false, false);
        }

        /// <summary>
        /// Timed flag set: marks the start of a duration event that LogEndEvent closes by name.
        /// </summary>
        public void LogStartEvent(string name, Dictionary<string, object> parameters)
        {
            string[] strParams = this.GetParamArray(parameters);
            LogFlurryEvent(name, strParams, strParams.Length, true, false);
        }

        public void LogEndEvent(string name, Dictionary<string, object> parameters)
        {
            string[] strParams = this.GetParamArray(parameters);
            LogFlurryEvent(name, strParams, strParams.Length, false, true);
        }

        public void BeginSession()
        {
            BeginFlurrySession();
        }

        public void EndSession()
        {
            EndFlurrySession();
        }
    }

    /// <summary>
    /// Opens a more-apps web page for the current device and app, either from a built-in address or
    /// from a configured template.
    /// </summary>
    public class Moreapps : Muneris.MoreAppsPlugin, Muneris.Plugin, Muneris.TakeoverPlugin
    {
        private string overrideURL;
        private bool enabled;

        public Moreapps() {}

        public void Initialize(Muneris.VariableProvider data)
        {
            // A missing "url" leaves overrideURL null. A missing "enabled" defaults to true.
            this.overrideURL = data.Get("url") != null ? data.Get("url").ToString() : null;
            this.enabled = data.Get("enabled") != null ? (bool)(LitJson.JsonData)data.Get("enabled") : true;
            if (!this.enabled) {
                Muneris.Manager.Log("Moreapps is disabled");
            }
        }

        public void Reconfigure(Muneris.VariableProvider config)
        {
            this.Initialize(config);
        }

        /// <summary>
        /// Always uses the fixed "moreapps" zone. The zone argument is otherwise unused by
        /// LoadTakeover.
        /// </summary>
        public void ShowMoreApps(Muneris.TakeoverDelegate callback)
        {
            LoadTakeover("moreapps", callback);
        }

        public bool IsEnabled()
        {
            return enabled;
        }

        /// <summary>
        /// A null callback is allowed. Failures are then silent, and the page opens without asking
        /// for confirmation. Offline devices fail before anything is displayed.
        /// </summary>
        public void LoadTakeover(string zone, Muneris.TakeoverDelegate callback)
        {
            if (!this.enabled) {
                if (callback != null) callback.TakeoverLoadFailed();
                return;
            }
            string deviceId = Muneris.NativeInterface.GetDeviceID();
            string bundleID = Muneris.Manager.GetBundleId();
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (callback != null) callback.TakeoverLoadFailed();
                return;
            }
            var info = new Dictionary<string, object>();
            info["plugin"] = this;
            if (callback == null || callback.TakeoverLoadCompleted(info))
            {
                // An empty or null override selects the built-in address, with an "/android/" or
                // "/ios/" path segment and the device and bundle IDs as query parameters.
                if (this.overrideURL == null || this.overrideURL.Length == 0) {
                    string osString = (Application.platform == RuntimePlatform.Android ? "/android/" : "/ios/");
                    Muneris.NativeInterface.DisplayURL("https://muneris.pelmevel.com/moreapps" + osString + "?device=" + deviceId + "&app=" + bundleID);
                } else {
                    // Only the "{deviceID}" placeholder is substituted, and the bundle ID is not
                    // added. Example: template "apps?d={deviceID}" with ID "abc" becomes
                    // "apps?d=abc".
                    string url = this.overrideURL.Replace("{deviceID}", deviceId);
                    Muneris.NativeInterface.DisplayURL(url);
                }
            }
        }
    }

    /// <summary>
    /// Converts a "readMessages" reply into inbox messages and signals completion back to the
    /// request with the owning Inbox plugin.
    /// </summary>
    internal class MessageRequestComplete : Muneris.RequestCallback
    {
        private Inbox plugin;
        /// <summary>
        /// Original request parameters, kept so a retry resends exactly the same query.
        /// </summary>
        private Dictionary<string, object> data;
        private Muneris.MessageRequest request;
        private int retries = 3;

        public MessageRequestComplete(Inbox plugin, Dictionary<string, object> data, Muneris.MessageRequest req)
        {
            this.plugin = plugin;
            this.request = req;
            this.data = data;
        }

        /// <summary>
        /// Each entry whose "ty" is "c" becomes a credit message carrying body.credits. Any other
        /// type becomes a text message carrying body.text. The subject comes from "subj", and the
        /// raw body is kept on the message. An empty list still calls Completed, with nothing
        /// appended.
        /// </summary>
        public void RequestComplete(WWW req, LitJson.JsonData data, LitJson.JsonData header)
        {
            LitJson.JsonData jsonMsgs = data["messages"];
            for (int i = 0; i < jsonMsgs.Count; i++)
            {
                LitJson.JsonData jsonMsg = jsonMsgs[i];
                int type = jsonMsg["ty"].ToString() == "c" ? Muneris.MessageTypes.MUNERIS_MESSAGE_CREDIT : Muneris.MessageTypes.MUNERIS_MESSAGE_TEXT;
                int reward = type == Muneris.MessageTypes.MUNERIS_MESSAGE_CREDIT ? (int)jsonMsg["body"]["credits"] : 0;
                string text = type == Muneris.MessageTypes.MUNERIS_MESSAGE_TEXT ? jsonMsg["body"]["text"].ToString() : string.Empty;
                request.Append(new Muneris.MunerisMessage(jsonMsg["id"].ToString(), type, jsonMsg["body"], jsonMsg["subj"].ToString(), text, reward));
            }
            Debug.Log("Muneris inbox download request completed successfully");
            request.Completed(plugin);
        }

        /// <summary>
        /// Resubmits with this same instance, so the counter caps retries at three. After they are
        /// used up, Completed is never called for this request.
        /// </summary>
        public void RequestError(WWW req)
        {
            Muneris.Manager.Log("Error downloading muneris inbox: " + req.error);
            if (retries > 0) {
                Muneris.Manager.Request("readMessages", data, this);
                retries--;
            }
        }

    }
}

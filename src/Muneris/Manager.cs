using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using LitJson;
using MunerisPlugin;

namespace Muneris {
    /// <summary>
    /// The game's way into Muneris. Initialize registers the plug-ins and sets each up with its
    /// section of the configuration (muneris.json beside the program, updated later by the
    /// server's envars); the other calls go to the plug-ins that are set up. Answers from the
    /// server and the store come in through Synchronize, called every frame.
    /// </summary>
    public class Manager {
        /// <summary>
        /// The address of the Muneris server that Request posts to.
        /// </summary>
        public static string ServerURL;

        private const string Version = "2.0";
        private static readonly string ConfigFile = Path.Combine(AppContext.BaseDirectory, "muneris.json");
        private static Manager singleton;

        private InitializeInfo info = new InitializeInfo();
        private VariableProvider config;
        private List<KeyValuePair<string, Plugin>> registered = new List<KeyValuePair<string, Plugin>>();
        private List<Plugin> plugins = new List<Plugin>();
        private List<PendingRequest> requests = new List<PendingRequest>();
        private List<Action> storeAnswers = new List<Action>();

        private class PendingRequest {
            public WWW www;
            public RequestCallback callback;
        }

        /// <summary>
        /// The delegate used when the caller gives none: the takeover is shown, and nobody is
        /// told how it went.
        /// </summary>
        private class ShowWithoutAsking : TakeoverDelegate {
            public void TakeoverLoadFailed() {
            }

            public bool TakeoverLoadCompleted(Dictionary<string, object> info) {
                return true;
            }

            public void TakeoverFinished(Dictionary<string, object> info) {
            }
        }

        public static Manager GetSingleton() {
            if (singleton == null) {
                singleton = new Manager();
            }
            return singleton;
        }

        /// <summary>
        /// Starts Muneris anew: reads the configuration, registers Flurry, Moreapps, Envars and
        /// Inbox under their sections ("flurry", "moreapps", "envars", "inbox"), sets up those
        /// whose section exists and begins the session.
        /// </summary>
        public static void Initialize(InitializeInfo info) {
            singleton = new Manager();
            singleton.info = info;
            singleton.config = new VariableProvider(JsonMapper.ToObject(File.ReadAllText(ConfigFile)));
            singleton.registered.Add(new KeyValuePair<string, Plugin>("flurry", new Flurry()));
            singleton.registered.Add(new KeyValuePair<string, Plugin>("moreapps", new Moreapps()));
            singleton.registered.Add(new KeyValuePair<string, Plugin>("envars", new Envars(singleton.config)));
            singleton.registered.Add(new KeyValuePair<string, Plugin>("inbox", new Inbox()));
            ReconfigurePlugins();
            BeginSession();
        }

        /// <summary>
        /// Sets up each registered plug-in whose section now exists, and reconfigures those set up
        /// before with their section as it is now.
        /// </summary>
        public static void ReconfigurePlugins() {
            Manager mgr = GetSingleton();
            foreach (KeyValuePair<string, Plugin> entry in mgr.registered) {
                JsonData section = (JsonData) mgr.config.Get(entry.Key);
                if (section == null) continue;
                if (mgr.plugins.Contains(entry.Value)) {
                    entry.Value.Reconfigure(new VariableProvider(section));
                } else {
                    entry.Value.Initialize(new VariableProvider(section));
                    mgr.plugins.Add(entry.Value);
                }
            }
        }

        /// <summary>
        /// Polls the plug-ins that need it, then delivers the server answers and store answers
        /// that have come in.
        /// </summary>
        public static void Synchronize() {
            Manager mgr = GetSingleton();
            foreach (Plugin plugin in mgr.plugins.ToArray()) {
                SynchronizePlugin sync = plugin as SynchronizePlugin;
                if (sync != null) sync.Synchronize(Time.deltaTime);
            }
            foreach (PendingRequest request in mgr.requests.ToArray()) {
                if (!request.www.isDone) continue;
                mgr.requests.Remove(request);
                if (request.www.error != null) {
                    request.callback.RequestError(request.www);
                } else {
                    JsonData answer = JsonMapper.ToObject(request.www.text);
                    request.callback.RequestComplete(request.www, answer["data"], answer["header"]);
                }
            }
            Action[] answers = mgr.storeAnswers.ToArray();
            mgr.storeAnswers.Clear();
            foreach (Action answer in answers) {
                answer();
            }
        }

        public static void Request(string method, RequestCallback callback) {
            Request(method, new Dictionary<string, object>(), callback);
        }

        /// <summary>
        /// Posts {"method", "header", "data"} to the server; the answer, {"header", "data"}, or the
        /// failed WWW goes to the callback in a later Synchronize.
        /// </summary>
        public static void Request(string method, Dictionary<string, object> data, RequestCallback callback) {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body["method"] = method;
            body["header"] = JSONHeader.BuildHeader();
            body["data"] = data;
            WWW www = new WWW(ServerURL, Encoding.UTF8.GetBytes(JsonMapper.ToJson(body)));
            GetSingleton().requests.Add(new PendingRequest { www = www, callback = callback });
        }

        /// <summary>
        /// Logged only when Initialize was asked for debug.
        /// </summary>
        public static void Log(string message) {
            if (GetSingleton().info.debug) {
                Debug.Log("Muneris: " + message);
            }
        }

        public static void LogError(string message) {
            Debug.LogError("Muneris: " + message);
        }

        public static string GetBundleId() {
            return GetSingleton().info.bundleId;
        }

        public static string GetApplicationVersion() {
            return GetSingleton().info.appVersion;
        }

        public static string GetVersion() {
            return Version;
        }

        public static void LogEvent(string name) {
            LogEvent(name, null);
        }

        public static void LogEvent(string name, Dictionary<string, object> parameters) {
            foreach (Plugin plugin in GetSingleton().plugins) {
                AnalyticsPlugin analytics = plugin as AnalyticsPlugin;
                if (analytics != null) analytics.LogEvent(name, parameters);
            }
        }

        public static void BeginSession() {
            foreach (Plugin plugin in GetSingleton().plugins) {
                SessionPlugin session = plugin as SessionPlugin;
                if (session != null) session.BeginSession();
            }
        }

        public static void EndSession() {
            foreach (Plugin plugin in GetSingleton().plugins) {
                SessionPlugin session = plugin as SessionPlugin;
                if (session != null) session.EndSession();
            }
        }

        /// <summary>
        /// With ads off, banners close and LoadTakeover shows nothing.
        /// </summary>
        public static void SetAdsEnabled(bool enabled) {
            GetSingleton().info.adsEnabled = enabled;
            if (enabled) return;
            foreach (Plugin plugin in GetSingleton().plugins) {
                BannerAdsPlugin banners = plugin as BannerAdsPlugin;
                if (banners != null) banners.CloseAds();
            }
        }

        public static void LoadTakeover(string zone, TakeoverDelegate callback) {
            LoadTakeover(zone, callback, null);
        }

        /// <summary>
        /// A takeover ad in the zone, unless ads are off. No takeover plug-in here takes
        /// parameters. A null callback shows the takeover without telling anyone how it went.
        /// </summary>
        public static void LoadTakeover(string zone, TakeoverDelegate callback, Dictionary<string, object> parameters) {
            if (callback == null) callback = new ShowWithoutAsking();
            if (!GetSingleton().info.adsEnabled) {
                callback.TakeoverLoadFailed();
                return;
            }
            ShowTakeover(zone, callback);
        }

        /// <summary>
        /// The offer wall the player asked for, so it is shown with ads off too.
        /// </summary>
        public static void ShowMediationOffers(string zone, TakeoverDelegate callback) {
            ShowTakeover(zone, callback == null ? new ShowWithoutAsking() : callback);
        }

        /// <summary>
        /// The first takeover plug-in set up, other than the more-apps page (which has its own
        /// call), gets the zone.
        /// </summary>
        private static void ShowTakeover(string zone, TakeoverDelegate callback) {
            foreach (Plugin plugin in GetSingleton().plugins) {
                TakeoverPlugin takeover = plugin as TakeoverPlugin;
                if (takeover != null && !(plugin is MoreAppsPlugin)) {
                    takeover.LoadTakeover(zone, callback);
                    return;
                }
            }
            callback.TakeoverLoadFailed();
        }

        public static bool IsMoreAppsEnabled() {
            MoreAppsPlugin moreApps = GetMoreApps();
            return moreApps != null && moreApps.IsEnabled();
        }

        public static void ShowMoreApps(TakeoverDelegate callback) {
            if (callback == null) callback = new ShowWithoutAsking();
            MoreAppsPlugin moreApps = GetMoreApps();
            if (moreApps == null) {
                callback.TakeoverLoadFailed();
                return;
            }
            moreApps.ShowMoreApps(callback);
        }

        private static MoreAppsPlugin GetMoreApps() {
            foreach (Plugin plugin in GetSingleton().plugins) {
                MoreAppsPlugin moreApps = plugin as MoreAppsPlugin;
                if (moreApps != null) return moreApps;
            }
            return null;
        }

        /// <summary>
        /// Asks every message plug-in set up. Messages a plug-in appends at once go to the
        /// delegate before this returns, the others when the plug-in completes.
        /// </summary>
        public static void GetMessages(MessageDelegate del, GetMessageOptions options) {
            MessageRequest request = new MessageRequest(del, options);
            foreach (Plugin plugin in GetSingleton().plugins) {
                MessagePlugin inbox = plugin as MessagePlugin;
                if (inbox != null) inbox.RequestMessages(request);
            }
            request.Deliver();
        }

        /// <summary>
        /// The offers the ad network has for this device now.
        /// </summary>
        public static int GetOfferCount() {
            return AdNetwork.GetOfferCount();
        }

        /// <summary>
        /// Asks the store; its answer reaches the delegate in the next Synchronize.
        /// </summary>
        public static void PurchaseItem(string sku, PurchaseDelegate callback) {
            if (AppStore.Purchase(sku)) {
                GetSingleton().storeAnswers.Add(() => callback.PurchaseSucceeded(sku));
            } else {
                GetSingleton().storeAnswers.Add(() => callback.PurchaseFailed("The purchase of " + sku + " was not paid"));
            }
        }
    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Muneris {
    /// <summary>
    /// A plug-in the Manager registers. Initialize runs once its section of the configuration
    /// exists; Reconfigure runs with the section again after the envars changed it.
    /// </summary>
    public interface Plugin {
        void Initialize(VariableProvider data);
        void Reconfigure(VariableProvider config);
    }

    public interface AnalyticsPlugin {
        void LogEvent(string name, Dictionary<string, object> parameters);
        void LogStartEvent(string name, Dictionary<string, object> parameters);
        void LogEndEvent(string name, Dictionary<string, object> parameters);
    }

    public interface BannerAdsPlugin {
        void LoadAds(BannerAdOptions options, BannerAdsDelegate del);
        void CloseAds();
    }

    /// <summary>
    /// Appends its messages to the request, and calls Completed if its messages come in later.
    /// </summary>
    public interface MessagePlugin {
        void RequestMessages(MessageRequest inbox);
        void MarkUnread(ReadOnlyCollection<Message> messages);
    }

    /// <summary>
    /// Polled by Manager.Synchronize with the frame's time.
    /// </summary>
    public interface SynchronizePlugin {
        void Synchronize(float delta);
    }

    public interface SessionPlugin {
        void BeginSession();
        void EndSession();
    }

    public interface TakeoverPlugin {
        void LoadTakeover(string zone, TakeoverDelegate callback);
    }

    public interface MoreAppsPlugin {
        void ShowMoreApps(TakeoverDelegate callback);
        bool IsEnabled();
    }
}

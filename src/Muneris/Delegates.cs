using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Muneris {
    /// <summary>
    /// Told how a takeover went. TakeoverLoadCompleted decides whether it is shown; info["plugin"]
    /// is the plug-in showing it.
    /// </summary>
    public interface TakeoverDelegate {
        void TakeoverLoadFailed();
        bool TakeoverLoadCompleted(Dictionary<string, object> info);
        void TakeoverFinished(Dictionary<string, object> info);
    }

    public interface BannerAdsDelegate {
        void ReceivedAds();
        void FailedAds();
    }

    /// <summary>
    /// The answer to Manager.Request, delivered by Manager.Synchronize: the answer's data and
    /// header, or the failed WWW.
    /// </summary>
    public interface RequestCallback {
        void RequestComplete(WWW req, LitJson.JsonData data, LitJson.JsonData header);
        void RequestError(WWW req);
    }

    /// <summary>
    /// Told the store's answer to Manager.PurchaseItem.
    /// </summary>
    public interface PurchaseDelegate {
        void PurchaseSucceeded(object productId);
        void PurchaseFailed(object error);
    }

    /// <summary>
    /// Gets the messages of a Manager.GetMessages call, one batch for each plug-in that answers.
    /// </summary>
    public interface MessageDelegate {
        void MessagesReceived(ReadOnlyCollection<Message> messages);
    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Muneris {
    /// <summary>
    /// The game's takeover delegate: it shows every takeover it is offered, and raises
    /// onFeaturedAppClosed when the takeover is over. A takeover that failed to load showed
    /// nothing, so it is over too.
    /// </summary>
    public class TakeoverImpl : TakeoverDelegate {
        public delegate void TakeoverFinishedBridgeToJs();

        public static event TakeoverFinishedBridgeToJs onFeaturedAppClosed;

        public void TakeoverLoadFailed() {
            Manager.Log("Takeover failed to load");
            Closed();
        }

        public bool TakeoverLoadCompleted(Dictionary<string, object> info) {
            return true;
        }

        public void TakeoverFinished(Dictionary<string, object> info) {
            Closed();
        }

        private static void Closed() {
            if (onFeaturedAppClosed != null) {
                onFeaturedAppClosed();
            }
        }
    }

    /// <summary>
    /// The game's message delegate: raises onMessageReceived for each message.
    /// </summary>
    public class MessageImpl : MessageDelegate {
        public delegate void MessageReceivedBridgeToJs(Message message);

        public static event MessageReceivedBridgeToJs onMessageReceived;

        public void MessagesReceived(ReadOnlyCollection<Message> messages) {
            foreach (Message message in messages) {
                if (onMessageReceived != null) {
                    onMessageReceived(message);
                }
            }
        }
    }
}

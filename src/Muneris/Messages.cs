using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Muneris {
    /// <summary>
    /// A message from a plug-in's inbox: its type (MessageTypes) and the points it credits.
    /// </summary>
    public interface Message {
        int GetMessageType();
        int GetPoints();
    }

    public class MunerisMessage : Message {
        private string id;
        private int type;
        private LitJson.JsonData body;
        private string subject;
        private string text;
        private int points;

        /// <summary>
        /// A credit message, whose subject names the currency.
        /// </summary>
        public MunerisMessage(string id, int type, LitJson.JsonData body, string subject, int points)
            : this(id, type, body, subject, string.Empty, points) {
        }

        public MunerisMessage(string id, int type, LitJson.JsonData body, string subject, string text, int points) {
            this.id = id;
            this.type = type;
            this.body = body;
            this.subject = subject;
            this.text = text;
            this.points = points;
        }

        public int GetMessageType() {
            return type;
        }

        public int GetPoints() {
            return points;
        }
    }

    /// <summary>
    /// One Manager.GetMessages call. Plug-ins append their messages, which are kept when their
    /// type is among options.types and fewer than options.maxCount (-1: no limit) were kept.
    /// Completed hands what a plug-in appended to the delegate; Manager hands on what the
    /// plug-ins appended at once, as some never call Completed.
    /// </summary>
    public class MessageRequest {
        public readonly GetMessageOptions options;
        private MessageDelegate del;
        private List<Message> pending = new List<Message>();
        private int kept = 0;

        public MessageRequest(MessageDelegate del, GetMessageOptions options) {
            this.del = del;
            this.options = options;
        }

        public void Append(Message message) {
            if ((message.GetMessageType() & options.types) == 0) {
                return;
            }
            if (options.maxCount >= 0 && kept >= options.maxCount) {
                return;
            }
            kept++;
            pending.Add(message);
        }

        public void Completed(MessagePlugin plugin) {
            Manager.Log("Messages from " + plugin.GetType().Name + " are in");
            Deliver();
        }

        internal void Deliver() {
            if (pending.Count == 0) {
                return;
            }
            ReadOnlyCollection<Message> messages = pending.AsReadOnly();
            pending = new List<Message>();
            del.MessagesReceived(messages);
        }
    }
}

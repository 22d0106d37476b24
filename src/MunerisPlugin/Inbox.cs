using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MunerisPlugin
{
    /// <summary>
    /// The Muneris server's inbox: RequestMessages asks the server for the messages of the
    /// request's types, at most its maxCount (-1: all), and the server hands each out once.
    /// </summary>
    public class Inbox : Muneris.MessagePlugin, Muneris.Plugin
    {
        public void Initialize(Muneris.VariableProvider data)
        {
        }

        public void Reconfigure(Muneris.VariableProvider config)
        {
        }

        public void RequestMessages(Muneris.MessageRequest inbox)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["types"] = inbox.options.types;
            data["maxCount"] = inbox.options.maxCount;
            Muneris.Manager.Request("readMessages", data, new MessageRequestComplete(this, data, inbox));
        }

        /// <summary>
        /// A message the server handed out is read for good.
        /// </summary>
        public void MarkUnread(ReadOnlyCollection<Muneris.Message> messages)
        {
        }
    }
}

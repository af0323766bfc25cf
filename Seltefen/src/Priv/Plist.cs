/*
 * Batch of parameter writes: Add collects name = value pairs, Execute writes them. The values are
 * encoded into a copy of their message's data to find the messages they change; the values of each
 * changed message then go to the unit through the communication engine when one is connected, or
 * else the copy replaces the message's data, and its parameters notify the change. The batch is
 * then cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Models;

namespace Seltefen.Priv
{
    public class Plist
    {
        private readonly List<KeyValuePair<string, object>> pending = new List<KeyValuePair<string, object>>();

        /// <summary>Queues a value for a parameter; a later Add of the same name replaces it.</summary>
        public void Add(string parameterName, object value)
        {
            lock (pending)
            {
                pending.RemoveAll(x => x.Key == parameterName);
                pending.Add(new KeyValuePair<string, object>(parameterName, value));
            }
        }

        /// <param name="forceWrite">write a message even when the values do not change its data</param>
        /// <param name="waitForCompletion">return only when the unit has answered</param>
        /// <param name="readBack">read the messages again from the unit after writing</param>
        public void Execute(bool forceWrite = false, bool waitForCompletion = false, bool readBack = false)
        {
            List<KeyValuePair<MessageParameter, object>> items;
            lock (pending)
            {
                items = pending.Select(x => new KeyValuePair<MessageParameter, object>(Dispaccio.Instance.GetMessageParameter(x.Key), x.Value))
                               .Where(x => x.Key != null).ToList();
                pending.Clear();
            }
            List<Message> written = Write(items, forceWrite, waitForCompletion);
            if (readBack)
                foreach (Message m in written)
                    Dispaccio.Instance.MotoreComunicazione?.RichiestaAggiornamentoMessaggio(m.CodMessage, true);
        }

        /// <summary>Writes the values, grouped by message; returns the messages written.</summary>
        internal static List<Message> Write(IEnumerable<KeyValuePair<MessageParameter, object>> items, bool forceWrite, bool waitForCompletion)
        {
            List<Message> written = new List<Message>();
            foreach (IGrouping<Message, KeyValuePair<MessageParameter, object>> g in items.GroupBy(x => x.Key.Message))
            {
                byte[] data = (byte[])g.Key.LastRead.Clone();
                foreach (KeyValuePair<MessageParameter, object> item in g)
                    item.Key.Encode(data, item.Value);
                if (!forceWrite && data.SequenceEqual(g.Key.LastRead))
                    continue;
                written.Add(g.Key);
                MotoreComunicazione engine = Dispaccio.Instance.MotoreComunicazione;
                if (engine != null && engine.IsConnected)
                {
                    engine.WriteMessage(g.Key, g.ToList(), waitForCompletion);
                }
                else
                {
                    g.Key.LastRead = data;
                    Dispaccio.Instance.MessageUpdated(g.Key);
                }
            }
            return written;
        }
    }
}

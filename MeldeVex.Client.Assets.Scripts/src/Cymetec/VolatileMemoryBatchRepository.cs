/*
 * Keeps serialized event batches in a dictionary keyed by a generated id, so they are lost when
 * the process ends. Persist serializes with MessagePack and stores the bytes, Get returns them or
 * null, Delete removes them, and PersistedBatches lists the current ids.
 */
using System;
using System.Collections.Generic;
using Cymetec.Platform.MessagePack;

namespace Cymetec
{
    /// <summary>
    /// Keeps event batches in memory only; nothing survives a restart.
    /// </summary>
    public class VolatileMemoryBatchRepository : IEventBatchRepository
    {
        private Dictionary<string, byte[]> persistedBatches = new Dictionary<string, byte[]>();

        public Action OnPersisted { get; set; }

        public Action OnDeleted { get; set; }

        public string Persist(EventBatch batch)
        {
            // The "N" format gives 32 hex digits with no hyphens.
            string id = Guid.NewGuid().ToString("N");
            byte[] bytes = MsgPackSerializer.SerializeObject(batch);

            persistedBatches[id] = bytes;

            if (OnPersisted != null)
            {
                OnPersisted();
            }

            return id;
        }

        public void Delete(string id)
        {
            if (id != null)
            {
                // OnDeleted still fires when the id was not stored.
                persistedBatches.Remove(id);

                if (OnDeleted != null)
                {
                    OnDeleted();
                }
            }
        }

        public IEnumerable<string> PersistedBatches
        {
            get
            {
                // Copying the keys into a list lets callers delete batches while iterating, which
                // would otherwise throw InvalidOperationException.
                foreach (string key in new List<string>(persistedBatches.Keys))
                {
                    yield return key;
                }
            }
        }

        public byte[] Get(string id)
        {
            byte[] bytes = null;
            // An unknown id leaves bytes null; a null id makes TryGetValue throw
            // ArgumentNullException.
            persistedBatches.TryGetValue(id, out bytes);
            return bytes;
        }
    }
}

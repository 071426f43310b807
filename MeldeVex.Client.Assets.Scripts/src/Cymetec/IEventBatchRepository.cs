using System;
using System.Collections.Generic;

namespace Cymetec
{
    /// <summary>
    /// Repository housing EventBatches that needs to be sent out to the backend
    /// </summary>
    public interface IEventBatchRepository
    {
        string Persist(EventBatch batch);

        void Delete(string id);

        IEnumerable<string> PersistedBatches { get; }

        byte[] Get(string id);

        /// <summary>
        /// A settable Action, so assigning it replaces any handler already set rather than adding
        /// one.
        /// </summary>
        Action OnPersisted { get; set; }

        Action OnDeleted { get; set; }
    }

}

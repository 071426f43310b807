using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cymetec
{
    /// <summary>
    /// Base class for managing event batches persisted as files.
    /// </summary>
    public abstract class FileBasedEventBatchRepository : IEventBatchRepository
    {
        /// <summary>
        /// Maximum number of persisted batch files to keep on disk.
        /// </summary>
        public const int MaximumPersistedBatches = 100;

        /// <summary>
        /// The extension that a persisted event batch must end in.
        /// </summary>
        protected const string batchExtension = ".batch";

        /// <summary>
        /// The file extension for an event batch while it is being written.
        /// </summary>
        protected const string pendingBatchExtension = ".pendingbatch";

        protected string docPath;
        private int numberOfBatches;
        private string dirSeparator;

        private bool canPersist;

        /// <summary>
        /// Creates the storage folder if needed and deletes any existing .batch file over 100 KB,
        /// or whose size can't be read. Any failure here leaves persistence off rather than
        /// throwing.
        /// </summary>
        public FileBasedEventBatchRepository()
        {
            canPersist = true;

            string persistencePath = DocumentPath;

            if (string.IsNullOrEmpty(persistencePath))
            {
                // With no path, every method turns into a no-op or returns null/empty.
                canPersist = false;
            }
            else if (!Directory.Exists(persistencePath))
            {
                try
                {
                    Directory.CreateDirectory(persistencePath);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Unable to create persistence folder at " + persistencePath + ": " + e.Message);
                    canPersist = false;
                }
            }

            if (canPersist)
            {
                // Kept as a string for the Contains/LastIndexOf calls in PersistedBatches.
                dirSeparator = string.Empty + Path.DirectorySeparatorChar;

                // Only finished .batch files are counted; leftover .pendingbatch files are not.
                string[] filenames = Directory.GetFiles(DocumentPath, "*" + batchExtension);
                numberOfBatches = filenames.Length;

                foreach (string filename in filenames)
                {
                    bool isValidFile = true;

                    try
                    {
                        FileInfo info = new FileInfo(filename);
                        // 102400 = 100 × 1024 bytes.
                        isValidFile = info.Length <= 102400; // 100KB should be more than enough
                    }
                    catch (Exception)
                    {
                        isValidFile = false;
                    }

                    if (!isValidFile)
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("Failed to delete invalid batch file [" + filename + "]: " + e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called on the calling thread once the batch has been successfully persisted.
        /// </summary>
        public Action OnPersisted { get; set; }

        /// <summary>
        /// Called on the calling thread once the batch has been successfully deleted.
        /// </summary>
        public Action OnDeleted { get; set; }

        /// <summary>
        /// Persist an event batch.
        /// </summary>
        /// <param name="batch">The event batch to persist.</param>
        /// <returns>The identifier of the persisted batch.</returns>
        public string Persist(EventBatch batch)
        {
            string id = null;

            // Once the cap of 100 is reached, nothing is written and null is returned.
            if (numberOfBatches < MaximumPersistedBatches)
            {
                // "N" gives 32 hex digits with no hyphens, so the id can be used directly as a
                // file name.
                id = Guid.NewGuid().ToString("N");

                if (canPersist)
                {
                    byte[] bytes = batch.Serialize();

                    try
                    {
                        string pendingBatchFilename = Path.Combine(DocumentPath, id + pendingBatchExtension);
                        // Writing under the pending extension and then renaming means the *.batch
                        // scans never pick up a half-written file.
                        File.WriteAllBytes(pendingBatchFilename, bytes);
                        File.Move(pendingBatchFilename, Path.Combine(DocumentPath, id + batchExtension));

                        // Incremented only after the rename succeeds, so a failed write doesn't
                        // use up a slot.
                        ++numberOfBatches;

                        if (OnPersisted != null)
                        {
                            OnPersisted();
                        }
                    }
                    catch (IOException e)
                    {
                        Debug.LogWarning("Unable to persist event batch because the disk is full or no longer writable: " + e.Message);
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Deletes a persisted event batch.
        /// </summary>
        /// <param name="id">The identifier of the persisted batch to delete.</param>
        public void Delete(string id)
        {
            // A null id, which Persist returns when full, is ignored.
            if ((id != null) && canPersist)
            {
                string filename = Path.Combine(DocumentPath, id + batchExtension);

                // Deleting a missing or already-deleted id changes neither the count nor fires
                // OnDeleted.
                if (File.Exists(filename))
                {
                    File.Delete(filename);

                    --numberOfBatches;

                    if (OnDeleted != null)
                    {
                        OnDeleted();
                    }
                }
            }
        }

        /// <summary>
        /// The identifiers of all the persisted event batches.
        /// </summary>
        /// <value>The identifiers of all the persisted event batches.</value>
        public IEnumerable<string> PersistedBatches
        {
            get
            {
                if (canPersist)
                {
                    // The folder is listed when enumeration starts, not when the property is read.
                    string[] filenames = Directory.GetFiles(DocumentPath, "*" + batchExtension);

                    foreach (string filename in filenames)
                    {
                        // Turns "<folder>/abc.batch" into "abc", the same id that Persist
                        // returned.
                        string id = filename.Replace(batchExtension, string.Empty);

                        if (id.Contains(dirSeparator))
                        {
                            id = id.Substring(id.LastIndexOf(dirSeparator) + 1);
                        }

                        yield return id;
                    }
                }
            }
        }

        /// <summary>
        /// Loads a previously persisted event batch.
        /// </summary>
        /// <param name="id">The identifier of the persisted event batch.</param>
        /// <returns><c>null</c> if the event batch with identifier <c>id</c> is unknown or can no longer be loaded from storage.</returns>
        public byte[] Get(string id)
        {
            byte[] bytes = null;

            if (canPersist)
            {
                string filename = Path.Combine(DocumentPath, id + batchExtension);

                if (File.Exists(filename))
                {
                    try
                    {
                        bytes = File.ReadAllBytes(filename);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Failed to load raw saved batch id [" + id + "]: " + e);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// The path where persisted event batches are stored on device.
        /// </summary>
        /// <value>The path where persisted event batches are stored on device.</value>
        protected string DocumentPath
        {
            get
            {
                // Cached after the first read, so Application.persistentDataPath is queried once.
                if (docPath == null)
                {
                    docPath = Application.persistentDataPath;
                }
                return docPath;
            }
        }
    }
}

using System;
using TorneVik.Client.Services;

namespace TorneVik.Common.Timing
{
    /// <summary>
    /// This structure will attempt to estimate true UTC.Now even if System.DateTime.UtcNow
    /// returns an unreliable time on the device.  The logic doesn't try to be super accurate,
    /// but return values that will at least be in the same time zone, with max error of client
    /// clock drift since the last server data refresh.
    /// </summary>
    internal struct ServerDateTime
    {

        /// <summary>
        /// Both times are fixed at construction, so UtcNow moves only by how much the device clock
        /// has moved since then.
        /// </summary>
        private readonly DateTime _serverTimeUtc;
        private readonly DateTime _clientTimeUtc;

        /// <summary>
        /// The parameter values are intentionally never publicly accesible so that
        /// serving up unreliable system values can be avoided - the only allowed property
        /// is UtcNow
        /// </summary>
        /// <param name="serverTimeUtc">What was the UTC time value optained from last server request.</param>
        public ServerDateTime(DateTime serverTimeUtc)
        {
            _serverTimeUtc = serverTimeUtc;
            _clientTimeUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// The usable value of this struct that returns a value representing an informed
        /// estimation of what the current UTC time is.
        /// </summary>
        public DateTime UtcNow => _serverTimeUtc + (DateTime.UtcNow - _clientTimeUtc);

        #region implicit conversion helpers

        /// <summary>
        /// Allows implicit creation of the structure
        /// from a simple DateTime.
        /// </summary>
        /// <param name="value">The value from server for what the current UTC time is.</param>
        /// <returns>A structure that only returns data through its "UtcNow" property.</returns>
        public static implicit operator ServerDateTime(DateTime value)
        {
            // A new device reference time is taken at each conversion.
            return new ServerDateTime(value);
        }

        /// <summary>
        /// Allows implicitly setting a DateTime to what this structure
        /// thinks is UTC.Now.
        /// </summary>
        /// <param name="value">The structure holding what we believe is the current UTC time.</param>
        public static implicit operator DateTime(ServerDateTime value)
        {
            return value.UtcNow;
        }

        #endregion
    }
}

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using MeldeVex.Common.Extensions;

    /// <summary>
    /// Contains extension functions for ObjectDumpers
    /// </summary>
    public static class ObjectDumperExtensions
    {
        /// <summary>
        /// Dumps the given object to string. Allow for an optional message. 
        /// </summary>
        /// <param name="obj">Object to dump.</param>
        /// <param name="message">Optional message to that will be prepended to the dump string.</param>
        public static string DumpToString(this object obj, string message = null)
        {
            //Dump the object
            var dumpString = ObjectDumper.Dump(obj);

            //Add an optional message
            if (!message.NullOrEmpty())
                dumpString = message + ": " + dumpString;

            //Return the final string
            return dumpString;
        }

    }    // class ObjectDumperExtensions 
}    // namespace MeldeVex.Client.Assets.Scripts.Utilities 

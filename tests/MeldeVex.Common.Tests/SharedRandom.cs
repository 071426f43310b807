using System;
using TorneVik.Common;

namespace MeldeVex.Common.Tests
{
    /// <summary>
    /// The game registers its IRandom at start; masked amounts (Slice, Prize) need one.
    /// </summary>
    public class SharedRandom : IRandom
    {
        public Random Random { get; } = new Random(7);

        public static void Register()
        {
            CommonServiceFactory.Register<IRandom>(new SharedRandom());
        }
    }
}

using System;
using System.Collections.Generic;

namespace MeldeVex.Common.Tests
{
    /// <summary>
    /// A Random whose Next(min, max) draws come from a fixed list, so each branch can be chosen.
    /// </summary>
    public class ScriptedRandom : Random
    {
        private readonly Queue<int> _draws;

        public ScriptedRandom(params int[] draws)
        {
            _draws = new Queue<int>(draws);
        }

        public override int Next(int minValue, int maxValue)
        {
            return _draws.Dequeue();
        }
    }
}

/*
 * Event arguments carrying one read-only flag, AllowEndShowBeforeOutro, fixed at construction
 * because its setter is private.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    public class BaseRoundEventArgs : EventArgs
    {
        public BaseRoundEventArgs(bool allowEndShowBeforeOutro)
        {
            AllowEndShowBeforeOutro = allowEndShowBeforeOutro;
        }

        public bool AllowEndShowBeforeOutro { get; private set; }
    }
}

/*
 * Event arguments carrying the index of a tapped location on the world tour map, set only by the
 * constructor.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class WorldTourMenuMapLocationTappedEventArgs : EventArgs
    {
        public WorldTourMenuMapLocationTappedEventArgs(int locationIndex):base()
        {
            LocationIndex = locationIndex;
        }

        public int LocationIndex { get; private set; }
    }
}

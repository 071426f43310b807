/*
 * One prize-plan cell in a list. Depth reads and writes the cell's UIPanel depth. The Commodity
 * and Buff setters write the item's name into the title and pass the item to the optional icon
 * cell. Title sets only the text.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanCell : MonoBehaviour
    {
        #region Unity Inspector Variables
        [SerializeField] private UIPanel _panel;
        [SerializeField] private UILabel _title;
        [SerializeField] private CraftingPrizePlanIconCell _prizePlanIcon;
        #endregion

        #region Properties
        public int Depth
        {
            // Without a panel, Depth reads as 0 and writes are ignored.
            get { return _panel == null ? 0 : _panel.depth; }
            set
            {
                if(_panel != null)
                {
                    _panel.depth = value;
                }
            }
        }

        public WheelCommodity Commodity
        {
            set
            {
                // value is dereferenced for its Name, so assigning null throws.
                _title.SafeSetText(value.Name);
                // The icon cell is optional; without it only the title changes.
                if(_prizePlanIcon != null)
                {
                    _prizePlanIcon.SetIcon(value);
                }
            }
        }

        public BuffCommodity Buff
        {
            set
            {
                // The same flow as Commodity, routed to the buff overload of SetIcon.
                _title.SafeSetText(value.Name);
                if(_prizePlanIcon != null)
                {
                    _prizePlanIcon.SetIcon(value);
                }
            }
        }

        public string Title
        {
            set
            {
                _title.SafeSetText(value);
            }
        }
        #endregion
    }
}

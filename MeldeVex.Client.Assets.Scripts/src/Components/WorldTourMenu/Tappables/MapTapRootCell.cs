/*
 * On Awake, walks this object's transform tree and turns specially named objects into reaction
 * cells. For a recognised name, the object's colliders are registered, and each command parsed
 * from the name adds a ReactionCell component configured by the factory. Only successfully
 * initialised cells are kept. A tap-up on a registered collider is claimed, and ReactToTap then
 * forwards the tap to the kept cells in the order they were found.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables {
    public class MapTapRootCell : MonoBehaviour {
        private void Awake() {
            ReactionCells = new List<ReactionCell>();
            Colliders = new Dictionary<Collider, bool>();
            // Both collections must exist before the walk, which fills them. The walk starts at
            // this object itself, so its own name is checked too.
            HandleChild(transform);
        }

        /// <summary>
        /// Used as a set: the value is always true, and only key membership is read.
        /// </summary>
        private Dictionary<Collider, bool> Colliders {
            get; set;
        }

        private List<ReactionCell> ReactionCells {
            get; set;
        }

        private bool OwnsCollider(Collider col) {
            return Colliders.ContainsKey(col);
        }

        public bool ClaimsTapReaction(ColliderTappedArgs args) {
            return args.TapType == ColliderTapType.TapUp && OwnsCollider(args.Collider);
        }

        [EditorButton]
        public void ReactToTap(ColliderTappedArgs args = null) {
            foreach (var reactionCell in ReactionCells) {
                reactionCell.OnTap(args);
            }
        }

        private void HandleChild(Transform trans) {
            var parseSubCells = true;
            // Names are lowercased before matching and parsing, so capitalisation in the hierarchy
            // makes no difference.
            var name = trans.name.ToLower();
            if (MapTapCellFactory.IsMapTapObject(name)) {
                foreach (var col in trans.GetComponents<Collider>()) {
                    Colliders[col] = true;
                }

                var parser = new MapTapObjectParser();
                var isSuccessfulParse = parser.ParseObjectName(name);
                // A failed parse is only logged, and any commands the parser did collect are still
                // processed below.
                if (!isSuccessfulParse) {
                    Debug.LogError("Error parsing object name: " + name, this);
                }

                foreach (var mapTapCommandParser in parser.Commands) {
                    ReactionCellConfig reactionCellConfig;
                    var commandName = mapTapCommandParser.CommandName;
                    var isValidCommand = MapTapCellFactory.TryGetCellConfigForCommand(
                            commandName, out reactionCellConfig);

                    if (!isValidCommand) {
                        continue;
                    }

                    var cellType = reactionCellConfig.CellType;
                    // The component stays on the object even if InitCell fails afterwards. Only
                    // initialised cells are added to the list and receive taps.
                    var cell = trans.gameObject.AddComponent(cellType) as ReactionCell;

                    if (cell != null) {
                        var isSuccessfullyInitializedCell = reactionCellConfig.InitCell(
                                cell, mapTapCommandParser.Arguments);
                        if (isSuccessfullyInitializedCell) {
                            ReactionCells.Add(cell);
                        }

                        // This is checked whether or not initialisation succeeded. One such
                        // command stops recursion into all children of this object.
                        if (reactionCellConfig.SkipChildParsing) {
                            parseSubCells = false;
                        }
                    }
                }
            }
            if (parseSubCells) {
                for (var i = 0; i < trans.childCount; i++) {
                    HandleChild(trans.GetChild(i));
                }
            }
        }
    }
}

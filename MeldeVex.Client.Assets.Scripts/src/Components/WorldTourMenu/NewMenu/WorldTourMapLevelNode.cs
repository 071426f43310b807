/*
 * Shows a level node's state on the world tour map by toggling four child objects named "locked",
 * "unlocked", "complete" and "ripple". Awake finds all four by name once and requires every one of
 * them as a direct child; SetState then picks which are active.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    using UnityEngine;

    public class WorldTourMapLevelNode : MonoBehaviour
    {
        public enum LevelState
        {
            Locked,

            Unlocked,

            Complete,

            Current
        }

        private const string LockedGOName = "locked";

        private const string UnlockedGOName = "unlocked";

        private const string CompleteGOName = "complete";

        private const string RippleGOName = "ripple";

        private GameObject Locked { get; set; }

        private GameObject Unlocked { get; set; }

        private GameObject Complete { get; set; }

        private GameObject Ripple { get; set; }

        #region Unity Methods

        private void Awake()
        {
            // Unlike the collectible socket, no child is checked here, so a node prefab missing
            // any of the four names fails in Awake.
            Locked = transform.Find(LockedGOName).gameObject;
            Unlocked = transform.Find(UnlockedGOName).gameObject;
            Complete = transform.Find(CompleteGOName).gameObject;
            Ripple = transform.Find(RippleGOName).gameObject;
        }

        #endregion

        /// <summary>
        /// Locked, Unlocked and Complete each show only their own child with the ripple hidden; a
        /// value outside the enum leaves the children as they are.
        /// </summary>
        public void SetState(LevelState state)
        {
            switch (state)
            {
                case LevelState.Locked:
                    Locked.SetActive(true);
                    Unlocked.SetActive(false);
                    Complete.SetActive(false);
                    Ripple.SetActive(false);
                    break;
                case LevelState.Unlocked:
                    Locked.SetActive(false);
                    Unlocked.SetActive(true);
                    Complete.SetActive(false);
                    Ripple.SetActive(false);
                    break;
                case LevelState.Complete:
                    Locked.SetActive(false);
                    Unlocked.SetActive(false);
                    Complete.SetActive(true);
                    Ripple.SetActive(false);
                    break;
                // Current has no visual of its own: it shows the complete child with the ripple on
                // top.
                case LevelState.Current:
                    Locked.SetActive(false);
                    Unlocked.SetActive(false);
                    Complete.SetActive(true);
                    Ripple.SetActive(true);
                    break;
            }
        }
    }
}

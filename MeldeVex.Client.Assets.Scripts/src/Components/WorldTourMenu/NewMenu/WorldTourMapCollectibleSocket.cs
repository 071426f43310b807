/*
 * Shows one of three child objects, named "uncollected", "collected" and "completed", to display a
 * collectible socket's state on the world tour map. Awake looks the children up once, and
 * SetSocketState switches among them afterwards. A socket without an "uncollected" child keeps all
 * three references null, which turns SetSocketState into a no-op.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    using UnityEngine;

    internal class WorldTourMapCollectibleSocket : MonoBehaviour
    {
        public enum SocketState
        {
            Uncollected,

            Collected,

            Completed
        }

        private const string UncollectedGameObjectName = "uncollected";

        private const string CollectedGameObjectName = "collected";

        private const string CompletedGameObjectName = "completed";

        private GameObject Uncollected { get; set; }

        private GameObject Collected { get; set; }

        private GameObject Completed { get; set; }

        #region Unity Methods

        private void Awake()
        {
            // Only "uncollected" is checked, so when it exists the "collected" and "completed"
            // children are expected beside it.
            if (transform.Find(UncollectedGameObjectName) == null)
            {
                return;
            }
            Uncollected = transform.Find(UncollectedGameObjectName).gameObject;
            Collected = transform.Find(CollectedGameObjectName).gameObject;
            Completed = transform.Find(CompletedGameObjectName).gameObject;
        }

        #endregion

        public void SetSocketState(SocketState state)
        {
            // Null here means Awake found no child objects, so there is nothing to toggle.
            if (Uncollected == null)
            {
                return;
            }
            // Each case activates exactly one of the three children and hides the other two; a
            // value outside the enum changes nothing.
            switch (state)
            {
                case SocketState.Uncollected:
                    Uncollected.SetActive(true);
                    Collected.SetActive(false);
                    Completed.SetActive(false);
                    break;
                case SocketState.Collected:
                    Uncollected.SetActive(false);
                    Collected.SetActive(true);
                    Completed.SetActive(false);
                    break;
                case SocketState.Completed:
                    Uncollected.SetActive(false);
                    Collected.SetActive(false);
                    Completed.SetActive(true);
                    break;
            }
        }
    }
}

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using UnityEngine;

    /// <summary>
    /// Some players may accidentally tap the button twice or more and cause weird behaviour.
    /// This class is used in the Update() of a UIButton to prevent multi-tapping.
    /// </summary>
    public class PreventUiButtonMultiTapping: MonoBehaviour
    {
        /// <summary>
        /// Shared by every button: one accepted tap blocks all buttons for about 0.1 seconds.
        /// </summary>
        public const float DefaultButtonCoolDown = 0.1f;

        //Seconds before this button can be hit again:
        static float ButtonCoolDown { get; set; }

        //Frame in which the shared counter was last updated:
        static int LastCoolDownFrame = -1;

        /// <summary>
        /// Indicating is current button allows player input; value becomes true after button cool-down expires.
        /// </summary>
        public static bool InputAllowed { get { return ButtonCoolDown < 0.0f; } }

        public static bool RequestInputPermission()
        {
            if (InputAllowed)
            {
                // Granting input restarts the cooldown, so a caller must only ask when it acts on
                // the tap.
                ButtonCoolDown = DefaultButtonCoolDown;
                return true;
            }
            return false;
        }

        void Update()
        {
            //Update our counter:
            if (ButtonCoolDown >= 0.0f && LastCoolDownFrame != Time.frameCount)
            {
                LastCoolDownFrame = Time.frameCount;
                ButtonCoolDown -= Time.deltaTime;
            }
        }
    }
}

/*
 * Read-only pair of a requirement's description text and its completion flag, fixed when the
 * object is constructed.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class RequirementModel
    {
        #region Public Properties

        public string Description { get; private set; }
        public bool Completed { get; private set; }

        #endregion Public Properties

        #region Constructor

        public RequirementModel(string description, bool completed)
        {
            Description = description;
            Completed = completed;
        }

        #endregion Constructor
    }
}

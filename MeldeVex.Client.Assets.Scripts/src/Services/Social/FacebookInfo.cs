/*
 * Plain holder of Facebook profile fields, all stored as unvalidated strings. A new instance
 * leaves every field null until it is set.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    public class FacebookInfo
    {
        public FacebookInfo()
        {
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string FacebookId { get; set; }
        public string Gender { get; set; }
        public string AgeRange { get; set; }
    }
}

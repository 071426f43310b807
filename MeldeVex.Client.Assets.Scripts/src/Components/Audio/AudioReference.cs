/*
 * Gives each playback a handle whose hash code is the integer passed at construction; equality
 * stays the default reference identity.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    public abstract class AudioReference
    {
        protected AudioReference(int refCode)
        {
            this.RefCode = refCode;
        }

        private int RefCode { get; set; }
        
        public string DebugIdentifier { get; set; }

        public override int GetHashCode()
        {
            return this.RefCode;
        }
    }
}

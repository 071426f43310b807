/*
 * Plain holder for two flags: whether to show and whether to animate.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectShowOptions
    {
        public bool Show { get; set; }
        public bool Animate { get; set; }
    }
}

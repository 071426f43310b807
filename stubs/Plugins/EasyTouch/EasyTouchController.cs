// Stand-in for EasyTouch (the touch-gesture plugin): its controller only holds whether gestures are read;
// no touch gestures are recognised here.
namespace EasyTouch
{
    public sealed class EasyTouchController
    {
        public static EasyTouchController Instance { get; } = new EasyTouchController();
        public bool IsEnabled { get; set; } = true;
    }
}

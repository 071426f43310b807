namespace Cymetec
{
    /// <summary>
    /// Help screens on Android. The Helpshift screens of this build open nothing (see the Helpshift
    /// stand-in), so there is never a dialogue to close.
    /// </summary>
    public class NativeHelpManagerAndroid : INativeHelpManager
    {
        public void CloseHelpshiftDialogue()
        {
        }
    }
}

/*
 * Declares one member, which closes the native help dialogue.
 */
namespace Cymetec
{

    public interface INativeHelpManager
    {
        void CloseHelpshiftDialogue();
    }
}

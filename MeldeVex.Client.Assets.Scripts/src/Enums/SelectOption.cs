/*
 * Choices on the round select menu, including disabled and aborted states.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum SelectOption
    {
        Solve,
        Spin,
        Vowel,
        Pass,
        Hint,
        Aborted,
        VowelDisabled,
        HintDisabled
    }
}

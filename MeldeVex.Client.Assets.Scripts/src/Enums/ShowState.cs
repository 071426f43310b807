/*
 * Round UI states. HideUI is pinned to 7, which skips 6, so the states after it run from 8 to 14;
 * GiveStrike is 100 and PromptBuyTries is 101.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum ShowState
    {
        None,
        Select,
        Wheel,
        LetterSelect,
        VowelSelect,
        Solve,
        HideUI = 7,
        BonusLetterSelect,
        BonusVowelSelect,
        LetterComboReveal,
        VowelComboReveal,
        BonusPlayerLetterComboReveal,
        BotSolving,
        HintTileSelect,
        GiveStrike = 100,
        PromptBuyTries
    }
}

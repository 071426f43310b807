/*
 * Outcomes of a round UI state. Values run implicitly from None at 0 to HintSelected at 17;
 * CancelPurchaseTries is pinned at 100, outside that run.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum ShowStateResult
    {
        None,
        SolveSelected,
        SpinSelected,
        VowelSelected,
        SolveSuccess,
        SolveFail,
        ConsonantGuessed,
        Bankrupt,
        LoseATurn,
        TimeExpired,
        PassSelected,
        BackToSelect,
        ShowPrize,
        ComboRevealSuccess,
        ComboRevealFail,
        BotSolveSuccess,
        BotSolveFail,
        HintSelected,
        CancelPurchaseTries = 100
    }
}

using MeldeVex.Client.Assets.Scripts.Components.PrizeReveal;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PrizeRevealTests
{
    [Fact]
    public void APrizeWhoseCommodityTheInventoryDoesNotHoldIsRevealedWithoutFailing()
    {
        // The game registers its IRandom at start; a prize's masked quantity needs one.
        CommonServiceFactory.Register<IRandom>(new RandomProvider());
        // No platform is started here: the inventory keeps its (empty) catalogue in memory.
        TorneVikServices.IsFilePersistenceEnabled = false;
        var reveal = new GameObject("UI Root").transform.InstantiateViewController<PrizeRevealViewController>();
        ViewManager.Instance.AddViewController(reveal);
        bool shown = false;

        reveal.Prize = new Prize("NotInTheCatalogue", 2);
        reveal.SetViewIsVisible(true, true, () => shown = true);
        for (int i = 0; i < 20; i++) Engine.RunFrame(0.1f);

        Assert.True(shown);
        ViewManager.Instance.RemoveViewController(reveal);
        Engine.RunFrame(0.1f);
        TorneVikServices.IsFilePersistenceEnabled = true;
    }
}

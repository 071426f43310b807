// Stand-in for the game's server: the crafting routes, from CraftingContent: the prize plans available to a player
// (all of them once the player has had letters, from a letter pack or the crafting tutorial; none before, so the map
// announces no plans to a player who has never crafted), the crafting tutorial's one-time grants of its plan and of the
// letters it needs, crafting a plan's recipe (its letters debited and its prizes credited, refused if any letter is
// short) and the prizes crafted so far, and letter packs: those the player holds, one opened (the pack debited, its
// letters drawn and credited).
using System;
using System.Collections.Generic;
using System.Linq;
using GameErrors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Common;
using TorneVik.Common.PrizeBoxes;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private readonly Dictionary<int, List<PrizePlanPrizesDto>> _crafted = new Dictionary<int, List<PrizePlanPrizesDto>>();

        /// <summary>A letter pack's id: this and its place among the player's packs.</summary>
        private const string PackId = "letter-pack-";

        private void CraftingRoutes()
        {
            // The game reads crafting's letters and packs from the commodities manifest and its settings from the configuration.
            foreach (var commodity in CraftingContent.Commodities) Content.Commodities[commodity.Key] = commodity;
            foreach (var setting in CraftingContent.Configuration) Content.Configuration[setting.Key] = setting.Value;
            Content.StartingInventory[CraftingContent.LetterPack] = CraftingContent.StartingPacks;

            On("GET", "crafting/prize-plans/prize-plans/available", c => AvailablePlans(c.User).ToList());
            // The tutorial's plan is granted once; asked again, there is no plan to grant.
            Add("POST", "crafting/prize-plans/grant-ftue-prizeplan", false, c =>
                Response.Success(c.User.Granted.Add("crafting/ftue-prizeplan") ? CraftingContent.TutorialPlan : null));
            On("POST", "crafting/prize-plans/grant-ftue-ingredients", c =>
            {
                if (!c.User.Granted.Add("crafting/ftue-ingredients")) throw Fail(GameErrors.Crafting.FtueRecipeAlreadyRedeemed);
                c.User.Granted.Add("crafting/letters");
                return c.User.Adjust(CraftingContent.TutorialIngredients);
            });
            On("POST", "crafting/prize-plans/{plan}/recipes/{recipe}/redeem", c => Craft(c.User, c.Arg(0), c.Arg(1)));
            On("GET", "crafting/prizes/redeemed", c => _crafted.TryGetValue(c.User.Id, out var crafted) ? crafted.ToList() : new List<PrizePlanPrizesDto>());

            On("GET", "gachas/me", c => Enumerable.Range(0, c.User.Count(CraftingContent.LetterPack)).Select(i => new PrizeBoxDto
            {
                Id = PackId + i,
                PrizeBoxTypeId = CraftingContent.LetterPack,
                Date = c.User.Inventory[CraftingContent.LetterPack].Modified
            }).ToList());
            On("POST", "gachas/{category}/{id}/open", c => OpenLetterPack(c.User, c.Arg(0), c.Arg(1)));
        }

        /// <summary>Every plan is available to a player who has had letters (or the tutorial's plan).</summary>
        private static IEnumerable<PrizePlanDto> AvailablePlans(Account user) =>
            user.Granted.Contains("crafting/letters") || user.Granted.Contains("crafting/ftue-prizeplan") ? CraftingContent.PrizePlans : Enumerable.Empty<PrizePlanDto>();

        /// <summary>Crafts a plan's recipe: its letters are debited and its prizes credited together, or nothing changes.</summary>
        private InventoryTransactionResponse Craft(Account user, string planId, string recipeId)
        {
            var plan = AvailablePlans(user).FirstOrDefault(p => p.Id == planId) ?? throw NotFound("Prize plan " + planId);
            if (plan.Recipe.Id != recipeId) throw NotFound("Recipe " + recipeId);
            var rewards = plan.Recipe.Rewards.Adjustments;
            var response = user.Adjust(plan.Recipe.Ingredients.Adjustments.Select(a => new LineItemAdjustmentDto { CommodityKey = a.CommodityKey, Quantity = -a.Quantity }).Concat(rewards));
            (_crafted.TryGetValue(user.Id, out var crafted) ? crafted : _crafted[user.Id] = new List<PrizePlanPrizesDto>()).Add(new PrizePlanPrizesDto
            {
                PrizePlanId = plan.Id,
                PrizePlanType = plan.Type,
                RecipeId = recipeId,
                RedeemedDate = DateTime.UtcNow,
                Commodities = rewards.Select(r => new LineItemAdjustmentDto { CommodityKey = r.CommodityKey, Quantity = r.Quantity }).ToList(),
                Buffs = new List<TorneVik.Common.Modules.Buffs.UserBuffDto>()
            });
            return response;
        }

        /// <summary>
        /// Opens one of the player's letter packs: the pack is debited and its letters (the first plan's, the rest drawn,
        /// common ones likelier) credited; the adjustments the reply lists are the letters, what the pack held.
        /// </summary>
        private InventoryTransactionResponse OpenLetterPack(Account user, string category, string id)
        {
            if (category != CraftingContent.LetterPackCategory || !id.StartsWith(PackId)
                || !int.TryParse(id.Substring(PackId.Length), out var index) || index < 0 || index >= user.Count(CraftingContent.LetterPack))
                throw NotFound("Gacha " + id);
            var first = CraftingContent.TutorialIngredients.SelectMany(a => Enumerable.Repeat(a.CommodityKey, a.Quantity)).ToList();
            var letters = first.Concat(Enumerable.Range(0, CraftingContent.LettersPerPack - first.Count)
                .Select(_ => CraftingContent.LetterRarities.Select(l => TorneVik.Common.Tuple.Create(l.Key, (double)CraftingContent.PackWeight(l.Value))).PickRandomWeighted(_random)))
                .GroupBy(key => key).Select(g => new LineItemAdjustmentDto { CommodityKey = g.Key, Quantity = g.Count() }).ToList();
            var response = user.Adjust(letters.Append(new LineItemAdjustmentDto { CommodityKey = CraftingContent.LetterPack, Quantity = -1 }));
            response.Adjustments = new InventoryAdjustmentDto { Adjustments = letters };
            user.Granted.Add("crafting/letters");
            return response;
        }
    }
}

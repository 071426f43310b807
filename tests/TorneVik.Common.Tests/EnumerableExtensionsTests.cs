/*
 * Exercises the sequence helpers: weighted random picks over value and weight pairs, ordered
 * combinations of a list, and key-based removal of duplicates limited to chosen items.
 */
using System;
using System.Linq;
using TorneVik.Common;
using Xunit;

public class EnumerableExtensionsTests
{
    [Fact]
    public void WeightedPicksFollowTheWeights()
    {
        // A fixed seed keeps every pick the same on each run.
        var random = new Random(1);
        var items = new[] { new TorneVik.Common.Tuple<string, double>("never", 0), new TorneVik.Common.Tuple<string, double>("always", 2) };
        // An item with weight 0 is never drawn, so every one of 50 draws returns the only item
        // with nonzero weight.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal("always", items.PickRandomWeighted(random)));

        var three = new[] { "a", "b", "c" }.Select(s => new TorneVik.Common.Tuple<string, double>(s, 1)).ToList();
        // Asking for 5 picks from 3 items returns each item once, so picks are drawn without
        // repeats and are capped at the number of items.
        Assert.Equal(new[] { "a", "b", "c" }, three.PickRandomWeightedMultiple(5, random).OrderBy(s => s));

        // With only the zero-weight item left, the total weight is zero and no pick can be made,
        // so the call throws.
        Assert.Throws<InvalidOperationException>(() => items.Take(1).PickRandomWeighted(random));
    }

    [Fact]
    public void CombinationsListEveryChoiceOnce()
    {
        // Pairs come out in lexicographic order of the input positions.
        var pairs = new[] { 1, 2, 3, 4 }.Combinations(2).Select(c => string.Join("", c));
        Assert.Equal(new[] { "12", "13", "14", "23", "24", "34" }, pairs);

        // With no size given, every non-empty subset is listed, ordered by size first and then by
        // position.
        var all = new[] { 1, 2, 3 }.ToList().Combinations().Select(c => string.Join("", c));
        Assert.Equal(new[] { "1", "2", "3", "12", "13", "23", "123" }, all);
    }

    [Fact]
    public void DeDuplicateOnlyMergesEligibleItems()
    {
        // Items are keyed by their first letter. Only items starting with "a" may be merged, so
        // "a2" is dropped as a repeat of "a1" while "b1" and "b2" both stay.
        var kept = new[] { "a1", "a2", "b1", "b2" }.DeDuplicate(s => s[0], s => s.StartsWith("a"));
        Assert.Equal(new[] { "a1", "b1", "b2" }, kept);
    }
}

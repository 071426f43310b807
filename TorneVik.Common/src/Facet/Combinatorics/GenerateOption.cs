/*
 * Chooses whether generated collections allow repeated elements; WithoutRepetition is the zero
 * default.
 */
namespace Facet.Combinatorics
{
    public enum GenerateOption
    {
        WithoutRepetition,
        WithRepetition,
    }
}

/*
 * Ways of applying two tag filters: neither, one alone, both, or either.
 */
namespace BrasaZa.Atlas.Wpf
{
    public enum TagFilterMode
    {
        None = 0,
        OnlyFilter1 = 1,
        OnlyFilter2 = 2,
        Filter1AndFilter2 = 3,
        Filter1OrFilter2 = 4,
    }
}

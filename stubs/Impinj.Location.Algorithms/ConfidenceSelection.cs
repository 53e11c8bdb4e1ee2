// Stand-in for the location algorithms library: the confidence selection a reader carries.
namespace Impinj.Location.Algorithms
{
    /// <summary>
    /// Callers only store this value on a reader; no member is named anywhere, so none is given.
    /// </summary>
    public enum ConfidenceSelection
    {
    }
}

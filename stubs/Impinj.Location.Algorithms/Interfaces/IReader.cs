// Stand-in for the location algorithms library: a reader that reports tag positions.
namespace Impinj.Location.Algorithms.Interfaces
{
    /// <summary>
    /// A reader whose location reports are fused. Implementations are compared by reference.
    /// </summary>
    public interface IReader
    {
        string Identifier { get; }

        ushort ComputeWindowSeconds { get; set; }

        uint LastCycleDurationMicroSeconds { get; set; }

        ConfidenceSelection ConfidenceSelection { get; set; }
    }
}

/*
 * Holds the view name constant, whose value is its own identifier.
 */
namespace BrasaZa.Direction.Wpf
{
    static class DirectionViewNames
    {
        public const string DirectionView = nameof(DirectionView);
    }
}

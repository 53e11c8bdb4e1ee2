/*
 * Joins two reader points as a line; the line counts as visible only when both endpoints are
 * visible.
 */
namespace BrasaZa.Location.Wpf
{
    public class LineInfo
    {
        #region Properties
        public ReaderPointInfo Point1 { get; set; }
        public ReaderPointInfo Point2 { get; set; }
        #endregion

        #region Public Method
        public bool IsVisible()
        {
            return Point1.IsVisible && Point2.IsVisible;
        }
        #endregion
    }
}

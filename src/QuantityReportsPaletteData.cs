/*
 * Adds report extent text, a station range, and left and right offsets to the shared palette
 * choices.
 */
namespace QuantityTakeoffManager
{
    public class QuantityReportsPaletteData : PaletteData
    {
        public string ReportExtents { get; set; } = "";

        public double StartingStation { get; set; }
        public double EndingStation { get; set; }
        public double OffsetLeft { get; set; }
        public double OffsetRight { get; set; }
    }
}

/*
 * Holds the palette choices shared by the report and summary-table palettes: the baseline
 * alignment, which object kinds to include, and uppercase output.
 */
namespace QuantityTakeoffManager
{
    public class PaletteData
    {
        public AlignmentData BaselineAlignmentData { get; set; }

        public bool IncludeEntityManagerObjects { get; set; }
        public bool IncludeDrainageObjects { get; set; }
        public bool IncludeNonAlignmentAssociatedObjects { get; set; }
        public bool IncludeXrefFiles { get; set; }

        public bool OutputUpperCase { get; set; }
    }
}

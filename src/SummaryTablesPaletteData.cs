/*
 * Adds to the shared palette choices one flag per summary table category, saying which tables are
 * wanted, plus output options for CSV files, opening the results and the output folder.
 */
namespace QuantityTakeoffManager
{
    public class SummaryTablesPaletteData : PaletteData
    {
        /// <summary>
        /// Each Checked flag defaults to false, so a category stays off until the palette sets it.
        /// </summary>
        public bool BarrierWallsChecked { get; set; }
        public bool CurbAndTrafficSeparatorsChecked { get; set; }
        public bool DitchPavementChecked { get; set; }
        public bool DrivewaysChecked { get; set; }
        public bool EdgedrainChecked { get; set; }
        public bool ErosionControlChecked { get; set; }
        public bool FencingChecked { get; set; }
        public bool FrenchDrainChecked { get; set; }
        public bool GuardrailChecked { get; set; }
        public bool MailboxesChecked { get; set; }
        public bool MiscAsphaltChecked { get; set; }
        public bool PavementChecked { get; set; }
        public bool PedestrianLCDChecked { get; set; }
        public bool PerformanceTurfChecked { get; set; }
        public bool PermanentCrashCushionsChecked { get; set; }
        public bool PermanentCrashCushions2019Checked { get; set; }
        public bool RailingChecked { get; set; }
        public bool SideWalkChecked { get; set; }
        public bool TemporaryCrashCushionsChecked { get; set; }
        public bool TrenchDrainChecked { get; set; }
        public bool TurnoutsChecked { get; set; }
        public bool UnderdrainChecked { get; set; }
        public bool UtilityAdjustmentsChecked { get; set; }

        /// <summary>
        /// Both output switches are false by default.
        /// </summary>
        public bool CreateCsvFiles { get; set; }
        public bool OpenOutputFiles { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null until it is set.
        /// </summary>
        public string OutputFileDirectory { get; set; } = "";
    }
}

using System;

namespace PELTELIN.CADD.Reports
{
    /// <summary>
    /// One row of a summary report: a pay item of one drawing object. Rows sort by SortValue, the
    /// numeric station where the object starts.
    /// </summary>
    public class SummaryTableData : IComparable<SummaryTableData>
    {
        public string AlignmentName { get; set; } = "";
        public string ObjectId { get; set; } = "";
        public string ObjectHandle { get; set; } = "";
        public string PayItemNumber { get; set; } = "";
        public string PayItemDescription { get; set; } = "";
        public string UnitOfMeasure { get; set; } = "";
        public double QuantityP { get; set; }
        public string BeginStation { get; set; } = "";
        public string EndStation { get; set; } = "";
        public double SortValue { get; set; }
        public string Side { get; set; } = "";
        public string BarrierWidth { get; set; } = "";
        public string ConstructionPhase { get; set; } = "";
        public string DesignNotes { get; set; } = "";
        public string Function { get; set; } = "";
        public string LengthRestriction { get; set; } = "";

        public int CompareTo(SummaryTableData other)
        {
            return SortValue.CompareTo(other.SortValue);
        }
    }
}

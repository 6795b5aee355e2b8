/*
 * Holds one pay item as plain data: its category, identifiers, description, spec book text, a
 * nested record of how its quantity is computed, and the computed quantity. The summary table
 * loader reads PayItemId, Description, UnitOfMeasure and ComputedQuantity from it to build report
 * rows.
 */
namespace QuantityTakeoffManager
{
    internal class PayItemData
    {
        /* Class Members
         * ============================================================ */
        public string CategoryTitle { get; set; } = "";
        public string CategoryDescription { get; set; } = "";
        public string PayItemId { get; set; } = "";
        public string PayItemType { get; set; } = "";
        public string Description { get; set; } = "";
        public string GroupId { get; set; } = "";
        public string SpecBookVersion { get; set; } = "";
        /// <summary>
        /// Starts as an empty record rather than null, so readers such as the summary loader can
        /// reach UnitOfMeasure without a null check.
        /// </summary>
        internal PayItemComputeMethodData ComputeMethodData { get; set; } = new PayItemComputeMethodData();
        /// <summary>
        /// Summary rows round this to two decimals; the unrounded value stays here.
        /// </summary>
        public double ComputedQuantity { get; set; }
    }

    /* Supporting Classes
     * ============================================================ */
    internal class PayItemComputeMethodData
    {
        /// <summary>
        /// Every compute parameter, including numeric ones such as Rate or Thickness, is kept as
        /// text that defaults to the empty string; nothing here parses them.
        /// </summary>
        public string ComputeMethod { get; set; } = "";
        public string ComputeMethod3D { get; set; } = "";
        public string ComputeMethodDescription { get; set; } = "";
        public string UnitOfMeasure { get; set; } = "";
        public string QuantityFactor { get; set; } = "";
        public string QuantityValue { get; set; } = "";
        public string AddQty { get; set; } = "";
        public string Days { get; set; } = "";
        public string Layers { get; set; } = "";
        public string Pounds { get; set; } = "";
        public string Rate { get; set; } = "";
        public string Skip { get; set; } = "";
        public string Slope { get; set; } = "";
        public string Stripe { get; set; } = "";
        public string Thickness { get; set; } = "";
        public string Weight { get; set; } = "";
    }
}

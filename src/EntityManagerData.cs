/*
 * Holds the fields read from one object's entity manager xdata, one string per key.
 * EntityManagerDataLoader fills it and attaches it to a takeoff object only when its application
 * name matches.
 */
namespace QuantityTakeoffManager
{
    public class EntityManagerData
    {
        /// <summary>
        /// Every string property starts empty rather than null, so a key missing from the xdata
        /// reads back as an empty string.
        /// </summary>
        public string AlignmentName { get; set; } = "";
        /// <summary>
        /// Default stays "AutoCAD" unless a 1001 group overwrites it; the loader attaches the
        /// record only when this becomes "PELTELINEntityManager".
        /// </summary>
        public string ApplicationName { get; set; } = "AutoCAD";
        public string Block { get; set; } = "";
        public string BlockLibrary { get; set; } = "";
        public string BlockScale { get; set; } = "";
        public string CategoryPath { get; set; } = "";
        public string ComputeMethod { get; set; } = "";
        public string ComputeMethodType { get; set; } = "";
        public string Description { get; set; } = "";
        public string BarrierWidth { get; set; } = "";
        public string ConstructionPhase { get; set; } = "";
        public string DesignNotes { get; set; } = "";
        public string Function { get; set; } = "";
        public string LengthRestriction { get; set; } = "";
        public string Layer { get; set; } = "";
        public string PayItem { get; set; } = "";
        public string QuantityFactor { get; set; } = "";
        public string Units { get; set; } = "";
        /// <summary>
        /// Set from the 1070 group and stored as its text form rather than as a number.
        /// </summary>
        public string Value { get; set; } = "";
    }
}

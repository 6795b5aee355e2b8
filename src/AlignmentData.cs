/*
 * Holds one alignment's drawing object id, name and station range; the name starts empty instead
 * of null.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace QuantityTakeoffManager
{
    public class AlignmentData
    {
        public AlignmentData()
        {
            Name = "";
        }

        public ObjectId ObjectId { get; set; }
        public string Name { get; set; }
        public double StartingStation { get; set; }
        public double EndingStation { get; set; }
    }
}

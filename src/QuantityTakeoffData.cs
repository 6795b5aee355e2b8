/*
 * Groups the takeoff objects found for one baseline alignment; the constructor creates an empty
 * list and an empty alignment, so neither starts null.
 */
using System.Collections.Generic;

namespace QuantityTakeoffManager
{
    public class QuantityTakeoffData
    {
        public QuantityTakeoffData()
        {
            QuantityTakeoffObjectsList = new List<QuantityTakeoffObjectData>();
            BaselineAlignment = new AlignmentData();
        }

        public List<QuantityTakeoffObjectData> QuantityTakeoffObjectsList { get; set; }
        public AlignmentData BaselineAlignment { get; set; }
    }
}

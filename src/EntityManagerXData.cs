using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace QuantityTakeoffManager
{
    /// <summary>
    /// Wrapper for the raw typed values of the entity manager extended data.
    /// </summary>
    internal class EntityManagerXData
    {
        public System.Collections.Generic.List<TypedValue> EntityManagerXDataList { get; set; } = new System.Collections.Generic.List<TypedValue>();
    }
}

/*
 * Wraps a settable list of AutoCAD TypedValue items that starts empty, so callers can append
 * without a null check.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace QuantityTakeoffManager
{
    class PayItemFormulaParametersXData
    {
        public System.Collections.Generic.List<TypedValue> FormulaParametersList { get; set; } = new System.Collections.Generic.List<TypedValue>();
    }
}

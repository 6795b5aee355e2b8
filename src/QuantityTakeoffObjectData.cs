/*
 * Holds one drawing object's takeoff record: its identity and type, a collection of 3D points,
 * start and end stations as strings, its length, area, count and offset values, and the extended
 * data lists and pay item data attached to it.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace QuantityTakeoffManager
{
    public class QuantityTakeoffObjectData
    {
        public ObjectId ObjectId { get; set; }
        /// <summary>
        /// String properties default to empty rather than null, so consumers can compare or
        /// concatenate them directly.
        /// </summary>
        public string ObjectHandle { get; set; } = "";
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public Type ObjectType { get; set; }
        public string ObjectTypeName { get; set; } = "";
        public string ObjectName { get; set; } = "";
        public Point3dCollection DataPoints { get; set; } = new Point3dCollection();
        public string StartStation { get; set; } = "";
        public string EndStation { get; set; } = "";
        public double Length { get; set; }
        public double Area { get; set; }
        public double Count { get; set; }
        public double MinOffset { get; set; }
        public double MaxOffset { get; set; }
        public double SortStation { get; set; }
        /// <summary>
        /// Each of these internal holders is created up front, so a new record can be filled
        /// without null checks.
        /// </summary>
        internal EntityManagerXData EntityManagerXData { get; set; } = new EntityManagerXData();
        internal EntityManagerData EntityManagerData { get; set; } = new EntityManagerData();
        internal EntityPayItemXData PayItemXData { get; set; } = new EntityPayItemXData();
        internal PayItemFormulaParametersXData FormulaParameterXData { get; set; } = new PayItemFormulaParametersXData();
        internal List<PayItemData> PayItemDataList { get; set; } = new List<PayItemData>();
    }
}

/*
 * Looks up Civil 3D alignments in the active drawing and tests whether a pay item id is purely
 * numeric. Both alignment methods read the alignment ids from the active Civil document and open
 * each alignment for read inside a short transaction on the active database.
 */
using System;
using System.Collections.Generic;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace QuantityTakeoffManager
{
    /* Utility Methods */
    internal class Utilities
    {
        private static readonly string AeccAppProgId = "AeccXUiLand.AeccApplication.13.3";

        /// <summary>
        /// Get a list of all Autodesk.Civil.DatabaseServices.Alignment objects in the active drawing.
        /// Note: Alignment labels are not Alignment objects.
        /// </summary>
        /// <returns></returns>
        internal static List<Autodesk.Civil.DatabaseServices.Alignment> GetAlignments()
        {
            List<Autodesk.Civil.DatabaseServices.Alignment> alignmentList = new List<Autodesk.Civil.DatabaseServices.Alignment>();

            Document acActiveDocument = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acActiveDocument.Database;

            CivilDocument civilDoc = CivilApplication.ActiveDocument;
            ObjectIdCollection alignmentObjectIds = civilDoc.GetAlignmentIds();

            /* Open each alignment */
            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in alignmentObjectIds)
                {
                    // Every id comes from GetAlignmentIds, so each opened object is cast straight
                    // to Alignment.
                    Autodesk.Civil.DatabaseServices.Alignment civAlignment = (Autodesk.Civil.DatabaseServices.Alignment)tr.GetObject(alignmentId, OpenMode.ForRead);
                    alignmentList.Add(civAlignment);
                }
                tr.Commit();
            }

            /* Sort alignments */
            alignmentList.Sort();

            // The list is ordered by Alignment's default comparison through the Sort call above; a
            // drawing with no alignments yields an empty list.
            return alignmentList;
        }

        /// <summary>
        /// Returns the first alignment whose Name equals alignmentName exactly, using
        /// case-sensitive ordinal comparison, or null when none matches. The loop stops at the
        /// first match.
        /// </summary>
        internal static Autodesk.Civil.DatabaseServices.Alignment GetAlignmentByName(string alignmentName)
        {
            Autodesk.Civil.DatabaseServices.Alignment result = null;

            Document acActiveDocument = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acActiveDocument.Database;

            CivilDocument civilDoc = CivilApplication.ActiveDocument;
            ObjectIdCollection alignmentObjectIds = civilDoc.GetAlignmentIds();

            using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in alignmentObjectIds)
                {
                    Autodesk.Civil.DatabaseServices.Alignment civAlignment = (Autodesk.Civil.DatabaseServices.Alignment)tr.GetObject(alignmentId, OpenMode.ForRead);

                    if (civAlignment.Name == alignmentName)
                    {
                        result = civAlignment;
                        break;
                    }

                }
                tr.Commit();
            }

            return result;
        }

        /// <summary>
        /// Determine if Pay Item ID is Numeric or Alphanumeric
        /// </summary>
        /// <returns></returns>
        internal static bool IsNumericPayItemId(string payItemId)
        {
            // Starts true and stays true only while every character passes Char.IsDigit, so an
            // empty or all-space id counts as numeric.
            bool isNumber = true;

            // Spaces are removed first, so "123 45" is checked as "12345" and returns true, while
            // "12A" returns false. A null id throws NullReferenceException here.
            string cleanStringPID = payItemId.Replace(" ", "");

            for (int i = 0; i < cleanStringPID.Length; i++)
            {
                char c = cleanStringPID[i];
                isNumber = isNumber && Char.IsDigit(c);
            }

            return isNumber;
        }
    }
}

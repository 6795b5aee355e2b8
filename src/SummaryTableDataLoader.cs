/*
 * Flattens takeoff objects into report rows, one SummaryTableData for each pay item on each
 * object. Each row copies the object's station range and entity manager fields, plus the pay
 * item's number, description, unit and rounded quantity. Each row's side label is derived from the
 * object's offset range, and a flag can uppercase several of the text fields. The finished list is
 * sorted before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELIN.CADD.Reports;

namespace QuantityTakeoffManager
{
    internal class SummaryTableDataLoader
    {
        /// <summary>
        /// Optimized Quantity Takeoff Summary Table Data Loader
        /// </summary>
        public static List<SummaryTableData> GetSummaryTableData(QuantityTakeoffData quantityTakeoffData, bool outputUpperCase)
        {
            List<SummaryTableData> summaryTableDataList = new List<SummaryTableData>();

            // Any exception stops both loops and is reported in a message box; the rows built so
            // far are still sorted and returned.
            try
            {
                /* Create SummaryTableData from most important quantityTakeoffData attributes */
                foreach (QuantityTakeoffObjectData qtoObject in quantityTakeoffData.QuantityTakeoffObjectsList)
                {
                    foreach (PayItemData pi in qtoObject.PayItemDataList)
                    {
                        // QuantityP is rounded to two decimals, so 12.3456 becomes 12.35. An
                        // object with no pay items adds no rows.
                        SummaryTableData sd = new SummaryTableData
                        {
                            AlignmentName = qtoObject.EntityManagerData.AlignmentName,
                            ObjectId = qtoObject.ObjectId.ToString(),
                            ObjectHandle = qtoObject.ObjectHandle,
                            PayItemNumber = pi.PayItemId,
                            PayItemDescription = pi.Description,
                            UnitOfMeasure = pi.ComputeMethodData.UnitOfMeasure,
                            QuantityP = Math.Round(pi.ComputedQuantity, 2)
                        };

                        sd.BeginStation = qtoObject.StartStation;
                        sd.EndStation = qtoObject.EndStation;
                        sd.SortValue = qtoObject.SortStation;
                        // Negative offsets count as left. Example: offsets from -3 to -1 give LT,
                        // from 0 to 5 give RT, and from -2 to 4 give LT/RT; a range from 0 to 0
                        // matches none of these and gives ???.
                        if (qtoObject.MinOffset < 0 && qtoObject.MaxOffset <= 0)
                        {
                            sd.Side = "LT";
                        }
                        else if (qtoObject.MinOffset >= 0 && qtoObject.MaxOffset > 0)
                        {
                            sd.Side = "RT";
                        }
                        else if (qtoObject.MinOffset < 0 && qtoObject.MaxOffset > 0)
                        {
                            sd.Side = "LT/RT";
                        }
                        else
                        {
                            sd.Side = "???";
                        }

                        sd.BarrierWidth = qtoObject.EntityManagerData.BarrierWidth;
                        sd.ConstructionPhase = qtoObject.EntityManagerData.ConstructionPhase;
                        sd.DesignNotes = qtoObject.EntityManagerData.DesignNotes;
                        sd.Function = qtoObject.EntityManagerData.Function;
                        sd.LengthRestriction = qtoObject.EntityManagerData.LengthRestriction;

                        // Only BarrierWidth, ConstructionPhase, DesignNotes, PayItemDescription
                        // and LengthRestriction are uppercased. A null in any of them throws and
                        // ends the loop through the catch below.
                        if (outputUpperCase)
                        {
                            sd.BarrierWidth = sd.BarrierWidth.ToUpper();
                            sd.ConstructionPhase = sd.ConstructionPhase.ToUpper();
                            sd.DesignNotes = sd.DesignNotes.ToUpper();
                            sd.PayItemDescription = sd.PayItemDescription.ToUpper();
                            sd.LengthRestriction = sd.LengthRestriction.ToUpper();
                        }

                        summaryTableDataList.Add(sd);
                    }
                }
            }
            catch(System.Exception ex)
            {
                MessageBox.Show($"Unable to load Summary Table Data!\n\nMessage: {ex.Message}", "GetSummaryTableData", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            /* sort summary data on sort station */
            summaryTableDataList.Sort();

            // The list is ordered by SummaryTableData's default comparison through the Sort call
            // above, whether or not loading failed.
            return summaryTableDataList;
        }
    }
}

/*
 * Builds a quantity takeoff from the active drawing. Each entity carrying pay item data has its
 * XData read into a QuantityTakeoffObjectData, and it is kept only when its entity manager data
 * names "PELTELINEntityManager" and its alignment passes the alignment filter. For each kept
 * entity, pay items are loaded from the XML merge file, per-entity formula parameter overrides
 * from XData are applied, and then each pay item's formula is evaluated with NCalc. Overrides must
 * run before computing because the computation reads the overridden values. Results go into the
 * caller's QuantityTakeoffData, errors go into the static EventViewerMessageList, and the
 * transaction is aborted, so entities opened for write are never changed.
 */
using Autodesk.AECC.Interop.Land;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using PELTELIN.CADD.Common;
using NCalc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace QuantityTakeoffManager
{
    // Main Function for Civil 3D Application
    public partial class QuantityTakeoffManager
    {
        #region Public Variables

        // Event Viewer Messages List
        public static List<EventViewerData> EventViewerMessageList = new List<EventViewerData>();

        // Log File Path
        public static string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\FDOT\TakeoffManager\TakeoffManagerLogFile.txt";

        #endregion

        #region Public Methods

        /// <summary>
        /// Collects results into quantityTakeoffData.QuantityTakeoffObjectsList, which it appends
        /// to and does not clear. EventViewerMessageList is cleared first, so messages describe
        /// only this run. selectedAlignmentName is either the literal "All" or an exact alignment
        /// name. includeXRefs is passed to GetObjectIdsWithPayItemData, and aecMergeFilePath is
        /// passed to the XML loader.
        /// </summary>
        public static void ComputeQuantityTakeoff(string selectedAlignmentName, bool includeXRefs, QuantityTakeoffData quantityTakeoffData, string aecMergeFilePath)
        {

            // Clear Event Viewer Message List
            EventViewerMessageList.Clear();

            // Both catch blocks below only show a message box and do not rethrow, so callers never
            // see an exception. Objects added to the list before a failure stay there.
            try
            {

                // Get the Current Document and Database
                Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database acadDatabase = acadDoc.Database;

                // Lock the Document
                using (DocumentLock acadDocLock = acadDoc.LockDocument())
                {

                    // Start a Transaction
                    using (Transaction acadTransaction = acadDatabase.TransactionManager.StartTransaction())
                    {

                        // Loop through the Object Ids of Entities that have the Pay Item Data Attached
                        foreach (ObjectId entityObjectId in GetObjectIdsWithPayItemData(includeXRefs))
                        {

                            // Initialize the Quantity Takeoff Object Data
                            QuantityTakeoffObjectData quantityTakeoffObjectData = new QuantityTakeoffObjectData();

                            // Open the Entity
                            DBObject entityObject = acadTransaction.GetObject(entityObjectId, OpenMode.ForWrite);

                            // Add the Object Data
                            quantityTakeoffObjectData.ObjectId = entityObjectId;
                            // The type name and handle are stored here so that
                            // ComputePayItemQuantities can identify the object in its error
                            // message.
                            quantityTakeoffObjectData.ObjectType = entityObject.GetType();
                            quantityTakeoffObjectData.ObjectTypeName = entityObject.GetType().Name;
                            quantityTakeoffObjectData.ObjectHandle = entityObject.Handle.ToString();

                            // Load Entity Manager XData into Quantity Takeoff Object Data
                            QuantityTakeoffObjectDataLoader.LoadEntityManagerXData(entityObject, quantityTakeoffObjectData.EntityManagerXData);

                            // Load Entity Manager Data into Quantity Takeoff Object Data
                            EntityManagerDataLoader.LoadEntityManagerData(quantityTakeoffObjectData);

                            // Verify that this Element is Managed by the PELTELIN Entity Manager
                            if (quantityTakeoffObjectData.EntityManagerData.ApplicationName == "PELTELINEntityManager")
                            {

                                // Load Geometry Data into Quantity Takeoff Object Data
                                QuantityTakeoffObjectDataLoader.LoadGeometryData(entityObject, quantityTakeoffObjectData);

                                // Get the Alignment Name from the Quantity Takeoff Object Data
                                string alignmentName = quantityTakeoffObjectData.EntityManagerData.AlignmentName;

                                // Verify that the current Quantity Takeoff Object Data is for the Selected Alignment
                                // and Set the Station and Offset Ranges for the current Quantity Takeoff Object Data
                                if (selectedAlignmentName == "All")
                                {

                                    // In "All" mode, an entity with no alignment name is still
                                    // kept and labelled "Not Found". No station or offset range is
                                    // loaded for it.
                                    if (String.IsNullOrWhiteSpace(alignmentName))
                                    {
                                        quantityTakeoffObjectData.EntityManagerData.AlignmentName = "Not Found";
                                    }
                                    else
                                    {
                                        // The station and offset ranges come from the alignment
                                        // that the entity itself names, not from a selected one.
                                        QuantityTakeoffObjectDataLoader.LoadMinMaxStationAndOffset(Utilities.GetAlignmentByName(alignmentName), quantityTakeoffObjectData);
                                    }
                                                                        
                                }
                                else
                                {
                                    // For a specific alignment, only an exact, case-sensitive name
                                    // match continues. Any other entity is skipped before its pay
                                    // item XData is read and is not added to the list.
                                    if (alignmentName == selectedAlignmentName)
                                    {
                                        QuantityTakeoffObjectDataLoader.LoadMinMaxStationAndOffset(Utilities.GetAlignmentByName(selectedAlignmentName), quantityTakeoffObjectData);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                // Load Entity Pay Item XData into Quantity Takeoff Object Data
                                QuantityTakeoffObjectDataLoader.LoadEntityPayItemXData(entityObject, quantityTakeoffObjectData.PayItemXData);

                                // Load Pay Item Formula Parameter XData into Quantity Takeoff Object Data
                                QuantityTakeoffObjectDataLoader.LoadPayItemFormulaParametersXData(entityObject, quantityTakeoffObjectData.FormulaParameterXData);

                                // Load the Pay Item Data from the XML File(s)
                                if (PayItemXmlDataLoader.LoadPayItemData(quantityTakeoffObjectData, aecMergeFilePath))
                                {
                                    // A true result from LoadPayItemData is treated as failure.
                                    // The break ends the whole entity loop, not just this entity,
                                    // so entities already processed remain in the list while later
                                    // ones are never examined. The transaction is still aborted
                                    // afterwards.
                                    PELTELIN.CADD.Common.Utilities.WriteToLogFile(LogFilePath, "Unable to Load Pay Item XML File, Aborting Quantity Calculation", null);
                                    ErrorsFound = true;
                                    break;
                                }

                                // Verify that Pay Items were Loaded
                                if (quantityTakeoffObjectData.PayItemDataList.Count > 0)
                                {

                                    // Apply the Formula Parameter Overrides
                                    ApplyFormulaParameterOverrides(quantityTakeoffObjectData);

                                    // Compute the Pay Item Quantities
                                    ComputePayItemQuantities(quantityTakeoffObjectData);

                                    // Add the current Quantity Takeoff Object Data to the Quantity Takeoff Object List
                                    quantityTakeoffData.QuantityTakeoffObjectsList.Add(quantityTakeoffObjectData);

                                }

                            }

                        }

                        // Abort the Transaction (do not make any database changes)
                        acadTransaction.Abort();

                    }

                }

                // Flush the Graphics (the screen will update)
                acadDoc.TransactionManager.FlushGraphics();

            }
            catch (Autodesk.AutoCAD.Runtime.Exception acadEx)
            {
                MessageBox.Show("Unexpected AutoCAD Exception!" + "\n\n" + "Exception Message: " + acadEx.Message, "ComputeQuantityTakeoff", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.Exception sysEx)
            {
                MessageBox.Show("Unexpected System Exception!" + "\n\n" + "Exception Message: " + sysEx.Message, "ComputeQuantityTakeoff", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #region Private Members for Computing Quanttities

        /// <summary>
        /// Scans the formula parameter XData once per pay item and writes matching values into its
        /// ComputeMethodData as strings. The list is read as runs: a 1000 string holding the pay
        /// item ID, a 1070 count, then pairs of a 1000 parameter name and a 1040 value. Example for
        /// ID "X": 1000 "X", 1070 2, 1000 "THICKNESS", 1040 4.5, 1000 "QF", 1040 1.1. This sets
        /// Thickness to "4.5" and QuantityFactor to "1.1", the counter goes 2, 1, 0, and the scan
        /// stops. If the ID never appears, the pay item is left unchanged.
        /// </summary>
        internal static void ApplyFormulaParameterOverrides(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {

            // Loop through the list of pay items from the XML Merge File for the selected alignment
            foreach (PayItemData payItemData in quantityTakeoffObjectData.PayItemDataList)
            {

                // Get the Pay Item Id for the current pay item
                string payItemId = payItemData.PayItemId;
                // These three values restart for every pay item, so a match found for one pay item
                // never carries over to the next.
                string formulaParameterType = "";
                int formulaParameterValuesCtr = 0;
                bool isPayItemIdFound = false;

                // Loop through the XData
                foreach (TypedValue typedValue in quantityTakeoffObjectData.FormulaParameterXData.FormulaParametersList)
                {

                    // Group codes are compared through their string form. In DXF XData, 1000 is a
                    // string, 1070 a 16-bit integer and 1040 a real.
                    if (typedValue.TypeCode.ToString() == "1000")
                    {
                        if (typedValue.Value.ToString() == payItemId)
                        {
                            isPayItemIdFound = true;
                        }

                        // When the ID itself is read the counter is still 0, because the count
                        // follows the ID. So the ID string is never taken as a parameter name, and
                        // only strings after the count become parameter types.
                        if (isPayItemIdFound && formulaParameterValuesCtr > 0)
                        {
                            // Names are upper-cased, so "thickness" and "THICKNESS" both match the
                            // branches below.
                            formulaParameterType = typedValue.Value.ToString().ToUpper();
                        }

                    }
                    else if (typedValue.TypeCode.ToString() == "1070")
                    {
                        if (isPayItemIdFound)
                        {
                            // The count says how many 1040 values belong to this pay item. Each
                            // value read below decrements it.
                            formulaParameterValuesCtr = Convert.ToInt32(typedValue.Value.ToString());
                        }
                    }
                    else if (typedValue.TypeCode.ToString() == "1040")
                    {
                        if (isPayItemIdFound)
                        {
                            string formulaParameterValue = typedValue.Value.ToString();

                            // The unit-of-measure check comes first. A parameter named like the
                            // pay item's UnitOfMeasure becomes a direct QuantityValue, which
                            // ComputePayItemQuantities then multiplies by QF instead of evaluating
                            // the formula. Names matching no branch still use up one count.
                            if (formulaParameterType == payItemData.ComputeMethodData.UnitOfMeasure) { payItemData.ComputeMethodData.QuantityValue = formulaParameterValue; }
                            else if (formulaParameterType == "QF") { payItemData.ComputeMethodData.QuantityFactor = formulaParameterValue; }
                            else if (formulaParameterType == "ADDQTY") { payItemData.ComputeMethodData.AddQty = formulaParameterValue; }
                            else if (formulaParameterType == "DAYS") { payItemData.ComputeMethodData.Days = formulaParameterValue; }
                            else if (formulaParameterType == "LAYERS") { payItemData.ComputeMethodData.Layers = formulaParameterValue; }
                            else if (formulaParameterType == "POUNDS") { payItemData.ComputeMethodData.Pounds = formulaParameterValue; }
                            else if (formulaParameterType == "RATE") { payItemData.ComputeMethodData.Rate = formulaParameterValue; }
                            else if (formulaParameterType == "SKIP") { payItemData.ComputeMethodData.Skip = formulaParameterValue; }
                            else if (formulaParameterType == "SLOPE") { payItemData.ComputeMethodData.Slope = formulaParameterValue; }
                            else if (formulaParameterType == "STRIPE") { payItemData.ComputeMethodData.Stripe = formulaParameterValue; }
                            else if (formulaParameterType == "THICKNESS") { payItemData.ComputeMethodData.Thickness = formulaParameterValue; }
                            else if (formulaParameterType == "WEIGHT") { payItemData.ComputeMethodData.Weight = formulaParameterValue; }

                            // Decrement the Counter
                            --formulaParameterValuesCtr;

                            // Stopping after the announced number of values keeps a following run
                            // for another pay item from being applied to this one. If no count was
                            // read, the counter drops to -1 on the first value and the scan stops
                            // there.
                            if(formulaParameterValuesCtr <= 0)
                            {
                                break;
                            }

                        }
                    }

                }

            }

        }

        /// <summary>
        /// For each pay item, ComputeMethod is split on commas and needs at least three parts. Part
        /// 1 is kept as cmd, and part 2, with any trailing ')' removed, is kept as the formula.
        /// ComputeMethod is then overwritten with one of these parts, so it no longer holds the
        /// comma-separated form. A QuantityValue greater than 0 gives QuantityValue ×
        /// QuantityFactor. Otherwise the formula tokens are replaced with values and the result is
        /// evaluated with NCalc.
        /// </summary>
        internal static void ComputePayItemQuantities(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {

            // One exception ends processing for every remaining pay item of this object. Likely
            // causes are fewer than three parts, a non-numeric string, or a formula NCalc rejects.
            // Earlier items keep their quantities, and the caller still adds the object to the
            // list.
            try
            {
                foreach (PayItemData payItemData in quantityTakeoffObjectData.PayItemDataList)
                {

                    string[] computeMethod;
                    string cmd, mode, quantityFormula;

                    // Verify that the Compute Method is not empty
                    if (String.IsNullOrWhiteSpace(payItemData.ComputeMethodData.ComputeMethod))
                    {
                        // An empty compute method is reported as an error in the event viewer list
                        // and the item is skipped. Its ComputedQuantity is left as it was.
                        EventViewerData eventViewerEventMessageData = new EventViewerData(AeccEventMessageType.aeccEventMessageError);
                        eventViewerEventMessageData.Message = "Pay Item \"" + payItemData.PayItemId + "\" does Not have a valid Compute Method!";
                        EventViewerMessageList.Add(eventViewerEventMessageData);
                        continue;
                    }

                    // Split the Compute Method Data by the commas
                    computeMethod = payItemData.ComputeMethodData.ComputeMethod.Split(new string[] { "," }, StringSplitOptions.None);

                    // Set the CMD Value
                    cmd = computeMethod[1];

                    // Remove Closing Parenthesis from the Mode Value
                    mode = computeMethod[2].TrimEnd(')');

                    // Verify the current Item has a Quantity Value override
                    if (Convert.ToDouble(payItemData.ComputeMethodData.QuantityValue) > 0)
                    {

                        // Update the Compute Method
                        payItemData.ComputeMethodData.ComputeMethod = cmd;

                        // Compute the Quantity
                        payItemData.ComputedQuantity = (Convert.ToDouble(payItemData.ComputeMethodData.QuantityValue) * Convert.ToDouble(payItemData.ComputeMethodData.QuantityFactor));

                    }
                    else
                    {

                        // Update the Compute Method
                        payItemData.ComputeMethodData.ComputeMethod = mode;

                        // Replace the Text with the Respective Values
                        quantityFormula = mode.Replace("ELEMENT_AREA", quantityTakeoffObjectData.Area.ToString());
                        // Tokens are replaced as plain text, so the order matters. The element
                        // measures go first, then the parameters, then QF. Example:
                        // "ELEMENT_LENGTH*QF" with Length 120.5 and QuantityFactor "1.1" becomes
                        // "120.5*1.1", which evaluates to 132.55.
                        quantityFormula = quantityFormula.Replace("ELEMENT_COUNT", quantityTakeoffObjectData.Count.ToString());
                        quantityFormula = quantityFormula.Replace("ELEMENT_LENGTH", quantityTakeoffObjectData.Length.ToString());
                        // Each parameter is inserted as its raw string. An empty value leaves a
                        // gap in the expression, and Evaluate then throws into the catch below.
                        quantityFormula = quantityFormula.Replace("ADDQTY", payItemData.ComputeMethodData.AddQty);
                        quantityFormula = quantityFormula.Replace("DAYS", payItemData.ComputeMethodData.Days);
                        quantityFormula = quantityFormula.Replace("LAYERS", payItemData.ComputeMethodData.Layers);
                        quantityFormula = quantityFormula.Replace("POUNDS", payItemData.ComputeMethodData.Pounds);
                        quantityFormula = quantityFormula.Replace("RATE", payItemData.ComputeMethodData.Rate);
                        quantityFormula = quantityFormula.Replace("SKIP", payItemData.ComputeMethodData.Skip);
                        quantityFormula = quantityFormula.Replace("SLOPE", payItemData.ComputeMethodData.Slope);
                        quantityFormula = quantityFormula.Replace("STRIPE", payItemData.ComputeMethodData.Stripe);
                        quantityFormula = quantityFormula.Replace("THICKNESS", payItemData.ComputeMethodData.Thickness);
                        quantityFormula = quantityFormula.Replace("WEIGHT", payItemData.ComputeMethodData.Weight);
                        quantityFormula = quantityFormula.Replace("QF", payItemData.ComputeMethodData.QuantityFactor);
                        // Upper-case SQRT is rewritten to NCalc's built-in function name Sqrt so
                        // the expression parser recognises it.
                        quantityFormula = quantityFormula.Replace("SQRT", "Sqrt");

                        // Compute the Quantity
                        Expression expressionData = new Expression(quantityFormula);
                        double computedQuantity = Convert.ToDouble(expressionData.Evaluate());

                        // Set the Computed Quantity
                        payItemData.ComputedQuantity = computedQuantity;

                    }

                }
            }
            catch (System.Exception sysEx)
            {
                // The object's name, type name and handle, recorded by ComputeQuantityTakeoff,
                // tell the user which entity's pay items failed.
                MessageBox.Show("Unable to Compute Pay Item Quantities!" + "\n\n" + "Message: " + sysEx.Message + "\n\nObject Name: " + quantityTakeoffObjectData.ObjectName + "\nObject Type: " + quantityTakeoffObjectData.ObjectTypeName + "\nObject Handle: " + quantityTakeoffObjectData.ObjectHandle, "ComputePayItemQuantities", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// This is a static flag shared by every run. ComputeQuantityTakeoff only ever sets it to
        /// true, when the pay item XML cannot be loaded, and does not reset it at the start of a
        /// run.
        /// </summary>
        public static bool ErrorsFound = false;

        #endregion

    }

}

/*
 * Reads pay item details from an XML pay item file in two ways. LoadPayItemData walks the string
 * groups of a takeoff object's pay item xdata and looks each numeric id up in the file. It copies
 * the item's type, group, spec book version, description, compute method and adhoc values into a
 * PayItemData, adds that to the object's list, and logs absent ids to the shared event message
 * list. GetCategorizedPayItems reads ranges from a category file and, through GetCategoryPayItems,
 * lists under each category the items whose first four id characters fall in its range. Failures
 * show message boxes, and partial results are still returned.
 */
using PELTELIN.CADD.Civil3D;
using PELTELIN.CADD.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AECC.Interop.Land;

using CategoryDictionaryData = System.Tuple<string, string, string, string>;

using PayItemDictionaryData = System.Tuple<string, string, string, string>;

namespace QuantityTakeoffManager
{
    /// <summary>
    /// One category entry: PayItemId holds the category title rather than an item id, and
    /// PayItemsList holds the items whose ids fall in the category's range.
    /// </summary>
    class CategoryDisplayData
    {
        public CategoryDisplayData()
        {
            PayItemId = "";
            Description = "";
            UnitOfMeasure = "";
            // GetCategorizedPayItems never fills UnitOfMeasure or ComputeMethod for categories, so
            // they stay empty.
            ComputeMethod = "";

            PayItemsList = new List<PayItemDisplayData>();
        }

        public string PayItemId { get; set; }
        public string Description { get; set; }
        public string UnitOfMeasure { get; set; }
        public string ComputeMethod { get; set; }
        internal List<PayItemDisplayData> PayItemsList { get; set; }
    }

    /// <summary>
    /// One pay item under a category, with the units and compute method text as read from the file,
    /// not uppercased.
    /// </summary>
    class PayItemDisplayData
    {
        public PayItemDisplayData()
        {
            PayItemId = "";
            Description = "";
            UnitOfMeasure = "";
            ComputeMethod = "";
        }

        public string PayItemId { get; set; }
        public string Description { get; set; }
        public string UnitOfMeasure { get; set; }
        public string ComputeMethod { get; set; }
    }

    class PayItemXmlDataLoader
    {
        /// <summary>
        /// Returns true only when an exception stopped the loop, after also setting
        /// QuantityTakeoffManager.ErrorsFound; ids that are not found or not numeric do not count
        /// as errors. Items added before a failure stay in PayItemDataList.
        /// </summary>
        internal static bool LoadPayItemData(QuantityTakeoffObjectData quantityTakeoffObjectData, string aecMergeFilePath)
        {
            bool errorFound = false;
            // Keeps the id being processed so the error message can name it; it stays empty if the
            // failure comes before the first string group.
            string payItemId = "";

            try
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.TypedValue typedValue in quantityTakeoffObjectData.PayItemXData.EntityPayItemDataList)
                {
                    // Only 1000 (string) groups carry pay item ids; every other type code is
                    // skipped.
                    if (typedValue.TypeCode.ToString() == "1000")
                    {
                        PayItemData quantityTakeoffPayItemData = new PayItemData();
                        // Padding to ten characters means the later equality test matches only ID
                        // elements of that padded form; for example, a seven-character id gets
                        // three trailing spaces.
                        quantityTakeoffPayItemData.PayItemId = typedValue.Value.ToString().PadRight(10);

                        payItemId = quantityTakeoffPayItemData.PayItemId;

                        // This check fixes problems with pay item ids that have a character appended where a string(ID) is expected
                        if (Utilities.IsNumericPayItemId(quantityTakeoffPayItemData.PayItemId))
                        {
                            // A fresh copy of the file is loaded for each numeric id. A PayItem
                            // missing any of the selected child elements or the units attribute
                            // throws a NullReferenceException, which the general catch below turns
                            // into an error for the whole call.
                            var payItemListFromXmlFile = from item in XDocument.Load(aecMergeFilePath).Descendants("PayItem")
                                                         where item.Element("PayItemID").Element("ID").Value == quantityTakeoffPayItemData.PayItemId
                                                         select new
                                                         {
                                                            payItemType = item.Element("PayItemID").Element("Type").Value,
                                                            groupId = item.Element("GroupId").Value,
                                                            specBookVersion = item.Element("SpecBookVersion").Value,
                                                            description = item.Element("PayItemDescription").Value,
                                                            unitOfMeasure = item.Element("UnitOfMeasure").Attribute("units").Value,
                                                            computeMethod = item.Element("ComputeMethod").Value,
                                                            computeMethodDescription = item.Element("ComputeMethodDescription").Value,
                                                            Adhocs = item.Element("Adhocs") ?? new XElement("Adhocs")
                                                         };

                            // Any and the foreach below each enumerate the deferred query over the
                            // loaded document, so the matches are filtered twice.
                            if (payItemListFromXmlFile.Any())
                            {
                                // If several PayItem entries share the id, each overwrites the
                                // fields set by the one before, so the last match wins. Adhoc
                                // values from earlier matches remain unless replaced, and only one
                                // PayItemData is added.
                                foreach (var payItemFromXmlProperties in payItemListFromXmlFile)
                                {
                                    quantityTakeoffPayItemData.PayItemType = payItemFromXmlProperties.payItemType;
                                    quantityTakeoffPayItemData.GroupId = payItemFromXmlProperties.groupId;
                                    quantityTakeoffPayItemData.SpecBookVersion = payItemFromXmlProperties.specBookVersion;

                                    quantityTakeoffPayItemData.Description = payItemFromXmlProperties.description;

                                    // Units and compute method are stored uppercased; the
                                    // description fields keep the file's case.
                                    quantityTakeoffPayItemData.ComputeMethodData.UnitOfMeasure = payItemFromXmlProperties.unitOfMeasure.ToUpper();
                                    quantityTakeoffPayItemData.ComputeMethodData.ComputeMethod = payItemFromXmlProperties.computeMethod.ToUpper();
                                    quantityTakeoffPayItemData.ComputeMethodData.ComputeMethodDescription = payItemFromXmlProperties.computeMethodDescription;

                                    // An entry without an Adhocs element has no adhoc values.
                                    foreach (var adhoc in payItemFromXmlProperties.Adhocs.Elements())
                                    {
                                        // Both attributes are required; an adhoc element lacking
                                        // Name or Value throws and ends the whole call through the
                                        // catch.
                                        string name = adhoc.Attribute("Name").Value.ToUpper();
                                        string value = adhoc.Attribute("Value").Value;

                                        // The unit of measure value is also provided as an adhoc
                                        if (name == payItemFromXmlProperties.unitOfMeasure.ToUpper())
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.QuantityValue = value;
                                        }
                                        else if (name == "QF")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.QuantityFactor = value;
                                        }
                                        else if (name == "DAYS")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Days = value;
                                        }
                                        else if (name == "LAYERS")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Layers = value;
                                        }
                                        else if (name == "POUNDS")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Pounds = value;
                                        }
                                        else if (name == "RATE")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Rate = value;
                                        }
                                        else if (name == "SKIP")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Skip = value;
                                        }
                                        else if (name == "SLOPE")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Slope = value;
                                        }
                                        else if (name == "STRIPE")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Stripe = value;
                                        }
                                        else if (name == "THICKNESS")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Thickness = value;
                                        }
                                        else if (name == "WEIGHT")
                                        {
                                            quantityTakeoffPayItemData.ComputeMethodData.Weight = value;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A missing id is reported as an error in the shared event list
                                // rather than in a message box, and the loop moves to the next
                                // group without adding anything.
                                EventViewerData eventViewerData = new EventViewerData(AeccEventMessageType.aeccEventMessageError)
                                {
                                    Message = "Pay Item \"" + quantityTakeoffPayItemData.PayItemId + "\" Not Found in AECMERGE.xml"
                                };

                                QuantityTakeoffManager.EventViewerMessageList.Add(eventViewerData);

                                continue;
                            }

                            // Reached only when at least one match was found.
                            quantityTakeoffObjectData.PayItemDataList.Add(quantityTakeoffPayItemData);
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // Both catch blocks do the same thing: they show the id, write the exception to
                // the log file, and set both the shared and the returned error flag. The remaining
                // groups are not processed.
                MessageBox.Show("Unable to load Pay Item data!\n\nMessage: " + ex.Message + "\n\nPay Item Id = " + payItemId,
                                "LoadPayItemData",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                PELTELIN.CADD.Common.Utilities.WriteToLogFile(QuantityTakeoffManager.LogFilePath,
                                         "Unable to Load Pay Item Data.",
                                         ex);

                QuantityTakeoffManager.ErrorsFound = true;
                errorFound = true;
            }
            catch (Exception ex2)
            {
                MessageBox.Show("Unable to load Pay Item data!\n\nMessage: " + ex2.Message + "\n\nPay Item Id = " + payItemId,
                                "LoadPayItemData",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                PELTELIN.CADD.Common.Utilities.WriteToLogFile(QuantityTakeoffManager.LogFilePath,
                                         "Unable to Load Pay Item Data.",
                                         ex2);

                QuantityTakeoffManager.ErrorsFound = true;
                errorFound = true;
            }

            return errorFound;
        }

        /// <summary>
        /// Returns one CategoryDisplayData per category element, in file order; if anything throws,
        /// the categories built so far are returned after a message box, possibly as an empty list.
        /// </summary>
        internal static List<CategoryDisplayData> GetCategorizedPayItems(string aecMergeFilePath)
        {
            List<CategoryDisplayData> categorizedPayItemsList = new List<CategoryDisplayData>();

            try
            {
                // The category file path is built from the LocalDirectoryReg value plus a fixed
                // relative path, and each category element must have title, description, start and
                // end attributes or reading it throws.
                var categoryDictionaryData = from item in XDocument.Load
                                             (PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\FloridaCategories.XML").Descendants("categories").Descendants("category")
                                             select new CategoryDictionaryData(

                                                 item.Attribute("title").Value,
                                                 item.Attribute("description").Value,
                                                 item.Attribute("start").Value,
                                                 item.Attribute("end").Value
                                             );

                // The pay item file is loaded once here and shared by every category query instead
                // of being reloaded for each category.
                XDocument doc = XDocument.Load(aecMergeFilePath);

                foreach (CategoryDictionaryData dictionaryData in categoryDictionaryData)
                {
                    CategoryDisplayData categoryData = new CategoryDisplayData()
                    {
                        PayItemId = dictionaryData.Item1,
                        Description = dictionaryData.Item2
                    };

                    // start and end must be integer text; otherwise Convert.ToInt32 throws
                    // FormatException, which ends the loop through the catch.
                    categoryData.PayItemsList = GetCategoryPayItems(categoryData.Description,
                                                                    doc,
                                                                    Convert.ToInt32(dictionaryData.Item3),
                                                                    Convert.ToInt32(dictionaryData.Item4));

                    categorizedPayItemsList.Add(categoryData);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to get Categorized Pay Items!\n\nMessage: " + ex.Message,
                                "GetCategorizedPayItemsList",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return categorizedPayItemsList;
        }

        /// <summary>
        /// Selects every PayItem whose first four ID characters, read as an integer, lie in the
        /// inclusive range start to end; for start 100 and end 199, an ID beginning 0150 is kept
        /// and one beginning 0200 is not.
        /// </summary>
        private static List<PayItemDisplayData> GetCategoryPayItems(string categoryDesc, XDocument doc, int start, int end)
        {
            List<PayItemDisplayData> categoryPayItemsList = new List<PayItemDisplayData>();

            try
            {
                // An ID shorter than four characters, or whose first four characters are not an
                // integer, throws; the catch then returns the items already added, with a message
                // naming the category and range.
                var payItemsList = from item in doc.Descendants("PayItem")
                                   where System.Convert.ToInt32(item.Element("PayItemID").Element("ID").Value.Substring(0, 4)) >= start && System.Convert.ToInt32(item.Element("PayItemID").Element("ID").Value.Substring(0, 4)) <= end
                                   select new PayItemDictionaryData(
                                        item.Element("PayItemID").Element("ID").Value,
                                        item.Element("PayItemDescription").Value,
                                        item.Element("UnitOfMeasure").Attribute("units").Value,
                                        item.Element("ComputeMethod").Value
                                       );

                // The query runs here, so a bad entry stops the loop partway and the earlier
                // entries are kept.
                foreach (var payItem in payItemsList)
                {
                    PayItemDisplayData payItemData = new PayItemDisplayData()
                    {
                        PayItemId = payItem.Item1,
                        Description = payItem.Item2,
                        UnitOfMeasure = payItem.Item3,
                        ComputeMethod = payItem.Item4
                    };

                    categoryPayItemsList.Add(payItemData);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to get Pay Items for specified Category!\n\nCategory: " + categoryDesc + "\n\nPay Item Range: " + start + " to " + end + "\n\nError Message: " + ex.Message,
                                "GetCategoryPayItems",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return categoryPayItemsList;
        }
    }
}

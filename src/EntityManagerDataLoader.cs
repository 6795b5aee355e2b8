/*
 * Turns the xdata list held on a takeoff object into an EntityManagerData record by walking each
 * typed value once. The 1001 group gives the application name, 1070 gives the value, and 1000
 * strings of the form Key=Value or adhoc entries fill the named fields. The record is built
 * separately and stored on the object only after the whole list is read and the application name
 * matches. A failed read, or a record from another application, leaves the object's existing data
 * untouched. Errors are shown in a message box rather than thrown.
 */
using System;
using System.Windows.Forms;

namespace QuantityTakeoffManager
{
    internal class EntityManagerDataLoader
    {
        /// <summary>
        /// Reads quantityTakeoffObjectData.EntityManagerXData and may set
        /// quantityTakeoffObjectData.EntityManagerData; it returns nothing, so callers can see
        /// success only through that property being set.
        /// </summary>
        public static void LoadEntityManagerData(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            try
            { 
                EntityManagerData entityManagerData = new EntityManagerData();

                // Entries are handled in list order, and a later entry for the same key overwrites
                // an earlier one, including a later 1001 application name.
                foreach (var entityManagerXDataItem in quantityTakeoffObjectData.EntityManagerXData.EntityManagerXDataList)
                {
                    // Type codes are compared as text; 1001 is the DXF xdata application-name
                    // group, 1000 a string and 1070 a 16-bit integer.
                    if (entityManagerXDataItem.TypeCode.ToString() == "1001")
                    {
                        entityManagerData.ApplicationName = entityManagerXDataItem.Value.ToString();
                    }

                    if (entityManagerXDataItem.TypeCode.ToString() == "1070")
                    {
                        entityManagerData.Value = entityManagerXDataItem.Value.ToString();
                    }

                    if (entityManagerXDataItem.TypeCode.ToString() == "1000")
                    {
                        string type = entityManagerXDataItem.Value.ToString();

                        // Prefixes are tested in turn, but none is a prefix of another because
                        // each ends in '='; for example, ComputeMethodType=Length never matches
                        // the ComputeMethod= branch and reaches its own.
                        if (type.StartsWith("PayItem="))
                        {
                            // Replace removes the key text wherever it occurs, so PayItem=1234
                            // yields 1234; a 1000 string that matches no known key is ignored.
                            string payItem = type.Replace("PayItem=", "");

                            entityManagerData.PayItem = payItem;
                        }
                        else if (type.StartsWith("Description="))
                        {
                            string description = type.Replace("Description=", "");

                            entityManagerData.Description = description;
                        }
                        else if (type.StartsWith("Layer="))
                        {
                            string layer = type.Replace("Layer=", "");

                            entityManagerData.Layer = layer;
                        }
                        else if (type.StartsWith("Block="))
                        {
                            string block = type.Replace("Block=", "");

                            entityManagerData.Block = block;
                        }
                        else if (type.StartsWith("ComputeMethod="))
                        {
                            string computeMethod = type.Replace("ComputeMethod=", "");

                            entityManagerData.ComputeMethod = computeMethod;
                        }
                        else if (type.StartsWith("ComputeMethodType="))
                        {
                            string computeMethodType = type.Replace("ComputeMethodType=", "");
                            
                            entityManagerData.ComputeMethodType = computeMethodType;
                        }
                        else if (type.StartsWith("QuantityFactor="))
                        {
                            string quantityFactor = type.Replace("QuantityFactor=", "");

                            entityManagerData.QuantityFactor = quantityFactor;
                        }
                        else if (type.StartsWith("BlockScale="))
                        {
                            string blockScale = type.Replace("BlockScale=", "");

                            entityManagerData.BlockScale = blockScale;
                        }
                        else if (type.StartsWith("BlockLibrary="))
                        {
                            string blockLibrary = type.Replace("BlockLibrary=", "");

                            entityManagerData.BlockLibrary = blockLibrary;
                        }
                        else if (type.StartsWith("CategoryPath="))
                        {
                            string categoryPath = type.Replace("CategoryPath=", "");

                            entityManagerData.CategoryPath = categoryPath;
                        }
                        else if (type.StartsWith("AlignmentName="))
                        {
                            string alignmentName = type.Replace("AlignmentName=", "");

                            entityManagerData.AlignmentName = alignmentName;
                        }
                        else if (type.StartsWith("adhoc="))
                        {
                            char[] charSeparators = new char[] { ',' };

                            // At most four fields, so a value that contains a comma stays whole in
                            // field 3; an entry with fewer than four fields has no value and is skipped.
                            string[] result = type.Split(charSeparators, 4, StringSplitOptions.None);

                            if (result.Length < 4)
                            {
                                continue;
                            }

                            // The first field still carries the adhoc= prefix and quotes, so it is
                            // compared whole. For adhoc="FUNCTION",a,b,"MAIN, LEFT", field 3 is
                            // "MAIN, LEFT", and removing the quotes gives MAIN, LEFT. An unknown
                            // adhoc name is ignored.
                            if (result[0] == "adhoc=\"BARRIER WIDTH\"")
                            {
                                entityManagerData.BarrierWidth = result[3].Replace("\"", "");
                            }

                            if (result[0] == "adhoc=\"CONST. PHASE\"")
                            {
                                entityManagerData.ConstructionPhase = result[3].Replace("\"", "");
                            }

                            if (result[0] == "adhoc=\"DESIGN NOTES\"")
                            {
                                entityManagerData.DesignNotes = result[3].Replace("\"", "");
                            }

                            if (result[0] == "adhoc=\"FUNCTION\"")
                            {
                                entityManagerData.Function = result[3].Replace("\"", "");
                            }

                            if (result[0] == "adhoc=\"LENGTH RESTRICTION\"")
                            {
                                entityManagerData.LengthRestriction = result[3].Replace("\"", "");
                            }
                        }
                    }
                }

                // Only real Entity Manager objects will have the ApplicationName = "PELTELINEntityManager"
                if (entityManagerData.ApplicationName == "PELTELINEntityManager")
                {
                    // Any other application name, including the default when no 1001 group
                    // appears, discards the record and leaves the object's previous
                    // EntityManagerData as it was.
                    quantityTakeoffObjectData.EntityManagerData = entityManagerData;
                }
            }
            catch (Exception ex)
            {
                // An exception in the loop skips the assignment above, so the object keeps
                // whatever EntityManagerData it had; the error is shown but not rethrown.
                MessageBox.Show("Unable to load Entity Manger Data!\n\nMessage: " + ex.Message, "LoadEntityManagerData", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace QuantityTakeoffManager
{
    public partial class QuantityTakeoffManager
    {
        #region Private Members for Collecting Objects

        /// <summary>
        /// Ids of the model space entities that carry pay item XData and, with includeXRefs, of those
        /// inside resolved external references. The ids are collected into a list first, because the
        /// caller's loop can add debug points to the current space while it runs.
        /// </summary>
        private static List<ObjectId> GetObjectIdsWithPayItemData(bool includeXRefs)
        {
            List<ObjectId> objectIds = new List<ObjectId>();

            // Get the Current Database
            Database acadDatabase = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction acadTransaction = acadDatabase.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)acadTransaction.GetObject(acadDatabase.BlockTableId, OpenMode.ForRead);

                // Model Space, then the Resolved External References
                List<ObjectId> blockIds = new List<ObjectId> { blockTable[BlockTableRecord.ModelSpace] };
                if (includeXRefs)
                {
                    foreach (ObjectId blockId in blockTable)
                    {
                        BlockTableRecord blockTableRecord = (BlockTableRecord)acadTransaction.GetObject(blockId, OpenMode.ForRead);
                        if (blockTableRecord.IsFromExternalReference && blockTableRecord.IsResolved)
                        {
                            blockIds.Add(blockId);
                        }
                    }
                }

                // Keep the Entities that have the Pay Item Data Attached
                foreach (ObjectId blockId in blockIds)
                {
                    foreach (ObjectId entityObjectId in (BlockTableRecord)acadTransaction.GetObject(blockId, OpenMode.ForRead))
                    {
                        if (acadTransaction.GetObject(entityObjectId, OpenMode.ForRead).GetXDataForApplication("AeccUiQTOEntityPayItemData") != null)
                        {
                            objectIds.Add(entityObjectId);
                        }
                    }
                }

                acadTransaction.Commit();
            }

            return objectIds;
        }

        #endregion
    }
}

/*
 * Shared helpers for the tests. They locate the pay-item data folder and the drawings copied
 * beside the test assembly, and open a drawing as the active document. They also run the whole
 * takeoff on the test road, read the current space, and find a named control anywhere in a form's
 * control tree.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using PELTELIN.CADD.Civil3D;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace QuantityTakeoffManager.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// Joined by plain concatenation, so LocalDirectoryReg must end with a path separator.
        /// </summary>
        public static string DataDirectory => PELTELINAutoCADEnvironment.LocalDirectoryReg + @"Data\Pay Item Data\";

        public static string DrawingPath(string fileName) =>
            Path.Combine(Path.GetDirectoryName(typeof(TestSupport).Assembly.Location), "Drawings", fileName);

        /// <summary>Opens a drawing in the stand-in host and makes it the active one.</summary>
        public static Document OpenDrawing(string path)
        {
            Document document = Application.DocumentManager.Open(path);
            // Made active so that code reading MdiActiveDocument, such as ModelSpace, works on
            // this drawing.
            Application.DocumentManager.MdiActiveDocument = document;
            return document;
        }

        /// <summary>The takeoff of the test drawing, as the Compute button runs it.</summary>
        public static QuantityTakeoffData ComputeTestRoad(string alignmentFilter, bool includeXRefs)
        {
            // Each call opens the drawing again and fills a new QuantityTakeoffData, so results
            // from one test don't carry into the next.
            OpenDrawing(DrawingPath("TestRoad.xml"));
            QuantityTakeoffData quantityTakeoffData = new QuantityTakeoffData();
            QuantityTakeoffManager.ComputeQuantityTakeoff(alignmentFilter, includeXRefs, quantityTakeoffData, DataDirectory + "aecmerge.xml");
            return quantityTakeoffData;
        }

        public static BlockTableRecord ModelSpace()
        {
            Database database = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                return (BlockTableRecord)transaction.GetObject(database.CurrentSpaceId, OpenMode.ForRead);
            }
        }

        /// <summary>
        /// Controls.Find with true searches every nested container, and Single throws unless
        /// exactly one control has the name.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();
    }
}

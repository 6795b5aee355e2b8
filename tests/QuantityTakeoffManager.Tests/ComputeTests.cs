/*
 * Exercises the quantity takeoff in two ways. Some tests run the whole computation on the test
 * road drawing and check per-object quantities, alignment and external-reference filtering,
 * messages and that the drawing is left unchanged. Others call one step on a
 * QuantityTakeoffObjectData built in the test: formula parameter overrides, fixed quantities,
 * entity manager records, catalog lookup, and station and offset ranges. The drawing-based tests
 * go through TestSupport.ComputeTestRoad, which opens the drawing and runs ComputeQuantityTakeoff
 * with the catalog from the data folder. QuantityTakeoffManager.EventViewerMessageList is static
 * and shared between tests; the fixed-quantity test clears it before computing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AECC.Interop.Land;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace QuantityTakeoffManager.Tests
{
    public class ComputeTests
    {
        /// <summary>
        /// Flattens each object's pay items into keys made of the object handle, a space and the
        /// trimmed pay item id, mapped to the quantity rounded to two places. Trailing blanks in
        /// catalog ids and floating error such as 78.5398 therefore don't affect the comparison.
        /// ToDictionary throws if one object carries the same trimmed pay item twice.
        /// </summary>
        private static Dictionary<string, double> Quantities(QuantityTakeoffData data) =>
            data.QuantityTakeoffObjectsList.SelectMany(o => o.PayItemDataList.Select(p => new { Key = o.ObjectHandle + " " + p.PayItemId.Trim(), p.ComputedQuantity }))
                .ToDictionary(q => q.Key, q => System.Math.Round(q.ComputedQuantity, 2));

        [Fact]
        public void ComputeGivesEachObjectTheQuantityOfItsFormula()
        {
            QuantityTakeoffData data = TestSupport.ComputeTestRoad("All", true);

            // Worked values: a quarter of the circumference of radius 50 is 2π·50/4 ≈ 78.54.
            // Square feet divided by 9 give square yards, so 1080 gives 120 and 900 gives 100. The
            // asphalt line multiplies 120 by the overridden thickness 2 and by 110, then divides
            // by 2000, giving 13.2.
            Assert.Equal(new Dictionary<string, double>
            {
                ["1A0 0520 1 10"] = 200,       // line length, LF
                ["1A2 0520 1 10"] = 78.54,     // quarter arc of radius 50, LF
                ["1B0 0285 711"] = 120,        // closed polyline, 1080 SF / 9
                ["1B0 0334 1 13"] = 13.2,      // 120 SY x THICKNESS 2 (override) x 110 / 2000
                ["1B1 0285 711"] = 100,        // hatch, 900 SF / 9
                ["1D0 0425 1351"] = 1,         // structure count, EA
                ["1E0 0520 1 10"] = 250,       // line on the side street
                ["2D1 0430175118"] = 300,      // pipe in the external reference
            }, Quantities(data));
            // The pipe from the external reference keeps its own handle, 2D1, alongside the host
            // drawing's objects.
            QuantityTakeoffObjectData pipe = data.QuantityTakeoffObjectsList.Single(o => o.ObjectHandle == "2D1");
            Assert.Equal("P-1", pipe.ObjectName);
            // Stations print as hundreds, a plus sign and a two-decimal remainder, so 100 and 400
            // read 1+00.00 and 4+00.00; the 300 between them matches the pipe's quantity.
            Assert.Equal("1+00.00", pipe.StartStation);
            Assert.Equal("4+00.00", pipe.EndStation);
            // The pay item that the catalog lacks leaves its object out, with a message.
            Assert.Equal("Pay Item \"0999 999  \" Not Found in AECMERGE.xml", QuantityTakeoffManager.EventViewerMessageList.Single().Message);
            // The takeoff leaves the drawing as it was: no points added, the hatch's pattern kept.
            Assert.Equal(10, TestSupport.ModelSpace().Cast<ObjectId>().Count());
            using (Transaction transaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                // The hatch is reopened read-only through the ObjectId that the takeoff recorded
                // for handle 1B1, so the check reads the database rather than the takeoff's own
                // data.
                Hatch hatch = (Hatch)transaction.GetObject(data.QuantityTakeoffObjectsList.Single(o => o.ObjectHandle == "1B1").ObjectId, OpenMode.ForRead);
                Assert.Equal(new object[] { "SOLID", 1.0 }, new object[] { hatch.PatternName, hatch.PatternScale });
            }
        }

        [Fact]
        public void AlignmentFilterAndExternalReferencesChooseTheObjects()
        {
            // Filtering by CL Side keeps only the side-street line.
            Assert.Equal(new[] { "1E0" }, TestSupport.ComputeTestRoad("CL Side", true).QuantityTakeoffObjectsList.Select(o => o.ObjectHandle));
            // CL Main keeps every other object, including the external-reference pipe 2D1 when
            // external references are included.
            Assert.Equal(new[] { "1A0", "1A2", "1B0", "1B1", "1D0", "2D1" }, TestSupport.ComputeTestRoad("CL Main", true).QuantityTakeoffObjectsList.Select(o => o.ObjectHandle));
            // With includeXRefs false the pipe is left out even under All.
            Assert.DoesNotContain("2D1", TestSupport.ComputeTestRoad("All", false).QuantityTakeoffObjectsList.Select(o => o.ObjectHandle));
        }

        [Fact]
        public void FormulaParameterOverridesApplyOnlyTheAnnouncedValuesOfTheirPayItem()
        {
            PayItemData sign = new PayItemData { PayItemId = "0102 99   " };
            sign.ComputeMethodData.UnitOfMeasure = "ED";
            sign.ComputeMethodData.QuantityFactor = "1";
            PayItemData sod = new PayItemData { PayItemId = "0570 1 2  " };
            QuantityTakeoffObjectData data = new QuantityTakeoffObjectData { PayItemDataList = { sign, sod } };
            // The group is the application name, then for each pay item its id (1000), a parameter
            // count (1070) and that many name (1000) and value (1040) pairs. The sod item
            // announces one pair, RATE 6. The sign item announces two, days 10 and ed 3, so the
            // trailing QF 9 falls outside its count.
            data.FormulaParameterXData.FormulaParametersList.AddRange(new[]
            {
                new TypedValue(1001, "AeccUiQTOPayItemFormulaParameters"),
                new TypedValue(1000, "0570 1 2  "), new TypedValue(1070, (short)1), new TypedValue(1000, "RATE"), new TypedValue(1040, 6.0),
                new TypedValue(1000, "0102 99   "), new TypedValue(1070, (short)2), new TypedValue(1000, "days"), new TypedValue(1040, 10.0),
                new TypedValue(1000, "ed"), new TypedValue(1040, 3.0), new TypedValue(1000, "QF"), new TypedValue(1040, 9.0),
            });

            // Names match regardless of case: "days" fills Days, and "ed" matches the unit ED and
            // so fills QuantityValue. Values come back as strings without a decimal part, so 10.0
            // becomes "10".
            QuantityTakeoffManager.ApplyFormulaParameterOverrides(data);

            Assert.Equal("10", sign.ComputeMethodData.Days);
            Assert.Equal("3", sign.ComputeMethodData.QuantityValue);   // named like the unit: a fixed quantity
            Assert.Equal("1", sign.ComputeMethodData.QuantityFactor);  // past the announced count
            Assert.Equal("", sign.ComputeMethodData.Rate);             // another pay item's value
            Assert.Equal("6", sod.ComputeMethodData.Rate);
            Assert.Equal("", sod.ComputeMethodData.Days);
        }

        [Fact]
        public void FixedQuantityReplacesTheFormulaAndAnItemWithoutMethodIsReported()
        {
            PayItemData fixedItem = new PayItemData { PayItemId = "0102 99   " };
            // The second argument FIXED, with a nonzero QuantityValue, makes the quantity value
            // times factor, 3 × 2 = 6, in place of the formula.
            fixedItem.ComputeMethodData.ComputeMethod = "COUNT(ED,FIXED,ELEMENT_COUNT*DAYS*QF)";
            fixedItem.ComputeMethodData.QuantityValue = "3";
            fixedItem.ComputeMethodData.QuantityFactor = "2";
            PayItemData noMethod = new PayItemData { PayItemId = "0522 1    " };
            PayItemData formulaItem = new PayItemData { PayItemId = "0285 711  " };
            // This item is also marked FIXED, but its QuantityValue of 0 lets the formula run:
            // SQRT(81) × 2 = 18.
            formulaItem.ComputeMethodData.ComputeMethod = "AREA(SY,FIXED,SQRT(ELEMENT_AREA)*QF)";
            formulaItem.ComputeMethodData.QuantityValue = "0";
            formulaItem.ComputeMethodData.QuantityFactor = "2";
            // The pay item without a ComputeMethod is the one that yields the single error
            // message.
            QuantityTakeoffObjectData data = new QuantityTakeoffObjectData { Area = 81, PayItemDataList = { fixedItem, noMethod, formulaItem } };
            // Cleared so that Single below sees only this computation's message.
            QuantityTakeoffManager.EventViewerMessageList.Clear();

            QuantityTakeoffManager.ComputePayItemQuantities(data);

            Assert.Equal(6, fixedItem.ComputedQuantity);
            // ComputeMethod is rewritten to the chosen branch: the word FIXED here, and the bare
            // formula text for the other item.
            Assert.Equal("FIXED", fixedItem.ComputeMethodData.ComputeMethod);
            Assert.Equal(18, formulaItem.ComputedQuantity);
            Assert.Equal("SQRT(ELEMENT_AREA)*QF", formulaItem.ComputeMethodData.ComputeMethod);
            Assert.Equal(AeccEventMessageType.aeccEventMessageError, QuantityTakeoffManager.EventViewerMessageList.Single().MessageType);
        }

        [Fact]
        public void EntityManagerGroupsFillTheRecordOnlyForItsApplication()
        {
            QuantityTakeoffObjectData managed = new QuantityTakeoffObjectData();
            // Entries are "Key=Value" strings after the application name. An adhoc entry gives a
            // quoted name and a quoted value, and the comma inside "Phase 1, north" stays in the
            // value. The 1070 number after DESIGN NOTES becomes the record's Value, as "5".
            managed.EntityManagerXData.EntityManagerXDataList.AddRange(new[]
            {
                new TypedValue(1001, "PELTELINEntityManager"),
                new TypedValue(1000, "AlignmentName=CL Main"), new TypedValue(1000, "PayItem=0520 1 10"),
                new TypedValue(1000, "Description=Curb, right"), new TypedValue(1000, "adhoc=\"FUNCTION\",STRING,,\"Storm\""),
                new TypedValue(1000, "adhoc=\"DESIGN NOTES\",STRING,,\"Match existing\""), new TypedValue(1070, (short)5),
                new TypedValue(1000, "adhoc=\"CONST. PHASE\",STRING,,\"Phase 1, north\""),
            });
            QuantityTakeoffObjectData other = new QuantityTakeoffObjectData();
            other.EntityManagerXData.EntityManagerXDataList.AddRange(new[] { new TypedValue(1001, "OtherApplication"), new TypedValue(1000, "AlignmentName=CL Main") });

            EntityManagerDataLoader.LoadEntityManagerData(managed);
            EntityManagerDataLoader.LoadEntityManagerData(other);

            EntityManagerData record = managed.EntityManagerData;
            // Each field of the record is checked against its source entry, in the same order as
            // the extended data.
            Assert.Equal(new[] { "PELTELINEntityManager", "CL Main", "0520 1 10", "Curb, right", "Storm", "Match existing", "5", "Phase 1, north" },
                new[] { record.ApplicationName, record.AlignmentName, record.PayItem, record.Description, record.Function, record.DesignNotes, record.Value, record.ConstructionPhase });
            // A group from another application leaves the record at its defaults: application
            // AutoCAD and an empty alignment.
            Assert.Equal("AutoCAD", other.EntityManagerData.ApplicationName);
            Assert.Equal("", other.EntityManagerData.AlignmentName);
        }

        [Fact]
        public void CatalogLookupTakesTheAdhocNamedLikeTheUnitWhateverTheUnitsCase()
        {
            string catalog = Path.Combine(Path.GetTempPath(), "aecmerge" + Guid.NewGuid().ToString("N") + ".xml");
            // A temporary copy of the catalog spells the unit "Ea" and gives the adhoc named EA
            // the value 4, so the test can see whether the lookup ignores the unit's case.
            File.WriteAllText(catalog, File.ReadAllText(TestSupport.DataDirectory + "aecmerge.xml")
                .Replace("units=\"EA\"", "units=\"Ea\"").Replace("<Adhoc Name=\"EA\" Value=\"0\" />", "<Adhoc Name=\"EA\" Value=\"4\" />"));
            QuantityTakeoffObjectData data = new QuantityTakeoffObjectData();
            data.PayItemXData.EntityPayItemDataList.Add(new TypedValue(1000, "0425 1351 "));

            // LoadPayItemData returns false for this catalogued pay item. The copy is deleted
            // straight away, because the remaining checks read only the loaded data.
            Assert.False(PayItemXmlDataLoader.LoadPayItemData(data, catalog));
            File.Delete(catalog);

            PayItemComputeMethodData method = data.PayItemDataList.Single().ComputeMethodData;
            // The unit comes back upper-cased as EA, and QuantityValue comes from the adhoc of
            // that name.
            Assert.Equal(new[] { "EA", "4" }, new[] { method.UnitOfMeasure, method.QuantityValue });
        }

        [Fact]
        public void StationAndOffsetRangeSkipsPointsBeyondTheAlignment()
        {
            TestSupport.OpenDrawing(TestSupport.DrawingPath("TestRoad.xml"));
            QuantityTakeoffObjectData data = new QuantityTakeoffObjectData();
            data.DataPoints.Add(new Point3d(300, 5, 0));
            data.DataPoints.Add(new Point3d(100, -10, 0));
            data.DataPoints.Add(new Point3d(1200, 0, 0));

            // The expected values show stations following x (300 and 100) and offsets taking y
            // with its sign flipped (y 5 gives -5, y -10 gives 10). The point at x 1200 lies past
            // CL Main and is ignored, and SortStation is the lowest station, 100.
            QuantityTakeoffObjectDataLoader.LoadMinMaxStationAndOffset(Utilities.GetAlignmentByName("CL Main"), data);

            Assert.Equal(new object[] { "1+00.00", "3+00.00", 100.0, -5.0, 10.0 },
                new object[] { data.StartStation, data.EndStation, data.SortStation, data.MinOffset, data.MaxOffset });
        }
    }
}

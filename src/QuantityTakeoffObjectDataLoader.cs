/*
 * Reads an AutoCAD or Civil 3D drawing object into a QuantityTakeoffObjectData record: raw xdata
 * for three registered applications, its count, length, area and name, sample points on or around
 * its geometry, and the station and offset range of those points along a baseline alignment.
 * GetObjectDataPoints gathers the points inside a document lock and transaction, and CollectPoints
 * picks a sampling rule by entity type, or explodes the entity and recurses into the pieces.
 * LoadMinMaxStationAndOffset only reads DataPoints, so LoadGeometryData has to fill them first.
 * Failures on single points or pieces are swallowed or shown in a message box rather than thrown.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using PELTELIN.CADD.Reports;
using System;
using System.Linq;

namespace QuantityTakeoffManager
{
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using System.Windows.Forms;
    using System.Drawing;

    internal class QuantityTakeoffObjectDataLoader
    {
        /// <summary>
        /// When true, GetObjectDataPoints also draws each collected point as a magenta DBPoint in
        /// the current space, which shows where the sampling landed.
        /// </summary>
        private static bool debug = false;

        /// <summary>
        /// Projects every data point onto the baseline and stores the station range and offset
        /// range. With no data points, or none that projects, nothing is written, so the object keeps
        /// its previous station and offset values.
        /// </summary>
        internal static void LoadMinMaxStationAndOffset(Autodesk.Civil.DatabaseServices.Alignment baselineAlignment, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            // The StationOffset ref call fills station and offset; the min and max values start at
            // 0 and are overwritten from the first point that projects.
            double station = 0.0;
            double offset = 0.0;
            double minStation = 0.0;
            double maxStation = 0.0;
            double minOffset = 0.0;
            double maxOffset = 0.0;
            bool firstLoaded = true;

            if (quantityTakeoffObjectData.DataPoints.Count > 0)
            {
                foreach (Point3d pt in quantityTakeoffObjectData.DataPoints)
                {
                    try
                    {
                        // Throws for points the alignment cannot project; those points are
                        // skipped.
                        baselineAlignment.StationOffset(pt.X, pt.Y, ref station, ref offset);

                        // Seeds all four extremes from the first projected point, so the zero
                        // start values never enter the range. Example: stations 100, 250 and 180
                        // give a minimum of 100 and a maximum of 250.
                        if (firstLoaded)
                        {
                            minStation = station;
                            maxStation = station;
                            minOffset = offset;
                            maxOffset = offset;

                            firstLoaded = false;
                        }

                        if (station <= minStation)
                        {
                            minStation = station;
                        }
                        if(station >= maxStation)
                        {
                            maxStation = station;
                        }
                        if (offset <= minOffset)
                        {
                            minOffset = offset;
                        }
                        if (offset >= maxOffset)
                        {
                            maxOffset = offset;
                        }
                    }
                    catch(System.Exception)
                    {

                    }

                }

                // StartStation and EndStation are formatted with station equations, while
                // SortStation keeps the raw minimum number so rows can be ordered numerically.
                if (!firstLoaded)
                {
                    quantityTakeoffObjectData.StartStation = baselineAlignment.GetStationStringWithEquations(minStation);
                    quantityTakeoffObjectData.EndStation = baselineAlignment.GetStationStringWithEquations(maxStation);
                    quantityTakeoffObjectData.SortStation = minStation;
                    quantityTakeoffObjectData.MinOffset = minOffset;
                    quantityTakeoffObjectData.MaxOffset = maxOffset;
                }
            }
        }

        /// <summary>
        /// Appends every TypedValue stored under this registered application name to the list, in
        /// order, starting with the 1001 application name entry. The list is not cleared first, so
        /// a second call adds the values again. When the object has no xdata for the name, the call
        /// returns null and nothing is added.
        /// </summary>
        internal static void LoadEntityManagerXData(DBObject dbObject, EntityManagerXData entityManagerXData)
        {
            ResultBuffer rb = dbObject.GetXDataForApplication("PELTELINEntityManager");

            if(rb != null)
            {
                var rbEnumerator = rb.GetEnumerator();
                while (rbEnumerator.MoveNext())
                {
                    TypedValue rbItem = rbEnumerator.Current;
                    entityManagerXData.EntityManagerXDataList.Add(rbItem);
                }
                rb.Dispose();
            }
        }


        /// <summary>
        /// Follows the same copying pattern as LoadEntityManagerXData, for the pay item xdata
        /// application.
        /// </summary>
        internal static void LoadEntityPayItemXData(DBObject dbObject, EntityPayItemXData payItemXData)
        {
            ResultBuffer rb = dbObject.GetXDataForApplication("AeccUiQTOEntityPayItemData");

            if (rb != null)
            {
                var rbEnumerator = rb.GetEnumerator();
                while (rbEnumerator.MoveNext())
                {
                    TypedValue rbItem = rbEnumerator.Current;
                    payItemXData.EntityPayItemDataList.Add(rbItem);
                }
                rb.Dispose();
            }
        }

        /// <summary>
        /// Follows the same copying pattern, for the formula parameter xdata application.
        /// </summary>
        internal static void LoadPayItemFormulaParametersXData(DBObject dbObject, PayItemFormulaParametersXData formulaParameterXData)
        {
            ResultBuffer rb = dbObject.GetXDataForApplication("AeccUiQTOPayItemFormulaParameters");

            if (rb != null)
            {
                var rbEnumerator = rb.GetEnumerator();
                while (rbEnumerator.MoveNext())
                {
                    TypedValue rbItem = rbEnumerator.Current;
                    formulaParameterXData.FormulaParametersList.Add(rbItem);
                }
                rb.Dispose();
            }
        }

        /// <summary>
        /// Loads the object's data points and its measured quantities: Count is 1 for every object,
        /// Length is a curve's or a pipe's length, Area a closed curve's or a hatch's area, and
        /// ObjectName the name of a block, structure or pipe.
        /// </summary>
        internal static void LoadGeometryData(DBObject dbObject, QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            // Points are gathered before the type checks below, so every entity type gets
            // DataPoints even when no length, area or name applies to it.
            quantityTakeoffObjectData.DataPoints = GetObjectDataPoints(dbObject);
            quantityTakeoffObjectData.Count = 1;

            if (dbObject is Curve curve)
            {
                // Length is the distance along the curve between its start and end parameters,
                // which is the full path length for arcs and splines as well as for straight
                // lines.
                quantityTakeoffObjectData.Length = curve.GetDistanceAtParameter(curve.EndParam) - curve.GetDistanceAtParameter(curve.StartParam);
                // Area is read only for closed curves; an open curve leaves Area untouched.
                if (curve.Closed)
                {
                    quantityTakeoffObjectData.Area = curve.Area;
                }
            }
            else if (dbObject is Hatch hatch)
            {
                quantityTakeoffObjectData.Area = hatch.Area;
            }
            else if (dbObject is Pipe pipe)
            {
                // Pipes use their 2D plan length, not their sloped length.
                quantityTakeoffObjectData.Length = pipe.Length2D;
                quantityTakeoffObjectData.ObjectName = pipe.Name;
            }
            else if (dbObject is Structure structure)
            {
                quantityTakeoffObjectData.ObjectName = structure.Name;
            }
            else if (dbObject is BlockReference blockReference)
            {
                quantityTakeoffObjectData.ObjectName = blockReference.Name;
            }
        }

        /// <summary>
        /// Collects the points for obj inside a lock on the active document and a transaction. The
        /// current space is opened for write only so the debug points can be appended to it. The
        /// cast to Entity throws InvalidCastException for a DBObject that is not an entity. The
        /// transaction is committed so any debug points stay in the drawing.
        /// </summary>
        private static Point3dCollection GetObjectDataPoints(DBObject obj)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            Point3dCollection pts;

            using (var docLock = doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    pts = CollectPoints((Entity)obj);

                    if (debug)
                    {
                        foreach (Point3d pt in pts)
                        {
                            var dbp = new DBPoint(pt);
                            dbp.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Color.Magenta);
                            ms.AppendEntity(dbp);
                            tr.AddNewlyCreatedDBObject(dbp, true);
                        }
                    }
                    tr.Commit();
                }
            }
            return pts;
        }
        
        /// <summary>
        /// Collect points for Civil objects
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        private static Point3dCollection CollectPoints(Entity ent)
        {
            // The first matching type wins. All three kinds of polyline are kept out of the Curve
            // branch, so they reach the explode branch and are sampled segment by segment.
            Point3dCollection pts = new Point3dCollection();

            // Block references and structures each contribute only their position; pipes
            // contribute both end points.
            if (ent is BlockReference)
            {
                BlockReference br = (BlockReference)ent;
                Point3d pt = br.Position;
                pts.Add(pt);
                return pts;
            }
            else if (ent is Structure) //inlets, manholes, pipes, culverts, )
            {
                Structure structure = (Structure)ent;
                Point3d pt = structure.Position;
                pts.Add(pt);
                return pts;
            }
            else if (ent is Pipe)
            {
                Pipe pipe = (Pipe)ent;
                Point3d startPt = pipe.StartPoint;
                Point3d endPt = pipe.EndPoint;
                pts.Add(startPt);
                pts.Add(endPt);
                return pts;
            }
            else if (ent is Curve && !(ent is Polyline) && !(ent is Polyline2d) && !(ent is Polyline3d))
            {
                Curve curve = (Curve)ent;
                // Lines need only their two ends, and other curves get 20 parameter samples.
                // Because the step divides by numPts - 1, the samples run from StartParam to
                // EndParam inclusive. Example: an arc with parameters 0 to 1.5 is sampled at 0,
                // 1.5/19, and so on up to 1.5, and its StartPoint and EndPoint are added around
                // those samples.
                int numPts = ((ent is Line) ? 2 : 20);
                double segLength = curve.EndParam - curve.StartParam;

                pts.Add(curve.StartPoint);
                for (int i = 0; i < numPts; i++)
                {
                    try
                    {
                        // A sample that cannot be evaluated is skipped, and the loop continues
                        // with the next one.
                        Point3d newPt = curve.GetPointAtParameter(curve.StartParam + (i * segLength) / (numPts - 1));
                        pts.Add(newPt);
                    }
                    catch { };
                }
                pts.Add(curve.EndPoint);
            }
            else if (ent is DBPoint)
            {
                pts.Add(((DBPoint)ent).Position);
            }
            else if (ent is DBText)
            {
                // Text uses the four corners of its rotated box, which GetPointsFromBounds works
                // out.
                GetPointsFromBounds((DBText)ent, pts);
            }
            else if (ent is MText)
            {
                // MText supplies its own bounding corner points.
                foreach (Point3d pt in ((MText)ent).GetBoundingPoints())
                {
                    pts.Add(pt);
                }
            }
            else if (ent is Face)
            {
                Face face = (Face)ent;
                try
                {
                    // Reads up to four corners. If one cannot be read, the points collected so far
                    // are kept and the rest are skipped.
                    for (short i = 0; i < 4; i++)
                    {
                        pts.Add(face.GetVertexAt(i));
                    }
                }
                catch { };
            }
            else if (ent is Solid)
            {
                Solid solid = (Solid)ent;
                try
                {
                    // Follows the same four-corner rule as the Face branch, stopping at the first
                    // corner that fails.
                    for (short i = 0; i < 4; i++)
                    {
                        pts.Add(solid.GetPointAt(i));
                    }
                }
                catch { };
            }
            else
            {
                /* Otherwise attempt explode */
                var objs = new DBObjectCollection();
                // When set, hatch is the adjusted clone that is exploded in place of the drawing's
                // hatch and then disposed at the end.
                Hatch hatch = null;
                /* Adjust Hatch pattern for Processing, on a Clone so the Drawing's Hatch stays as it is */
                if (ent is Hatch)
                {
                    try
                    {
                        hatch = (Hatch)ent.Clone();
                        double area = hatch.Area;
                        // Pattern scale and spacing grow with the hatch area, so a large region
                        // explodes into fewer pattern lines than a fixed small spacing would give.
                        // Example: an area of 25000 falls in the band above 10000 and up to
                        // 100000, so it gets a scale and spacing of 10.
                        if (area <= 1000) { hatch.PatternScale = 1; hatch.PatternSpace = 1; }
                        else if (area <= 10000) { hatch.PatternScale = 5; hatch.PatternSpace = 5; }
                        else if (area <= 100000) { hatch.PatternScale = 10; hatch.PatternSpace = 10; }
                        else if (area <= 1000000) { hatch.PatternScale = 50; hatch.PatternSpace = 50; }
                        else { hatch.PatternScale = 100; hatch.PatternSpace = 100; }
                        // The clone is given the predefined ANSI37 pattern and re-evaluated, so
                        // its pattern lines exist before Explode.
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI37");
                        hatch.EvaluateHatch(true);
                    }
                    catch(System.Exception e1)
                    {
                        // If cloning fails, hatch stays null and the drawing's own hatch is
                        // exploded below. If a later setting fails, the partly adjusted clone is
                        // still used.
                        MessageBox.Show($"Unable to Clone Hatch for Perimeter Point Processing!\n\nMessage: {e1.Message}", "CollectPoints", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Explode writes the pieces into objs and leaves the source entity unchanged. Each
                // visible piece goes back into CollectPoints, so a polyline becomes lines and arcs
                // that the Curve branch samples.
                try
                {
                    (hatch ?? ent).Explode(objs);
                    if (objs.Count > 0)
                    {
                        try
                        {
                            foreach (DBObject next in objs)
                            {
                                Entity en = next as Entity;
                                // Invisible pieces add no points. Each piece is disposed after use
                                // because none of them is added to the database.
                                if (en != null && en.Visible)
                                {
                                    foreach (Point3d pt in CollectPoints(en))
                                    {
                                        pts.Add(pt);
                                    }
                                }
                                next.Dispose();
                            }
                        }
                        catch(System.Exception e1)
                        {
                            MessageBox.Show($"Unable to get Points from Exploded Entity Components!\n\nMessage: {e1.Message}", "CollectPoints", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    /* Ignore objects which won't explode */

                }
                catch(System.Exception e1)
                {
                    MessageBox.Show($"Unexpected Exception!\n\nMessage: {e1.Message}\n\nType:{e1.GetType()}", "CollectPoints", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Disposes only the clone; the entity passed in is left to the caller.
                hatch?.Dispose();
            }
            // An entity that matched no branch and could not be exploded returns an empty
            // collection.
            return pts;
        }

        /// <summary>
        /// Get Bounds Corner Points of Given DBText
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="pts"></param>
        private static void GetPointsFromBounds(DBText txt, Point3dCollection pts)
        {
            // Only visible text with computable bounds contributes points; otherwise pts is left
            // unchanged.
            if (txt.Bounds.HasValue)
            {
                if (txt.Visible)
                {
                    //clone text
                    DBText dt = new DBText
                    {
                        Normal = Vector3d.ZAxis,
                        Position = Point3d.Origin,
                        TextString = txt.TextString,
                        TextStyleId = txt.TextStyleId,
                        LineWeight = txt.LineWeight,

                        HorizontalMode = txt.HorizontalMode,
                        VerticalMode = txt.VerticalMode,
                        WidthFactor = txt.WidthFactor,
                        Height = txt.Height,
                        IsMirroredInX = false,
                        IsMirroredInY = false,
                        Oblique = txt.Oblique
                    };
                    // The copy sits at the origin with no rotation and a Z normal, so its MaxPoint
                    // gives the box width in X and height in Y, measured from the origin. Example:
                    // a MaxPoint of (10, 2.5) gives the corners (0,0), (0,2.5), (10,2.5) and
                    // (10,0).
                    if (dt.Bounds.HasValue)
                    {
                        Point3d pt2 = dt.Bounds.Value.MaxPoint;
                        // Corner points of the text box, rotated and placed
                        // on the plane of the original text
                        var points = new Point2d[] {
                                Point2d.Origin,
                                new Point2d(0, pt2.Y),
                                new Point2d(pt2.X, pt2.Y),
                                new Point2d(pt2.X, 0),
                            };
                        // EvaluatePoint treats each rotated 2D corner as coordinates on this
                        // plane, measured from txt.Position.
                        Plane pl = new Plane(txt.Position, txt.Normal);
                        foreach (Point2d pt in points)
                        {
                            pts.Add(pl.EvaluatePoint(pt.RotateBy(txt.Rotation, Point2d.Origin)));
                        }
                    }
                    // The temporary copy is never added to the database, so it is disposed here.
                    dt.Dispose();
                }
            }
        }
    }
}

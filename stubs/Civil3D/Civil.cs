// Stand-in for the Civil 3D managed API (Autodesk.Civil.*) and the one interop enum the plug-in names
// (Autodesk.AECC.Interop.Land): alignments, pipe network parts and the active civil document.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AECC.Interop.Land
{
    public enum AeccEventMessageType { aeccEventMessageError = 0, aeccEventMessageWarning = 1, aeccEventMessageInformation = 2 }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => new CivilDocument(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public class CivilDocument
    {
        private readonly Database database;

        internal CivilDocument(Database database)
        {
            this.database = database;
        }

        /// <summary>The ids of the alignments in model space.</summary>
        public ObjectIdCollection GetAlignmentIds()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            foreach (ObjectId id in (BlockTableRecord)database.CurrentSpaceId.Object)
            {
                if (id.Object is DatabaseServices.Alignment)
                {
                    ids.Add(id);
                }
            }
            return ids;
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// A horizontal alignment along a path of straight segments, stationed from StartingStation. Alignments
    /// sort by name.
    /// </summary>
    public class Alignment : Entity, IComparable<Alignment>
    {
        private readonly List<Point2d> path = new List<Point2d>();

        public string Name { get; set; } = "";
        public double StartingStation { get; set; }

        internal void AddPathVertex(Point2d vertex) => path.Add(vertex);

        public int CompareTo(Alignment other) => string.CompareOrdinal(Name, other.Name);

        /// <summary>
        /// Projects (easting, northing) onto the nearest segment: station along the path, offset negative to
        /// the left. A point beyond either end throws.
        /// </summary>
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            double bestDistance = double.MaxValue, distanceAlong = 0;
            bool found = false;
            for (int i = 0; i + 1 < path.Count; i++)
            {
                Point2d a = path[i], b = path[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y, length = Math.Sqrt(dx * dx + dy * dy);
                double along = ((easting - a.X) * dx + (northing - a.Y) * dy) / length;
                double clamped = Math.Max(0, Math.Min(length, along));
                double px = a.X + dx * clamped / length, py = a.Y + dy * clamped / length;
                double distance = Math.Sqrt((easting - px) * (easting - px) + (northing - py) * (northing - py));
                bool beyondEnd = (i == 0 && along < 0) || (i + 2 == path.Count && along > length);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    found = !beyondEnd;
                    station = StartingStation + distanceAlong + clamped;
                    double cross = dx * (northing - a.Y) - dy * (easting - a.X);
                    offset = cross > 0 ? -distance : distance;
                }
                distanceAlong += length;
            }
            if (!found)
            {
                throw new AutoCAD.Runtime.Exception("ePointNotOnEntity");
            }
        }

        /// <summary>Station text as "12+34.50" for 1234.5.</summary>
        public string GetStationStringWithEquations(double rawStation)
        {
            double hundreds = Math.Floor(rawStation / 100);
            return hundreds.ToString("0") + "+" + (rawStation - hundreds * 100).ToString("00.00", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A pipe network structure (inlet, manhole) at one point.</summary>
    public class Structure : Entity
    {
        public string Name { get; set; } = "";
        public Point3d Position { get; set; }
    }

    /// <summary>A pipe network pipe between two points.</summary>
    public class Pipe : Entity
    {
        public string Name { get; set; } = "";
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length2D => Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));
    }
}

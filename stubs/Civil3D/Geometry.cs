// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): points, vectors and planes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// It has no arithmetic or tolerance-based == operator, unlike AutoCAD's Point3d, so Equals
    /// compares the exact coordinates.
    /// </summary>
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);
    }

    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x; Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public static Point2d Origin => new Point2d(0, 0);

        /// <summary>Rotates the point counterclockwise by angle (radians) about center.</summary>
        public Point2d RotateBy(double angle, Point2d center)
        {
            double dx = X - center.X, dy = Y - center.Y;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new Point2d(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
        }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        internal Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        internal Vector3d GetNormal()
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            return new Vector3d(X / length, Y / length, Z / length);
        }
    }

    /// <summary>A plane through an origin with a normal; its in-plane axes follow the arbitrary axis rule.</summary>
    public class Plane
    {
        private readonly Point3d origin;
        private readonly Vector3d xAxis;
        private readonly Vector3d yAxis;

        public Plane(Point3d origin, Vector3d normal)
        {
            this.origin = origin;
            Vector3d n = normal.GetNormal();
            bool nearZ = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64;
            xAxis = (nearZ ? new Vector3d(0, 1, 0) : Vector3d.ZAxis).CrossProduct(n).GetNormal();
            yAxis = n.CrossProduct(xAxis);
        }

        public Point3d EvaluatePoint(Point2d pt) => new Point3d(
            origin.X + pt.X * xAxis.X + pt.Y * yAxis.X,
            origin.Y + pt.X * xAxis.Y + pt.Y * yAxis.Y,
            origin.Z + pt.X * xAxis.Z + pt.Y * yAxis.Z);
    }

    public class Point3dCollection : IEnumerable
    {
        private readonly List<Point3d> points = new List<Point3d>();

        public int Count => points.Count;

        public int Add(Point3d value)
        {
            points.Add(value);
            return points.Count - 1;
        }

        public IEnumerator GetEnumerator() => points.GetEnumerator();
    }
}

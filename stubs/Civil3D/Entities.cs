// Stand-in for AutoCAD's drawing entities (Autodesk.AutoCAD.DatabaseServices) with real plane geometry:
// parameters, lengths, areas, bounds and explode as the host computes them, arcs left out of polylines.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0 }
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }
    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }

    public class Entity : DBObject
    {
        public Colors.Color Color { get; set; }
        public bool Visible { get; set; } = true;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        /// <summary>
        /// Only DBText overrides this, so lines, arcs, polylines and the other entities give null
        /// here, while AutoCAD returns their geometric extents.
        /// </summary>
        public virtual Extents3d? Bounds => null;

        /// <summary>
        /// Entities that do not override this throw, BlockReference among them, which AutoCAD
        /// explodes into the entities of its block.
        /// </summary>
        public virtual void Explode(DBObjectCollection entitySet)
        {
            throw new Runtime.Exception("eNotApplicable");
        }

        internal static Extents3d? Extents(IEnumerable<Point3d> points) => new Extents3d(
            new Point3d(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
            new Point3d(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)));

        internal static Point3d Offset(Point3d origin, double distance, double angle) =>
            new Point3d(origin.X + distance * Math.Cos(angle), origin.Y + distance * Math.Sin(angle), origin.Z);
    }

    /// <summary>A curve walked by parameter; the distance along it gives its length.</summary>
    public class Curve : Entity
    {
        public virtual double StartParam => 0;
        public virtual double EndParam => 0;
        public virtual bool Closed => false;
        public virtual double Area => 0;
        public Point3d StartPoint => GetPointAtParameter(StartParam);
        public Point3d EndPoint => GetPointAtParameter(EndParam);

        public virtual Point3d GetPointAtParameter(double value)
        {
            throw new Runtime.Exception("eNotApplicable");
        }

        public virtual double GetDistanceAtParameter(double value)
        {
            throw new Runtime.Exception("eNotApplicable");
        }

        internal static double Distance(Point3d a, Point3d b) =>
            Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));

        internal static Point3d Between(Point3d a, Point3d b, double fraction) =>
            new Point3d(a.X + (b.X - a.X) * fraction, a.Y + (b.Y - a.Y) * fraction, a.Z + (b.Z - a.Z) * fraction);
    }

    /// <summary>A line; its parameter is the distance from the start point.</summary>
    public class Line : Curve
    {
        private readonly Point3d start;
        private readonly Point3d end;

        public Line(Point3d startPoint, Point3d endPoint)
        {
            start = startPoint;
            end = endPoint;
        }

        public double Length => Distance(start, end);
        public override double EndParam => Length;
        public override double GetDistanceAtParameter(double value) => value;
        public override Point3d GetPointAtParameter(double value) => Length == 0 ? start : Between(start, end, value / Length);
    }

    /// <summary>A counterclockwise arc; its parameter is the angle in radians.</summary>
    public class Arc : Curve
    {
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }

        public override double StartParam => StartAngle;
        public override double EndParam => EndAngle > StartAngle ? EndAngle : EndAngle + 2 * Math.PI;
        public override double GetDistanceAtParameter(double value) => Radius * (value - StartParam);
        public override Point3d GetPointAtParameter(double value) => Offset(Center, Radius, value);
    }

    /// <summary>A lightweight polyline of straight segments; parameter i is vertex i.</summary>
    public class Polyline : Curve
    {
        private readonly List<Point2d> vertices = new List<Point2d>();

        public int NumberOfVertices => vertices.Count;
        public bool IsClosed { get; set; }
        public override bool Closed => IsClosed;
        public override double EndParam => Math.Max(0, IsClosed ? vertices.Count : vertices.Count - 1);

        /// <summary>Bulges and widths are accepted but not drawn: every segment is straight.</summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            vertices.Insert(index, pt);
        }

        private Point3d Vertex(int index) => new Point3d(vertices[index % vertices.Count].X, vertices[index % vertices.Count].Y, 0);

        public override Point3d GetPointAtParameter(double value)
        {
            int index = Math.Min((int)Math.Floor(value), (int)EndParam - 1);
            return index < 0 ? Vertex(0) : Between(Vertex(index), Vertex(index + 1), value - index);
        }

        public override double GetDistanceAtParameter(double value)
        {
            double distance = 0;
            for (int i = 0; i < value && i < EndParam; i++)
            {
                distance += Distance(Vertex(i), Vertex(i + 1)) * Math.Min(1, value - i);
            }
            return distance;
        }

        /// <summary>The area enclosed as if closed (shoelace).</summary>
        public override double Area => Math.Abs(Enumerable.Range(0, vertices.Count).Sum(i =>
            vertices[i].X * vertices[(i + 1) % vertices.Count].Y - vertices[(i + 1) % vertices.Count].X * vertices[i].Y)) / 2;

        public override void Explode(DBObjectCollection entitySet)
        {
            for (int i = 0; i < EndParam; i++)
            {
                entitySet.Add(new Line(Vertex(i), Vertex(i + 1)));
            }
        }
    }

    /// <summary>
    /// It has no vertices: its parameters are 0 and point or distance queries throw eNotApplicable,
    /// while AutoCAD's Polyline2d and Polyline3d evaluate along their vertices. This also holds for
    /// Polyline3d below.
    /// </summary>
    public class Polyline2d : Curve { }

    public class Polyline3d : Curve { }

    public class BlockReference : Entity
    {
        /// <summary>
        /// Takes the block name, where AutoCAD's constructor takes the ObjectId of the block table
        /// record.
        /// </summary>
        public BlockReference(Point3d position, string name)
        {
            Position = position;
            Name = name;
        }

        public Point3d Position { get; set; }
        public string Name { get; }
    }

    public class DBPoint : Entity
    {
        public DBPoint() { }

        public DBPoint(Point3d position)
        {
            Position = position;
        }

        public Point3d Position { get; set; }
    }

    /// <summary>Single-line text; each character is taken as Height x WidthFactor wide.</summary>
    public class DBText : Entity
    {
        public Point3d Position { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public string TextString { get; set; } = "";
        public ObjectId TextStyleId { get; set; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double Height { get; set; } = 1;
        public double Rotation { get; set; }
        public double Oblique { get; set; }
        public bool IsMirroredInX { get; set; }
        public bool IsMirroredInY { get; set; }

        /// <summary>
        /// The box ignores Oblique, mirroring, Normal and the text modes, so it is always the
        /// rotated upright rectangle from Position; AutoCAD measures the real glyph extents.
        /// </summary>
        public override Extents3d? Bounds
        {
            get
            {
                if (TextString.Length == 0)
                {
                    return null;
                }
                double width = Height * WidthFactor * TextString.Length;
                Point3d right = Offset(Position, width, Rotation);
                return Extents(new[] { Position, right, Offset(Position, Height, Rotation + Math.PI / 2), Offset(right, Height, Rotation + Math.PI / 2) });
            }
        }
    }

    /// <summary>Paragraph text attached at its top left corner; "\P" breaks lines.</summary>
    public class MText : Entity
    {
        public Point3d Location { get; set; }
        public string Contents { get; set; } = "";
        public double Width { get; set; }
        public double TextHeight { get; set; } = 1;
        public double Rotation { get; set; }

        /// <summary>Top left, top right, bottom left and bottom right corners of the text box.</summary>
        public Point3dCollection GetBoundingPoints()
        {
            // Lines are counted only at \P breaks. Text is not wrapped at Width, and each extra
            // line adds 5/3 of TextHeight, whereas AutoCAD lays the text out. For example, two
            // lines at height 3 give 3 × (1 + 5/3) = 8.
            int lines = Contents.Split(new[] { "\\P" }, StringSplitOptions.None).Length;
            double height = TextHeight * (1 + (lines - 1) * 5.0 / 3);
            Point3d topRight = Offset(Location, Width, Rotation);
            Point3dCollection points = new Point3dCollection();
            points.Add(Location);
            points.Add(topRight);
            points.Add(Offset(Location, height, Rotation - Math.PI / 2));
            points.Add(Offset(topRight, height, Rotation - Math.PI / 2));
            return points;
        }
    }

    /// <summary>A 3D face of four corners.</summary>
    public class Face : Entity
    {
        private readonly Point3d[] vertices;

        /// <summary>
        /// The edge visibility flags are ignored, while AutoCAD's Face keeps them.
        /// </summary>
        public Face(Point3d pt0, Point3d pt1, Point3d pt2, Point3d pt3, bool edge1visible, bool edge2visible, bool edge3visible, bool edge4visible)
        {
            vertices = new[] { pt0, pt1, pt2, pt3 };
        }

        public Point3d GetVertexAt(short vertexIndex) => vertices[vertexIndex];
    }

    /// <summary>A 2D solid of four corners.</summary>
    public class Solid : Entity
    {
        private readonly Point3d[] points;

        public Solid(Point3d point1, Point3d point2, Point3d point3, Point3d point4)
        {
            points = new[] { point1, point2, point3, point4 };
        }

        public Point3d GetPointAt(short index) => points[index];
    }

    /// <summary>A hatch over one polygon loop; it explodes into the loop's boundary lines.</summary>
    public class Hatch : Entity
    {
        private readonly Polyline boundary = new Polyline { IsClosed = true };

        public double PatternScale { get; set; } = 1;
        public double PatternSpace { get; set; } = 1;
        public HatchPatternType PatternType { get; private set; }
        public string PatternName { get; private set; } = "SOLID";
        public double Area => boundary.Area;

        internal void AddLoopVertex(Point2d vertex) => boundary.AddVertexAt(boundary.NumberOfVertices, vertex, 0, 0, 0);

        public void SetHatchPattern(HatchPatternType patType, string patName)
        {
            PatternType = patType;
            PatternName = patName;
        }

        /// <summary>
        /// The body is empty here; in AutoCAD this computes the hatch's pattern geometry.
        /// </summary>
        public void EvaluateHatch(bool underestimateNumLines) { }

        public override void Explode(DBObjectCollection entitySet) => boundary.Explode(entitySet);
    }
}

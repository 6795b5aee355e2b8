// Stand-in for AutoCAD's drawing file reader: a plain XML drawing file read into an in-memory Database.
//
// <Drawing>
//   <Alignment handle="A0" name="CL Road 12" start="1000" points="0,0 500,0"/>
//   <Line handle="1A0" points="100,-20 300,-20">
//     <XData app="PELTELINEntityManager"><Group code="1000" value="PayItem=0285 711  "/></XData>
//   </Line>
//   <XRef name="Utilities" path="Road12-Util.xml"/>
// </Drawing>
//
// points: "x,y[,z]" separated by spaces; angles in degrees. Entities: Alignment, Line, Arc (center, radius,
// startAngle, endAngle), Polyline (closed), BlockReference (name), DBPoint, DBText (text, height,
// widthFactor, rotation), MText (text, height, width, rotation), Face, Solid, Hatch (its loop), Structure
// (name), Pipe (name). XData groups: 1000 text, 1040 real, 1070 integer. An XRef whose file exists is read
// into an external reference block definition.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class DrawingFile
    {
        internal static Database Read(string path)
        {
            Database database = new Database();
            BlockTable blockTable = (BlockTable)database.BlockTableId.Object;
            // AutoCAD reads drawings from DWG through Database.ReadDwgFile; here XDocument.Load
            // parses the file as XML, so a DWG path throws an XmlException.
            XElement drawing = XDocument.Load(path).Root;
            ReadEntities(drawing, (BlockTableRecord)database.CurrentSpaceId.Object);
            foreach (XElement xref in drawing.Elements("XRef"))
            {
                string xrefPath = Path.Combine(Path.GetDirectoryName(path), (string)xref.Attribute("path"));
                BlockTableRecord record = new BlockTableRecord { Name = (string)xref.Attribute("name"), IsFromExternalReference = true, IsResolved = File.Exists(xrefPath) };
                blockTable.Add(record);
                if (record.IsResolved)
                {
                    ReadEntities(XDocument.Load(xrefPath).Root, record);
                }
            }
            return database;
        }

        private static void ReadEntities(XElement drawing, BlockTableRecord record)
        {
            foreach (XElement element in drawing.Elements().Where(e => e.Name != "XRef"))
            {
                Entity entity = CreateEntity(element);
                // The handle comes from the element's hexadecimal attribute, or 0 when it is
                // missing, so two entities can share a handle; in AutoCAD, AppendEntity takes only
                // the entity and the database gives each appended object its own handle.
                record.AppendEntity(entity, Convert.ToInt64((string)element.Attribute("handle") ?? "0", 16));
                ResultBuffer xData = new ResultBuffer(element.Elements("XData").SelectMany(x =>
                    new[] { new TypedValue(1001, (string)x.Attribute("app")) }.Concat(x.Elements("Group").Select(ReadGroup))).ToArray());
                if (xData.Any())
                {
                    entity.XData = xData;
                }
            }
        }

        private static TypedValue ReadGroup(XElement group)
        {
            int code = (int)group.Attribute("code");
            string value = (string)group.Attribute("value");
            switch (code)
            {
                case 1040: return new TypedValue(code, Number(value));
                case 1070: return new TypedValue(code, short.Parse(value, CultureInfo.InvariantCulture));
                default: return new TypedValue(code, value);
            }
        }

        private static Entity CreateEntity(XElement e)
        {
            Point3d[] p = ((string)e.Attribute("points") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParsePoint).ToArray();
            string name = (string)e.Attribute("name") ?? "";
            switch (e.Name.LocalName)
            {
                case "Alignment":
                    Alignment alignment = new Alignment { Name = name, StartingStation = Number(e, "start") };
                    foreach (Point3d pt in p) alignment.AddPathVertex(new Point2d(pt.X, pt.Y));
                    return alignment;
                case "Line": return new Line(p[0], p[1]);
                case "Arc": return new Arc(p[0], Number(e, "radius"), Radians(e, "startAngle"), Radians(e, "endAngle"));
                case "Polyline":
                    Polyline polyline = new Polyline { IsClosed = (bool?)e.Attribute("closed") ?? false };
                    foreach (Point3d pt in p) polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(pt.X, pt.Y), 0, 0, 0);
                    return polyline;
                case "BlockReference": return new BlockReference(p[0], name);
                case "DBPoint": return new DBPoint(p[0]);
                case "DBText": return new DBText { Position = p[0], TextString = (string)e.Attribute("text"), Height = Number(e, "height"), WidthFactor = (double?)e.Attribute("widthFactor") ?? 1, Rotation = Radians(e, "rotation") };
                case "MText": return new MText { Location = p[0], Contents = (string)e.Attribute("text"), TextHeight = Number(e, "height"), Width = Number(e, "width"), Rotation = Radians(e, "rotation") };
                case "Face": return new Face(p[0], p[1], p[2], p[3], true, true, true, true);
                case "Solid": return new Solid(p[0], p[1], p[2], p[3]);
                case "Hatch":
                    Hatch hatch = new Hatch();
                    foreach (Point3d pt in p) hatch.AddLoopVertex(new Point2d(pt.X, pt.Y));
                    return hatch;
                case "Structure": return new Structure { Name = name, Position = p[0] };
                case "Pipe": return new Pipe { Name = name, StartPoint = p[0], EndPoint = p[1] };
                default: throw new Runtime.Exception("eUnknownEntityType: " + e.Name.LocalName);
            }
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static double Number(XElement e, string attribute) => (double?)e.Attribute(attribute) ?? 0;

        private static double Radians(XElement e, string attribute) => Number(e, attribute) * Math.PI / 180;

        private static Point3d ParsePoint(string text)
        {
            double[] c = text.Split(',').Select(Number).ToArray();
            return new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }
    }
}

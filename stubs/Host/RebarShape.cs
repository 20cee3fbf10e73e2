// Host stand-in (stubs/): the CAD host is not rebuilt. A rebar shape, loaded from a shape family
// file in the stand-in's plain format or made from another's definition. The file:
//   <RebarShape anchor="1">
//     <Segment letter="A" value="500" />
//     <Segment letter="B" value="300" turn="90" />
//     <Segment letter="R" value="100" arc="180" />
//   </RebarShape>
// Segments run in order from the start. A segment is a line as long as its letter, or with arc an
// arc of that radius turning by arc degrees; turn is the turn in degrees from the segment before,
// for the first from +x (+ = counter-clockwise). value is the letter's default in mm. anchor is
// the point that keeps its place when a letter changes: 0 the start, then in order the end of each
// segment, an arc's centre coming just before its end.
// A loaded shape is of the standard style.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public class RebarShape : Element
    {
        private RebarShapeDefinition _Definition;
        private RebarShapeTerminationsData _Terminations;

        internal RebarShape(Document document, RebarShapeDefinition definition, RebarStyle style, int higherEnd, RebarShapeTerminationsData terminations)
            : base(document, BuiltInCategory.OST_RebarShape)
        {
            _Definition = definition;
            _Terminations = terminations.Copy();
            RebarStyle = style;
            HigherEnd = higherEnd;
            foreach (KeyValuePair<string, double> letter in definition.Defaults)
            {
                AddParameter(letter.Key, null, StorageType.Double, letter.Value);
            }
        }

        public static RebarShape Create(Document doc, RebarShapeDefinition definition, RebarShapeMultiplanarDefinition multiplanarDefinition, RebarStyle style, StirrupTieAttachmentType attachmentType, int higherEnd, RebarShapeTerminationsData terminationsData)
        {
            return new RebarShape(doc, definition, style, higherEnd, terminationsData);
        }

        public RebarStyle RebarStyle { get; private set; }
        public int HigherEnd { get; private set; }

        public RebarShapeDefinition GetRebarShapeDefinition()
        {
            return _Definition;
        }

        /// <summary>
        /// Null: every shape of the stand-in is planar.
        /// </summary>
        public RebarShapeMultiplanarDefinition GetMultiplanarDefinition()
        {
            return null;
        }

        /// <summary>
        /// A copy; changing it leaves the shape as it is.
        /// </summary>
        public RebarShapeTerminationsData GetTerminationsData()
        {
            return _Terminations.Copy();
        }
    }

    /// <summary>
    /// The segments of a shape family file with its letters' defaults (in feet) and anchor.
    /// </summary>
    public class RebarShapeDefinition
    {
        private const double MmPerFoot = 304.8;
        private List<XElement> _Segments = new List<XElement>();

        internal RebarShapeDefinition(XElement root)
        {
            Anchor = (int?)root.Attribute("anchor") ?? 0;
            foreach (XElement segment in root.Elements("Segment"))
            {
                _Segments.Add(segment);
                string letter = (string)segment.Attribute("letter");
                if (!Defaults.ContainsKey(letter))
                {
                    Defaults.Add(letter, Number(segment, "value") / MmPerFoot);
                }
            }
        }

        internal int Anchor { get; private set; }
        internal Dictionary<string, double> Defaults { get; } = new Dictionary<string, double>();

        /// <summary>
        /// The centre line in the shape's own plane (z = 0), from the letters' values, and its
        /// points: the start, then the end of each segment, after an arc's centre.
        /// </summary>
        internal List<Curve> GetCurves(Func<string, double> letterValue, List<XYZ> vertices)
        {
            List<Curve> curves = new List<Curve>();
            XYZ position = new XYZ(), direction = new XYZ(1, 0, 0);
            vertices.Add(position);
            foreach (XElement segment in _Segments)
            {
                double length = letterValue((string)segment.Attribute("letter"));
                direction = Turn(direction, Number(segment, "turn") * Math.PI / 180);
                double sweep = Number(segment, "arc") * Math.PI / 180;
                if (sweep == 0)
                {
                    XYZ end = XYZ.Add(position, direction, length);
                    curves.Add(Line.CreateBound(position, end));
                    position = end;
                }
                else
                {
                    XYZ center = XYZ.Add(position, Turn(direction, Math.Sign(sweep) * Math.PI / 2), length);
                    XYZ radius = XYZ.Add(position, center, -1);
                    XYZ end = XYZ.Add(center, Turn(radius, sweep), 1);
                    curves.Add(Arc.Create(position, end, XYZ.Add(center, Turn(radius, sweep / 2), 1)));
                    vertices.Add(center);
                    position = end;
                    direction = Turn(direction, sweep);
                }
                vertices.Add(position);
            }
            return curves;
        }

        private static double Number(XElement segment, string name)
        {
            XAttribute attribute = segment.Attribute(name);
            return attribute != null ? double.Parse(attribute.Value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// v turned counter-clockwise about z.
        /// </summary>
        private static XYZ Turn(XYZ v, double angle)
        {
            return new XYZ(v.X * Math.Cos(angle) - v.Y * Math.Sin(angle), v.X * Math.Sin(angle) + v.Y * Math.Cos(angle), 0);
        }
    }

    /// <summary>
    /// Of a planar shape there is none.
    /// </summary>
    public class RebarShapeMultiplanarDefinition
    {
    }

    public class RebarShapeTerminationsData
    {
        public RebarTerminationOrientation TerminationOrientationAtStart { get; set; }
        public RebarTerminationOrientation TerminationOrientationAtEnd { get; set; }
        public int HookAngleAtStart { get; set; }
        public int HookAngleAtEnd { get; set; }

        internal RebarShapeTerminationsData Copy()
        {
            return (RebarShapeTerminationsData)MemberwiseClone();
        }
    }

    public enum RebarStyle
    {
        Standard,
        StirrupTie
    }

    public enum RebarTerminationOrientation
    {
        Left,
        Right
    }

    public enum StirrupTieAttachmentType
    {
        InteriorFace
    }
}

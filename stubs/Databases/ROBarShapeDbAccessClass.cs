// Database engine replacement (stubs/): stands in for the bar-shape catalogue engine, a COM server
// that is not here. It reads one plain XML file per catalogue and recognises a bar's shape by the
// plain rule written out below.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BarData = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>>;

namespace ROBarShapeDbLib
{
    /// <summary>
    /// The catalogue file:
    /// <code>
    /// &lt;catalogue units="mm"&gt;
    ///   &lt;shape code="S1"&gt;
    ///     &lt;leg letter="B" value="300" turn="-90" /&gt;
    ///     &lt;leg letter="C" value="400" turn="90" /&gt;
    ///     &lt;hook at="start" angle="135" side="left" /&gt;
    ///   &lt;/shape&gt;
    /// &lt;/catalogue&gt;
    /// </code>
    /// units is the working unit name. Codes and their legs are in order; value is the default of
    /// the leg's letter in working units (a letter repeated on several legs takes its first leg);
    /// turn is the signed turn in degrees from the previous leg into this one (+ =
    /// counter-clockwise); on the first leg it is the turn from +x to the way the catalogue draws
    /// that leg (none: along +x). A hook (at start or end, angle in degrees) turns
    /// to its side as the bar is run from start to end: left is counter-clockwise.
    ///
    /// The recognition rule:
    /// 1. The bar: the first points of the boundary records in order (records without one are
    ///    skipped); the element from one point to the next is an arc when the record has a second
    ///    point (on the arc), else a line. Lines are legs; a line with no turn from the leg before
    ///    lengthens it, a line of no length drops out. An arc must lie between two lines: it is a
    ///    bend whose turn is the change of direction (its side taken from the arc, so a half turn
    ///    has one), and whose corner is where the two legs' lines cross (the arc's ends when they
    ///    are parallel). Any other arc leaves the bar without legs: no code fits it.
    /// 2. The hooks: the signed angles RBCR_PAR_BAR_HOOKA1 (start) and HOOKA2 (end) of
    ///    RBCR_ATT_BAR_DEFPARAM, 0 when none, read at the bar's first recognition since the
    ///    answer overwrites them. Diameter, bend value, node covers and hook lengths do not enter.
    /// 3. A code fits the bar in one of four forms, tried in this order: as given; run from the
    ///    other end (legs and turns in reverse order, turns negated, hook ends swapped and
    ///    negated); mirrored (turns and hooks negated); mirrored and run from the other end. A form
    ///    fits when the leg counts agree and every turn and hook agrees within 0.001 rad.
    /// 4. The answer: RBCR_ATT_BAR_CODE.RBCR_PAR_CODE the code; bit 0 of GetLastStatus when run
    ///    from the other end; RBCR_ATT_ORIENTATION.RBCR_PAR_LONG 1 when mirrored, else 0;
    ///    RBCR_ATT_BAR_TEMPLATE_PARAM one record per letter in leg order, RBCR_PAR_NAME and
    ///    RBCR_PAR_SHAPEPARAM, the length of the letter's first leg between its corners;
    ///    RBCR_ATT_BAR_TEMPLATE_LCS.RBCR_PAR_MATRIX (3 x 4: rows 0, 1 and 2 the images of the
    ///    bar's x, y and z axes, column 3 the translation) taking the bar point where the code's
    ///    first leg starts to the origin and that leg's direction to the way the catalogue draws
    ///    it (the first leg's turn), RBCR_PAR_ORIGIN that point and RBCR_PAR_X_VECTOR the bar
    ///    direction that becomes +x, both in the bar's frame; RBCR_PAR_BAR_HOOKA1 and HOOKA2
    ///    the hooks at the code's start and end: the bar's start and end hooks, or, when run from
    ///    the other end, its end and start hooks negated, so that the caller swaps its hooks and
    ///    turns their sides exactly then.
    /// </summary>
    public class ROBarShapeDbAccessClass : IROBarShapeDbAccess
    {
        private const double AngleTolerance = 0.001;
        private const double LengthTolerance = 1e-6;

        /// <summary>
        /// A code of the catalogue: its legs' letters and defaults, the turn from +x into its first
        /// leg, the turns between its legs (Turns[j] from leg j into leg j + 1) and its signed
        /// hook angles, in radians.
        /// </summary>
        private class Shape
        {
            public string Code;
            public double Start;
            public List<string> Letters = new List<string>();
            public List<double> Values = new List<double>();
            public List<double> Turns = new List<double>();
            public double HookStart;
            public double HookEnd;
        }

        /// <summary>
        /// A leg of a bar between its corners, with its unit direction.
        /// </summary>
        private class Leg
        {
            public double[] Start;
            public double[] End;
            public double[] Dir;
        }

        private string _Units = "";
        private List<Shape> _Shapes = new List<Shape>();
        private Dictionary<int, BarData> _Bars = new Dictionary<int, BarData>();
        private Dictionary<int, double[]> _Hooks = new Dictionary<int, double[]>();
        private int _LastStatus;

        #region catalogue

        public void SetShapeDatabase(string path)
        {
            XElement root = XDocument.Load(path).Root;
            _Units = (string)root.Attribute("units");
            _Shapes = new List<Shape>();
            foreach (XElement element in root.Elements("shape"))
            {
                Shape shape = new Shape();
                shape.Code = (string)element.Attribute("code");
                foreach (XElement leg in element.Elements("leg"))
                {
                    double turn = ((double?)leg.Attribute("turn") ?? 0.0) * Math.PI / 180.0;
                    if (shape.Letters.Count > 0)
                    {
                        shape.Turns.Add(turn);
                    }
                    else
                    {
                        shape.Start = turn;
                    }
                    shape.Letters.Add((string)leg.Attribute("letter"));
                    shape.Values.Add((double)leg.Attribute("value"));
                }
                foreach (XElement hook in element.Elements("hook"))
                {
                    double angle = (double)hook.Attribute("angle") * Math.PI / 180.0;
                    if ((string)hook.Attribute("side") == "right")
                    {
                        angle = -angle;
                    }
                    if ((string)hook.Attribute("at") == "start")
                    {
                        shape.HookStart = angle;
                    }
                    else
                    {
                        shape.HookEnd = angle;
                    }
                }
                _Shapes.Add(shape);
            }
        }

        public int GetShapeSize()
        {
            return _Shapes.Count;
        }

        public string GetShapeName(int index)
        {
            return _Shapes[index].Code;
        }

        public string GetWorkingUnits()
        {
            return _Units;
        }

        #endregion

        #region bars

        public int CreateBar()
        {
            int barId = _Bars.Count + 1;
            _Bars[barId] = new BarData();
            return barId;
        }

        public int CreateShapeBar(string code)
        {
            Shape shape = _Shapes.Find(s => s.Code == code);
            int barId = CreateBar();
            Record(_Bars[barId], "RBCR_ATT_BAR_CODE")["RBCR_PAR_CODE"] = code;
            WriteLetters(_Bars[barId], shape, shape.Values);
            return barId;
        }

        public BarData GetBarData(int barId)
        {
            return _Bars[barId];
        }

        public int SetBarShape(int barId)
        {
            return Recognise(barId, _Shapes);
        }

        public int SetBarShapeTo(int barId, string code)
        {
            return Recognise(barId, _Shapes.FindAll(s => s.Code == code));
        }

        public int GetLastStatus()
        {
            return _LastStatus;
        }

        #endregion

        #region recognition

        /// <summary>
        /// Tries the codes in order, each in its four forms; 1 and the answer written at the first
        /// that fits, else 0.
        /// </summary>
        private int Recognise(int barId, List<Shape> shapes)
        {
            BarData data = _Bars[barId];
            double[] hooks;
            if (!_Hooks.TryGetValue(barId, out hooks))
            {
                Dictionary<string, object> hookParams = Record(data, "RBCR_ATT_BAR_DEFPARAM");
                hooks = new double[] { Number(hookParams, "RBCR_PAR_BAR_HOOKA1"), Number(hookParams, "RBCR_PAR_BAR_HOOKA2") };
                _Hooks[barId] = hooks;
            }
            List<double> turns;
            List<Leg> legs = GetLegs(data, out turns);
            if (legs == null)
            {
                return 0;
            }
            foreach (Shape shape in shapes)
            {
                if (shape.Letters.Count != legs.Count)
                {
                    continue;
                }
                for (int form = 0; form < 4; form++)
                {
                    bool reversed = (form & 1) != 0;
                    bool mirrored = (form & 2) != 0;
                    if (Fits(shape, turns, hooks, reversed, mirrored))
                    {
                        WriteAnswer(data, shape, legs, hooks, reversed, mirrored);
                        _LastStatus = reversed ? 1 : 0;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The bar's legs and the turns between them (rule 1), or null when it has none.
        /// </summary>
        private static List<Leg> GetLegs(BarData data, out List<double> turns)
        {
            turns = new List<double>();
            List<double[]> points = new List<double[]>();
            List<double[]> middles = new List<double[]>();
            List<Dictionary<string, object>> records;
            if (data.TryGetValue("RBCR_ATT_BOUNDARYSEGMENT", out records))
            {
                foreach (Dictionary<string, object> record in records)
                {
                    object point;
                    object middle;
                    if (record.TryGetValue("RBCR_PAR_BOUNDARYSEGMENT_FIRSTPOINT", out point))
                    {
                        points.Add((double[])point);
                        middles.Add(record.TryGetValue("RBCR_PAR_BOUNDARYSEGMENT_CURVESECONDPOINT", out middle) ? (double[])middle : null);
                    }
                }
            }
            List<Leg> legs = new List<Leg>();
            double[] arcStart = null;
            double[] arcMiddle = null;
            for (int i = 0; i + 1 < points.Count; i++)
            {
                double[] a = points[i];
                double[] b = points[i + 1];
                if (middles[i] != null)
                {
                    if (legs.Count == 0 || arcMiddle != null)
                    {
                        return null;
                    }
                    arcStart = a;
                    arcMiddle = middles[i];
                    continue;
                }
                double length = Distance(a, b);
                if (length < LengthTolerance)
                {
                    continue;
                }
                double[] dir = new double[] { (b[0] - a[0]) / length, (b[1] - a[1]) / length };
                if (legs.Count == 0)
                {
                    legs.Add(new Leg { Start = a, End = b, Dir = dir });
                    continue;
                }
                Leg last = legs[legs.Count - 1];
                double cross = Cross(last.Dir, dir);
                double turn = Math.Atan2(cross, last.Dir[0] * dir[0] + last.Dir[1] * dir[1]);
                double[] start = a;
                if (arcMiddle != null)
                {
                    turn = Math.Abs(turn) * Math.Sign(Cross(last.Dir, new double[] { arcMiddle[0] - arcStart[0], arcMiddle[1] - arcStart[1] }));
                    if (Math.Abs(cross) > LengthTolerance)
                    {
                        double s = Cross(new double[] { a[0] - last.End[0], a[1] - last.End[1] }, dir) / cross;
                        last.End = new double[] { last.End[0] + s * last.Dir[0], last.End[1] + s * last.Dir[1] };
                        start = last.End;
                    }
                    arcMiddle = null;
                }
                if (Math.Abs(turn) < AngleTolerance)
                {
                    last.End = b;
                }
                else
                {
                    turns.Add(turn);
                    legs.Add(new Leg { Start = start, End = b, Dir = dir });
                }
            }
            return arcMiddle == null && legs.Count > 0 ? legs : null;
        }

        /// <summary>
        /// Whether the code fits the bar in the form (rule 3).
        /// </summary>
        private static bool Fits(Shape shape, List<double> turns, double[] hooks, bool reversed, bool mirrored)
        {
            double sign = mirrored ? -1.0 : 1.0;
            int n = turns.Count;
            for (int j = 0; j < n; j++)
            {
                double turn = reversed ? -turns[n - 1 - j] : turns[j];
                if (Math.Abs(sign * turn - shape.Turns[j]) > AngleTolerance)
                {
                    return false;
                }
            }
            double start = reversed ? -hooks[1] : hooks[0];
            double end = reversed ? -hooks[0] : hooks[1];
            return Math.Abs(sign * start - shape.HookStart) <= AngleTolerance && Math.Abs(sign * end - shape.HookEnd) <= AngleTolerance;
        }

        /// <summary>
        /// Writes the code, letters, frame, mirror flag and hooks of a fit (rule 4).
        /// </summary>
        private static void WriteAnswer(BarData data, Shape shape, List<Leg> legs, double[] hooks, bool reversed, bool mirrored)
        {
            int n = legs.Count;
            List<double> lengths = new List<double>();
            for (int j = 0; j < n; j++)
            {
                Leg leg = legs[reversed ? n - 1 - j : j];
                lengths.Add(Distance(leg.Start, leg.End));
            }
            Record(data, "RBCR_ATT_BAR_CODE")["RBCR_PAR_CODE"] = shape.Code;
            WriteLetters(data, shape, lengths);
            Record(data, "RBCR_ATT_ORIENTATION")["RBCR_PAR_LONG"] = mirrored ? 1 : 0;
            // The code's first leg starts at o and runs along d; w is d turned a quarter turn
            // counter-clockwise, or clockwise when mirrored. Turned by the first leg's turn, they
            // give u and v, the bar directions that become +x and +y.
            double[] o = reversed ? legs[n - 1].End : legs[0].Start;
            double[] d = reversed ? new double[] { -legs[n - 1].Dir[0], -legs[n - 1].Dir[1] } : legs[0].Dir;
            double sign = mirrored ? -1.0 : 1.0;
            double[] w = new double[] { -sign * d[1], sign * d[0] };
            double c = Math.Cos(shape.Start);
            double s = Math.Sin(shape.Start);
            double[] u = new double[] { c * d[0] - s * w[0], c * d[1] - s * w[1] };
            double[] v = new double[] { s * d[0] + c * w[0], s * d[1] + c * w[1] };
            double[,] matrix = new double[3, 4];
            matrix[0, 0] = u[0];
            matrix[0, 1] = v[0];
            matrix[1, 0] = u[1];
            matrix[1, 1] = v[1];
            matrix[2, 2] = sign;
            matrix[0, 3] = -(o[0] * u[0] + o[1] * u[1]);
            matrix[1, 3] = -(o[0] * v[0] + o[1] * v[1]);
            Dictionary<string, object> frame = Record(data, "RBCR_ATT_BAR_TEMPLATE_LCS");
            frame["RBCR_PAR_MATRIX"] = matrix;
            frame["RBCR_PAR_ORIGIN"] = new double[] { o[0], o[1], 0.0 };
            frame["RBCR_PAR_X_VECTOR"] = new double[] { u[0], u[1], 0.0 };
            double k = reversed ? -1.0 : 1.0;
            Dictionary<string, object> hookParams = Record(data, "RBCR_ATT_BAR_DEFPARAM");
            hookParams["RBCR_PAR_BAR_HOOKA1"] = k * hooks[reversed ? 1 : 0];
            hookParams["RBCR_PAR_BAR_HOOKA2"] = k * hooks[reversed ? 0 : 1];
        }

        /// <summary>
        /// One RBCR_ATT_BAR_TEMPLATE_PARAM record per letter, in leg order, with the value of its
        /// first leg.
        /// </summary>
        private static void WriteLetters(BarData data, Shape shape, List<double> legValues)
        {
            List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
            List<string> letters = new List<string>();
            for (int j = 0; j < shape.Letters.Count; j++)
            {
                if (!letters.Contains(shape.Letters[j]))
                {
                    letters.Add(shape.Letters[j]);
                    records.Add(new Dictionary<string, object> { { "RBCR_PAR_NAME", shape.Letters[j] }, { "RBCR_PAR_SHAPEPARAM", legValues[j] } });
                }
            }
            data["RBCR_ATT_BAR_TEMPLATE_PARAM"] = records;
        }

        #endregion

        #region helpers

        /// <summary>
        /// The single record of the attribute, made when missing.
        /// </summary>
        private static Dictionary<string, object> Record(BarData data, string att)
        {
            List<Dictionary<string, object>> records;
            if (!data.TryGetValue(att, out records))
            {
                records = new List<Dictionary<string, object>>();
                data[att] = records;
            }
            if (records.Count == 0)
            {
                records.Add(new Dictionary<string, object>());
            }
            return records[0];
        }

        private static double Number(Dictionary<string, object> record, string par)
        {
            object value;
            return record.TryGetValue(par, out value) ? Convert.ToDouble(value) : 0.0;
        }

        private static double Distance(double[] a, double[] b)
        {
            return Math.Sqrt((b[0] - a[0]) * (b[0] - a[0]) + (b[1] - a[1]) * (b[1] - a[1]));
        }

        private static double Cross(double[] a, double[] b)
        {
            return a[0] * b[1] - a[1] * b[0];
        }

        #endregion
    }
}

// Database engine replacement (stubs/): stands in for the bar-norm database engine. It reads one
// plain XML norm file per Load and answers the reads by steel, diameter and hook-angle index.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ROBarNormDbLib
{
    /// <summary>
    /// The norm file, numbers with a decimal point, in the units IsMetric names:
    /// <code>
    /// &lt;BarNorm IsMetric="1" HookLenMode="0" HookAngles="90 135 180"&gt;
    ///   &lt;Steel Name="B500B"&gt;
    ///     &lt;Diam Name="10" Plain="0" Mass="0.617" Stress="500" Diameter="10" MaxLength="12000"
    ///       BendDiam="40" HookBendDiam="40" StirrupBendDiam="40" StirrupHookBendDiam="40"
    ///       HookLength="100 50 50" StirrupHookLength="100 50 50"
    ///       SeismicHookLength="100 50 50" SeismicStirrupHookLength="100 100 100"/&gt;
    /// </code>
    /// Each hook-length list holds one value per hook angle, in the order of HookAngles.
    /// </summary>
    public class BarNormDbAccess : IBarNormDbAccess
    {
        private XElement _Norm;
        private List<XElement> _Steels = new List<XElement>();
        private List<List<XElement>> _Diams = new List<List<XElement>>();
        private bool _Seismic;
        private bool _Stirrup;

        public void Load(string path)
        {
            _Norm = XDocument.Load(path).Root;
            _Steels = _Norm.Elements("Steel").ToList();
            _Diams = _Steels.Select(s => s.Elements("Diam").ToList()).ToList();
        }

        public int SteelSize()
        {
            return _Steels.Count;
        }

        public int Steel_DiamSize(int steel)
        {
            return _Diams[steel].Count;
        }

        public string GetSteel(int steel)
        {
            return (string)_Steels[steel].Attribute("Name");
        }

        public string GetSteelDiam_Name(int steel, int diam)
        {
            return (string)_Diams[steel][diam].Attribute("Name");
        }

        public int IsMetric()
        {
            return (int)Number(_Norm, "IsMetric");
        }

        public int GetSteelDiam_IsPlain(int steel, int diam)
        {
            return (int)Number(_Diams[steel][diam], "Plain");
        }

        public double GetSteelDiam_Mass(int steel, int diam)
        {
            return Number(_Diams[steel][diam], "Mass");
        }

        public double GetSteelDiam_Stress(int steel, int diam)
        {
            return Number(_Diams[steel][diam], "Stress");
        }

        public void SetIsSeismic(int seismic)
        {
            _Seismic = seismic != 0;
        }

        public void SetIsStirrup(int stirrup)
        {
            _Stirrup = stirrup != 0;
        }

        public double GetSteelDiam(int steel, int diam)
        {
            return Number(_Diams[steel][diam], "Diameter");
        }

        public double GetSteelDiam_HookBendDiam(int steel, int diam)
        {
            return Number(_Diams[steel][diam], _Stirrup ? "StirrupHookBendDiam" : "HookBendDiam");
        }

        public double GetSteelDiam_BendDiam(int steel, int diam)
        {
            return Number(_Diams[steel][diam], _Stirrup ? "StirrupBendDiam" : "BendDiam");
        }

        public double GetSteelDiam_MaxLength(int steel, int diam)
        {
            return Number(_Diams[steel][diam], "MaxLength");
        }

        public int HookAngleSize()
        {
            return List(_Norm, "HookAngles").Length;
        }

        public int GetHookLenMode()
        {
            return (int)Number(_Norm, "HookLenMode");
        }

        public double GetHookAngle(int angle)
        {
            return List(_Norm, "HookAngles")[angle];
        }

        /// <summary>
        /// The hook length for the hook angle of that index, of the list that the seismic and
        /// stirrup switches select.
        /// </summary>
        public double GetSteelDiam_HookLength(int steel, int diam, int angle)
        {
            string list = (_Seismic ? "Seismic" : "") + (_Stirrup ? "Stirrup" : "") + "HookLength";
            return List(_Diams[steel][diam], list)[angle];
        }

        private static double Number(XElement element, string attribute)
        {
            return double.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);
        }

        private static double[] List(XElement element, string attribute)
        {
            return ((string)element.Attribute(attribute))
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => double.Parse(v, CultureInfo.InvariantCulture))
                .ToArray();
        }
    }
}

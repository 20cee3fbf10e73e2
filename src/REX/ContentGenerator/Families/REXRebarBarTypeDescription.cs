/*
 * Describes a rebar bar type: steel grade, bar size, diameters, limits and four hook-length
 * tables, one for each combination of stirrup versus bar and seismic versus standard.
 * REXRebarBarTypeHook stores one length per 90, 135 and 180 degree angle. GetHooks picks the table
 * that GetHookLength and SetHookLength then read or write. The remaining methods map the same data
 * to other forms: a versioned property-name list, database parameters split into identity and
 * characteristic groups, and an identity composite that round-trips steel, size, database name and
 * the plain flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXRebarBarTypeDescription : REXDBDescription
    {
        #region fields

        private string _Steel;
        private string _BarSize;
        private double _StandardBendDiameter;
        private double _StirrupBendDiameter;
        private double _StandardBendDiamBar;
        private double _StirrupBendDiamBar;
        private double _StandardBendDiamHook;
        private double _StirrupBendDiamHook;
        private double _BarDiameter;
        private double _MaxLength;

        private double _Mass;
        private double _CharacteristicYieldStress;
        /// <summary>
        /// The four hook tables; GetHooks selects among them by the stirrup and seismic flags.
        /// </summary>
        private REXRebarBarTypeHook _BarHook;
        private REXRebarBarTypeHook _StirrupHook;
        private REXRebarBarTypeHook _BarHookSeismic;
        private REXRebarBarTypeHook _StirrupHookSeismic;
        private bool _PlainBar;

        #endregion
        #region properties

        public double Mass
        {
            get { return _Mass; }
            set { _Mass = value; }
        }
        public double CharacteristicYieldStress
        {
            get { return _CharacteristicYieldStress; }
            set { _CharacteristicYieldStress = value; }
        }

        public string Steel
        {
            get { return _Steel; }
            set { _Steel = value; }
        }
        public string BarSize
        {
            get { return _BarSize; }
            set { _BarSize = value; }
        }
        public double StandardBendDiameter
        {
            get { return _StandardBendDiameter; }
            set { _StandardBendDiameter = value; }
        }
        public double StirrupBendDiameter
        {
            get { return _StirrupBendDiameter; }
            set { _StirrupBendDiameter = value; }
        }
        public double StandardBendDiamBar
        {
            get { return _StandardBendDiamBar; }
            set { _StandardBendDiamBar = value; }
        }
        public double StirrupBendDiamBar
        {
            get { return _StirrupBendDiamBar; }
            set { _StirrupBendDiamBar = value; }
        }
        public double StandardBendDiamHook
        {
            get { return _StandardBendDiamHook; }
            set { _StandardBendDiamHook = value; }
        }
        public double StirrupBendDiamHook
        {
            get { return _StirrupBendDiamHook; }
            set { _StirrupBendDiamHook = value; }
        }
        public double BarDiameter
        {
            get { return _BarDiameter; }
            set { _BarDiameter = value; }
        }
        public double MaxLength
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }
        public REXRebarBarTypeHook BarHook
        {
            get { return _BarHook; }
            set { _BarHook = value; }
        }
        public REXRebarBarTypeHook StirrupHook
        {
            get { return _StirrupHook; }
            set { _StirrupHook = value; }
        }
        public REXRebarBarTypeHook BarHookSeismic
        {
            get { return _BarHookSeismic; }
            set { _BarHookSeismic = value; }
        }
        public REXRebarBarTypeHook StirrupHookSeismic
        {
            get { return _StirrupHookSeismic; }
            set { _StirrupHookSeismic = value; }
        }
        public bool PlainBar
        {
            get { return _PlainBar; }
            set { _PlainBar = value; }
        }

        #endregion
        #region constructors

        /// <summary>
        /// Both the default and the database-name constructors create all four hook tables, so hook
        /// lookups find an object after either.
        /// </summary>
        public REXRebarBarTypeDescription() : base()
        {
            _BarHook = new REXRebarBarTypeHook();
            _StirrupHook = new REXRebarBarTypeHook();
            _BarHookSeismic = new REXRebarBarTypeHook();
            _StirrupHookSeismic = new REXRebarBarTypeHook();
        }
        protected REXRebarBarTypeDescription(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public REXRebarBarTypeDescription(string dbName) : base(dbName)
        {
            _BarHook = new REXRebarBarTypeHook();
            _StirrupHook = new REXRebarBarTypeHook();
            _BarHookSeismic = new REXRebarBarTypeHook();
            _StirrupHookSeismic = new REXRebarBarTypeHook();
        }
        /// <summary>
        /// Each hook table is rebuilt as a new REXRebarBarTypeHook from the pattern's table, so the
        /// copy holds its own hook objects instead of sharing the pattern's.
        /// </summary>
        public REXRebarBarTypeDescription(REXRebarBarTypeDescription pattern) : base(pattern)
        {
            _BarHook = new REXRebarBarTypeHook(pattern._BarHook);
            _StirrupHook = new REXRebarBarTypeHook(pattern._StirrupHook);
            _BarHookSeismic = new REXRebarBarTypeHook(pattern._BarHookSeismic);
            _StirrupHookSeismic = new REXRebarBarTypeHook(pattern._StirrupHookSeismic);
        }
        public override object Clone()
        {
            return new REXRebarBarTypeDescription(this);
        }

        #endregion
        #region functions

        /// <summary>
        /// Joins grade and size with a hyphen: Steel "B500" and BarSize "12" give "B500-12". A null
        /// part concatenates as empty, so a missing size gives "B500-".
        /// </summary>
        public override string GetName()
        {
            return _Steel + "-" + _BarSize;
        }
        /// <summary>
        /// Reads the length for the angle from the table GetHooks picks; any angle other than 90 or
        /// 135 reads the 180 entry.
        /// </summary>
        public double GetHookLength(bool stirrup, bool seismic, EHookAngles angle)
        {
            REXRebarBarTypeHook hook = GetHooks(stirrup, seismic);
            return hook.GetLenght(angle);
        }
        /// <summary>
        /// Writes val into the table GetHooks picks, under the given angle; an angle outside the
        /// three named cases is ignored by SetLenght.
        /// </summary>
        public void SetHookLength(bool stirrup, bool seismic, EHookAngles angle, double val, bool enlarge)
        {
            double enlargement = 0.0;
            REXRebarBarTypeHook hook = GetHooks(stirrup, seismic);
            hook.SetLenght(angle, val + enlargement);

        }
        /// <summary>
        /// Two flags choose one of four tables. For example, stirrup true and seismic false gives
        /// the standard stirrup table, while stirrup false and seismic true gives the seismic bar
        /// table.
        /// </summary>
        private REXRebarBarTypeHook GetHooks(bool stirrup, bool seismic)
        {
            if (stirrup)
            {
                if (!seismic)
                    return this._StirrupHook;
                else
                    return this._StirrupHookSeismic;
            }
            else 
            {
                if (!seismic)
                    return this._BarHook;
                else
                    return this._BarHookSeismic;
            }
        }

        #endregion
        #region RevitCopyPaste

        internal override REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            // Starts from an empty parameter set, so only the groups requested by the flags appear
            // in it.
            REXDBParams mapC = new REXDBParams();
            this.FillDBParams(mapC, identity, characteristic);
            return mapC;
        }
        /// <summary>
        /// Identity adds db, Steel, Rebar_size and PlainBar; characteristic adds the standard and
        /// stirrup bend diameters and the bar diameter. With both flags false nothing is written.
        /// The db and Rebar_size keys are the same ones the identity composite uses.
        /// </summary>
        internal override void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            if (identity)
            {
                dbdesc.SetParam("db", this.DBName);
                dbdesc.SetParam("Steel", this._Steel);
                dbdesc.SetParam("Rebar_size", this._BarSize);
                dbdesc.SetParam("PlainBar", this._PlainBar);
            }
            if (characteristic)
            {
                dbdesc.SetParam("stand_bend_diam", this._StandardBendDiameter);
                dbdesc.SetParam("stirr_bend_diam", this._StirrupBendDiameter);
                dbdesc.SetParam("bar_diam", this._BarDiameter);
            }
        }
        /// <summary>
        /// Extends the base list with names by version. Every version gets the nine core names;
        /// above 1 come the length limit and four bend diameters, above 3 yield stress and mass,
        /// and above 4 PlainBar. Version 4 thus adds 9 + 5 + 2 = 16 names, and version 5 adds 17.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> list = base.GetPropertyStringList(Version);
            list.AddRange(new string[] {
                "Steel", "BarSize", "StandardBendDiameter", "StirrupBendDiameter","BarDiameter",
                "BarHook","StirrupHook","BarHookSeismic","StirrupHookSeismic"});
            if (Version > 1)
            {
                list.Add("MaxLength");
                list.Add("StandardBendDiamBar");
                list.Add("StirrupBendDiamBar");
                list.Add("StandardBendDiamHook");
                list.Add("StirrupBendDiamHook");
            }
            if (Version > 3)
            {
                list.Add("CharacteristicYieldStress");
                list.Add("Mass");
            }
            if (Version > 4)
            {
                list.Add("PlainBar");
            }
            return list;
        }

        #endregion
        #region CompositeMethods

        /// <summary>
        /// The steel grade becomes the composite name and the size, database and plain flag are
        /// attributes. FillIdentityComposite reads these same keys back.
        /// </summary>
        internal override REX.ContentGenerator.Converters.CompositeLevel GetIdentityComposite()
        {
            REX.ContentGenerator.Converters.CompositeLevel cl = new REX.ContentGenerator.Converters.CompositeLevel(null, "Alias", this.Steel);
            cl.AddAttribute("Rebar_size", this.BarSize);
            cl.AddAttribute("db", DBName);
            cl.AddAttribute("PlainBar", this.PlainBar.ToString());
            return cl;
        }
        /// <summary>
        /// Steel is always overwritten from the composite name; db, size and the plain flag change
        /// only when their attribute is present, otherwise the current values stay.
        /// </summary>
        internal override void FillIdentityComposite(REX.ContentGenerator.Converters.CompositeLevel cl)
        {
            Steel = cl.name;
            Object val = cl.GetAttribute("db");
            if (val != null) DBName = val.ToString();
            val = cl.GetAttribute("Rebar_size");
            if (val != null) BarSize = val.ToString();
            val = cl.GetAttribute("PlainBar");
            // GetIdentityComposite stores the flag as bool.ToString(), "True" or "False", which
            // Convert.ToBoolean parses back.
            if (val != null) PlainBar = Convert.ToBoolean(val);
        }

        #endregion
    }
    /// <summary>
    /// Hook length table for one bar type and hook kind, holding one value per standard hook angle.
    /// </summary>
    [Serializable()]
    public class REXRebarBarTypeHook : REXDescription
    {
        private double _Angle90;
        private double _Angle135;
        private double _Angle180;

        public double Angle90
        {
            get { return _Angle90; }
            set { _Angle90 = value; }
        }
        public double Angle135
        {
            get { return _Angle135; }
            set { _Angle135 = value; }
        }
        public double Angle180
        {
            get { return _Angle180; }
            set { _Angle180 = value; }
        }

        public REXRebarBarTypeHook() : base()
        {
        }
        /// <summary>
        /// The body is empty; any copying of the three angles is left to the REXDescription copy
        /// constructor.
        /// </summary>
        public REXRebarBarTypeHook(REXRebarBarTypeHook pattern) : base(pattern)
        {
        }
        protected REXRebarBarTypeHook(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        /// <summary>
        /// Unmatched enum values fall through to Angle180, so only angle90 and angle135 select
        /// another entry.
        /// </summary>
        public double GetLenght(EHookAngles angle)
        {
            switch (angle)
            {
                case EHookAngles.angle90:

                        return Angle90;
                case EHookAngles.angle135:
                    return Angle135;
                default:
                    return Angle180;
            }
        }
        /// <summary>
        /// Unlike GetLenght there is no default branch, so an angle value outside the three cases
        /// leaves every entry unchanged.
        /// </summary>
        public void SetLenght(EHookAngles angle, double val)
        {
            switch (angle)
            {
                case EHookAngles.angle90:
                    this.Angle90 = val;
                    break;
                case EHookAngles.angle135:
                    this.Angle135 = val;
                    break;
                case EHookAngles.angle180:
                    this.Angle180 = val;
                    break;

            }
        }

        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> list = base.GetPropertyStringList(Version);
            // These names match the three angle properties and are the same for every version.
            list.AddRange(new string[] { "Angle90", "Angle135", "Angle180" });
            return list;
        }
        public override object Clone()
        {
            return new REXRebarBarTypeHook(this);
        }
    }
}

/*
 * Describes a rebar hook: its standard angle or a free angle value, a rounded multiplier, stirrup
 * and seismic flags, and a left or right orientation. AngleValue turns the three standard angles
 * into fixed radians and falls back to the stored value otherwise. The copy constructor, the
 * database parameters and the versioned property list all build on these fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXRebarHookDescription : REXDescription
    {
        #region fields

        private EHookAngles _Angle;
        private double _AngleValue;
        private double _Multiplier;
        private Boolean _Stirrup;
        private Boolean _Seismic;
        private EHookOrient _HookOrient;

        #endregion
        #region properties

        public EHookAngles Angle
        {
            get { return _Angle; }
            set { _Angle = value; }
        }
        /// <summary>
        /// For angle135 the getter returns Math.PI * 3 / 4, about 2.356. The setter always stores
        /// into _AngleValue, but the getter shows that value only when Angle is none of the three
        /// standard values.
        /// </summary>
        public double AngleValue
        {
            get
            {
                switch (_Angle)
                {
                    case EHookAngles.angle90:
                            return Math.PI / 2;
                    case EHookAngles.angle135:
                        return Math.PI * 3 / 4;
                    case EHookAngles.angle180:
                        return Math.PI;
                    default:
                        return _AngleValue;
                }
            }
            set { _AngleValue = value; }
        }
        public double Multiplier
        {
            // Both get and set round to one decimal with Math.Round's default to-even midpoint
            // rule: setting 2.46 stores 2.5, and 0.25 becomes 0.2.
            get { return Math.Round(_Multiplier,1); }
            set { _Multiplier = Math.Round(value, 1); }
        }
        public bool Stirrup
        {
            get { return _Stirrup; }
            set { _Stirrup = value; }
        }
        public bool Seismic
        {
            get { return _Seismic; }
            set { _Seismic = value; }
        }
        public EHookOrient HookOrient
        {
            get { return _HookOrient; }
            set { _HookOrient = value; }
        }

        #endregion
        #region constructors

        public REXRebarHookDescription() : base()
        {
        }
        protected REXRebarHookDescription(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public REXRebarHookDescription(REXRebarHookDescription pattern)
        {
            this.Angle = pattern.Angle;
            this.Multiplier = pattern.Multiplier;
            this.Stirrup = pattern.Stirrup;
            this.Seismic = pattern.Seismic;
            // Copied from the field because the AngleValue getter would return the fixed radian
            // value for a standard angle instead of the stored one.
            this._AngleValue = pattern._AngleValue;
            this.HookOrient = pattern.HookOrient;
        }

        #endregion
        #region clone

        public override object Clone()
        {
            return new REXRebarHookDescription(this);
        }

        #endregion
        #region functions

        /// <summary>
        /// Left becomes right; any other value, right included, becomes left.
        /// </summary>
        public void ReverseOrient()
        {
            if (HookOrient == EHookOrient.left)
            {
                HookOrient = EHookOrient.right;
            }
            else
            {
                HookOrient = EHookOrient.left;
            }
        }

        #endregion
        #region RevitCopyPaste

        internal override REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            REXDBParams mapC = new REXDBParams();
            this.FillDBParams(mapC, identity, characteristic);
            return mapC;
        }
        internal override void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            // Only the identity group writes anything: seis as converted by
            // GeneralFunctions.SetBool, and angle as the enum's integer value. The characteristic
            // flag adds nothing.
            if (identity)
            {
                dbdesc.SetParam("seis", ContentGenerator.Converters.GeneralFunctions.SetBool(this.Seismic)); 
                dbdesc.SetParam("angle", (int)this.Angle);
            }
        }
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> list = base.GetPropertyStringList(Version);
            list.AddRange(new string[] {
                "Angle","AngleValue", 
                "Stirrup", "Seismic"});
            // Versions up to 2 omit Multiplier and HookOrient, so those two appear only from
            // version 3 on.
            if (Version > 2)
            {
                list.Add("Multiplier");
                list.Add("HookOrient");
            }
            return list;
        }

        #endregion
    }
}

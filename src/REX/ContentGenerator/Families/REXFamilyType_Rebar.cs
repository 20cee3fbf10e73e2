/*
 * Holds one rebar placement: shape, bar type and hooks, three transforms, contour descriptions in
 * 3D, 2D and local space, plus origin, vector, mirror and inverse flags and spiral data. The
 * default constructor creates the shape, bar type, transforms and a 2D contour. It leaves the
 * hooks, the 3D and local contours and the vector null. The contour getters turn a missing contour
 * into an empty list. SetTransform3D_Loc derives Trans3D_Loc from the other two transforms once
 * they are set.
 */
using REX.Common.Geometry;
using REX.ContentGenerator.Extensions;
using System.Collections.Generic;

namespace REX.ContentGenerator.Families
{
    public class REXFamilyType_Rebar : REXFamilyType
    {
        #region fields
        private REXFamilyType_RebarShape _Shape;
        private REXFamilyType_RebarBarType _BarType;
        private REXFamilyType_RebarHook _HookStart;
        private REXFamilyType_RebarHook _HookEnd;

        /// <summary>
        /// Trans3D_Loc is not refreshed by the setters of the other two transforms;
        /// SetTransform3D_Loc has to be called after either one changes.
        /// </summary>
        private TransformDbl _Trans3D_2D;
        private TransformDbl _TransLoc_2D;
        private TransformDbl _Trans3D_Loc;

        private System.Collections.Generic.List<REXxyz> _Contour3D;
        private System.Collections.Generic.List<REXxyz> _Contour2D;
        private System.Collections.Generic.List<REXxyz> _ContourLoc;
        private REX.ContentGenerator.Geometry.Contour_3D _ContourDescription3D;
        private REX.ContentGenerator.Geometry.Contour_3D _ContourDescription2D;
        private REX.ContentGenerator.Geometry.Contour_3D _ContourDescriptionLoc;
        private REXxyz _Origin;
        private REXxyz _Vector;
        private bool _mirrored;
        private bool _inversed;

        private double _spiralHeight;
        private double _spiralPitch;

        #endregion fields
        #region properties

        public REXFamilyType_RebarShape Shape
        {
            get { return _Shape; }
            set { _Shape = value; }
        }
        public REXFamilyType_RebarBarType BarType
        {
            get { return _BarType; }
            set { _BarType = value; }
        }
        public REXFamilyType_RebarHook HookStart
        {
            get { return _HookStart; }
            set { _HookStart = value; }
        }
        public REXFamilyType_RebarHook HookEnd
        {
            get { return _HookEnd; }
            set { _HookEnd = value; }
        }
        public TransformDbl Trans3D_2D
        {
            get { return _Trans3D_2D; }
            set { _Trans3D_2D = value; }
        }
        public TransformDbl TransLoc_2D
        {
            get { return _TransLoc_2D; }
            set { _TransLoc_2D = value; }
        }
        public TransformDbl Trans3D_Loc
        {
            get { return _Trans3D_Loc; }
            set { _Trans3D_Loc = value; }
        }
        /// <summary>
        /// All three contour properties use the Contour_3D type, including those for the 2D and
        /// local spaces.
        /// </summary>
        public REX.ContentGenerator.Geometry.Contour_3D Contour2D
        {
            get { return _ContourDescription2D; }
            set { _ContourDescription2D = value; }
        }
        public REX.ContentGenerator.Geometry.Contour_3D Contour3D
        {
            get { return _ContourDescription3D; }
            set { _ContourDescription3D = value; }
        }
        public REX.ContentGenerator.Geometry.Contour_3D ContourLoc
        {
            get { return _ContourDescriptionLoc; }
            set { _ContourDescriptionLoc = value; }
        }
        public REXxyz Origin
        {
            set { _Origin = value; }
            get { return _Origin; }
        }
        public REXxyz Vector
        {
            get { return _Vector; }
            set { _Vector = value; }
        }
        public bool Mirrored
        {
            get { return _mirrored; }
            set { _mirrored = value; }
        }
        public bool Inversed
        {
            get { return _inversed; }
            set { _inversed = value; }
        }

        public double SpiralHeight
        {
            get { return _spiralHeight; }
            set { _spiralHeight = value; }
        }
        public double SpiralPitch
        {
            get { return _spiralPitch; }
            set { _spiralPitch = value; }
        }
        #endregion
        #region constructors

        public REXFamilyType_Rebar()
            : base()
        {
            _Shape = new REXFamilyType_RebarShape();
            _BarType = new REXFamilyType_RebarBarType();
            _Trans3D_2D = new REX.Common.Geometry.TransformDbl();
            _TransLoc_2D = new REX.Common.Geometry.TransformDbl();
            _Trans3D_Loc = new REX.Common.Geometry.TransformDbl();
            _Contour3D = new List<REXxyz>();
            _Contour2D = new List<REXxyz>();
            _ContourLoc = new List<REXxyz>();
            _Origin = new REXxyz();
            // Only the 2D contour description is created here; Contour3D and ContourLoc stay null
            // until assigned, which the Get methods below handle.
            this.Contour2D = new REX.ContentGenerator.Geometry.Contour_3D();
            _mirrored = false;
            _inversed = false;
            Certified = true;
        }

        #endregion
        #region functions

        /// <summary>
        /// Returns Contour3D.GetPointList(true), or a new empty list when no 3D contour is set, so
        /// a missing contour gives an empty list instead of an exception.
        /// </summary>
        public List<REXxyz> GetContour3D()
        {
            if (this.Contour3D != null)
            {
                return this.Contour3D.GetPointList(true);
            }
            else
            {
                return new List<REXxyz>();
            }
        }
        /// <summary>
        /// Same pattern for the 2D contour, which the constructor creates but a caller may later
        /// set to null.
        /// </summary>
        public List<REXxyz> GetContour2D()
        {
            if (this.Contour2D != null)
            {
                return this.Contour2D.GetPointList(true);
            }
            else
            {
                return new List<REXxyz>();
            }
        }
        /// <summary>
        /// Same pattern for the local contour, which starts out null.
        /// </summary>
        public List<REXxyz> GetContourLoc()
        {
            if (this.ContourLoc != null)
            {
                return this.ContourLoc.GetPointList(true);
            }
            else
            {
                return new List<REXxyz>();
            }
        }

        /// <summary>
        /// Inverts TransLoc_2D, combines Trans3D_2D with that inverse through CompositeTransform
        /// and stores the result in Trans3D_Loc. If either input is null, or InverseTransform
        /// returns null, Trans3D_Loc keeps its previous value, which after construction is a
        /// default TransformDbl.
        /// </summary>
        public void SetTransform3D_Loc()
        {
            if (this.TransLoc_2D != null && this.Trans3D_2D != null)
            {
                TransformDbl loc2D = Common.Geometry.REXGeometry.InverseTransform(this.TransLoc_2D);
                if (loc2D != null)
                {
                    _Trans3D_Loc = Common.Geometry.REXGeometry.CompositeTransform(this._Trans3D_2D, loc2D);
                }
            }
        }

        #endregion
    }
}

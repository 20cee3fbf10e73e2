using REX.Common.Geometry;
using REX.ContentGenerator.Families;

namespace App.Sections.RectHollow
{
    /// <summary>
    /// Rectangular hollow section (RHS).
    /// </summary>
    internal class RectHollowSectionFamily : SectionFamilyBase
    {
        protected override void BuildDefaultProfile()
        {
            DefaultProfile = new REXCompoundSectionProfile();
            var hshs = new REXSectionProfile();
            hshs.Shape.Points.Add(new REXxyz(1, 0));
            hshs.Shape.Points.Add(new REXxyz(0, 1));
            hshs.Shape.Points.Add(new REXxyz(-1, 0));
            hshs.Shape.Points.Add(new REXxyz(0, -1));
            DefaultProfile.Profiles.Add(hshs);
            // The hole lists its points in the same order as the outline, which TryReadDimensions
            // relies on.
            var hhos = new REXSectionShape();
            hhos.Points.Add(new REXxyz(1, 0));
            hhos.Points.Add(new REXxyz(0, 1));
            hhos.Points.Add(new REXxyz(-1, 0));
            hhos.Points.Add(new REXxyz(0, -1));
            hshs.Holes.Add(hhos);
        }

        protected override bool TryReadDimensions(REXCompoundSectionProfile cp, REXSectionParamDimensions sp)
        {
            //Exterior dimensions of the section
            REXxyz min, max;
            cp.GetMinMax(out min, out max);
            sp.b = max.x - min.x;
            sp.h = max.y - min.y;

            //Thickness of the rectangular hollow section
            double t1 = cp.Profiles[0].Holes[0].Points[0].x - cp.Profiles[0].Shape.Points[0].x;
            double t2 = cp.Profiles[0].Holes[0].Points[1].y - cp.Profiles[0].Shape.Points[1].y;
            double t3 = cp.Profiles[0].Shape.Points[2].x - cp.Profiles[0].Holes[0].Points[2].x;
            double t4 = cp.Profiles[0].Shape.Points[3].y - cp.Profiles[0].Holes[0].Points[3].y;
            // A single thickness is stored, so all four walls must agree within the geometry
            // tolerance. Otherwise reading fails and sp.t is left unchanged.
            if (REXGeometry.IsEqual(t1, t2) && REXGeometry.IsEqual(t1, t3) && REXGeometry.IsEqual(t1, t4))
            {
                sp.t = t1;
                return true;
            }
            return false;
        }

        protected override ESectionType GetSectionType()
        {
            return ESectionType.RECT_HOLLOW;
        }
    }
}

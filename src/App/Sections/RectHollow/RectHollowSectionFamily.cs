/*
 * Describes a rectangular hollow section as a compound profile. It builds a default outline with
 * one hole, measures width and height from the profile's bounding box, and derives one wall
 * thickness from point pairs. Hole and outer points are paired by index, so the outer shape and
 * its hole must list corresponding points in the same order.
 */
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
            // The hole repeats the outer shape's four points in the same order, because
            // TryReadDimensions pairs hole and shape points by index.
            DefaultProfile = new REXCompoundSectionProfile();
            var profile = new REXSectionProfile();
            profile.Shape.Points.Add(new REXxyz(1, 0));
            profile.Shape.Points.Add(new REXxyz(0, 1));
            profile.Shape.Points.Add(new REXxyz(-1, 0));
            profile.Shape.Points.Add(new REXxyz(0, -1));
            DefaultProfile.Profiles.Add(profile);
            var hole = new REXSectionShape();
            hole.Points.Add(new REXxyz(1, 0));
            hole.Points.Add(new REXxyz(0, 1));
            hole.Points.Add(new REXxyz(-1, 0));
            hole.Points.Add(new REXxyz(0, -1));
            profile.Holes.Add(hole);
        }

        protected override bool TryReadDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions)
        {
            //Exterior dimensions of the section
            REXxyz min, max;
            // For the default points, min is (-1,-1) and max is (1,1), giving b = 2 and h = 2.
            group.GetMinMax(out min, out max);
            dimensions.b = max.x - min.x;
            dimensions.h = max.y - min.y;

            //Thickness of the rectangular hollow section
            double t1 = group.Profiles[0].Holes[0].Points[0].x - group.Profiles[0].Shape.Points[0].x;
            // Like t1, each wall takes the difference between the hole and shape points at one
            // index, so the first profile needs a hole and at least four points in both; with the
            // default profile every difference is 0.
            double t2 = group.Profiles[0].Holes[0].Points[1].y - group.Profiles[0].Shape.Points[1].y;
            double t3 = group.Profiles[0].Shape.Points[2].x - group.Profiles[0].Holes[0].Points[2].x;
            double t4 = group.Profiles[0].Shape.Points[3].y - group.Profiles[0].Holes[0].Points[3].y;
            // A single thickness is stored, so all four walls must agree within the geometry
            // tolerance. Otherwise reading fails and dimensions.t is left unchanged.
            if (REXGeometry.IsEqual(t1, t2) && REXGeometry.IsEqual(t1, t3) && REXGeometry.IsEqual(t1, t4))
            {
                dimensions.t = t1;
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

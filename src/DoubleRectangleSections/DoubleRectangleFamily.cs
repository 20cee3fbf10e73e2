/*
 * Describes a section made of two equal rectangles set side by side. CreateDefaultProfile supplies
 * a default compound of two four-point shapes. FillDimensions checks a recognized pair and turns
 * it into width b, height h and the clear gap d between the plates. It rejects the pair if the y
 * coordinates differ point by point, if the widths differ, or if the plates overlap.
 * GetSectionType reports the result as DRECT.
 */
using REX.ContentGenerator.Families;

using REX.Common.Geometry;
using REX.Common;

namespace DoubleRectangleSections
{
    class DoubleRectangleFamily : SectionFamilyBase
    {
        public DoubleRectangleFamily()
        {
        }

        protected override void CreateDefaultProfile()
        {
            // A new compound replaces any earlier one, and both default profiles are the same unit
            // diamond with vertices on the axes.
            _StandardSectionProfiles = new REXCompoundSectionProfile();

            // два стандартных профиля

            REXSectionProfile profile1 = new REXSectionProfile();
            profile1.Shape.Points.Add(new REXxyz(1, 0));
            profile1.Shape.Points.Add(new REXxyz(0, 1));
            profile1.Shape.Points.Add(new REXxyz(-1, 0));
            profile1.Shape.Points.Add(new REXxyz(0, -1));

            _StandardSectionProfiles.Profiles.Add(profile1);

            profile1 = new REXSectionProfile();
            profile1.Shape.Points.Add(new REXxyz(1, 0));
            profile1.Shape.Points.Add(new REXxyz(0, 1));
            profile1.Shape.Points.Add(new REXxyz(-1, 0));
            profile1.Shape.Points.Add(new REXxyz(0, -1));

            _StandardSectionProfiles.Profiles.Add(profile1);
        }

        protected override bool FillDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions)
        {
            // прямоугольные профили у DRect должны иметь одинаковую высоту, ширину и смещение по Y
            REXSectionShape shape1 = group.Profiles[0].Shape;
            REXSectionShape shape2 = group.Profiles[1].Shape;

            // Orders the pair so that shape1 is the one whose second point lies further left. The
            // gap below is then measured from the left plate to the right plate, whatever order
            // the profiles come in.
            if (shape2.Points[1].x < shape1.Points[1].x)
            {
                shape1 = group.Profiles[1].Shape;
                shape2 = group.Profiles[0].Shape;
            }

            if (!REXGeometry.IsEqual(shape1.Points[0].y, shape2.Points[0].y))
                return false;
            if (!REXGeometry.IsEqual(shape1.Points[1].y, shape2.Points[1].y))
                return false;
            if (!REXGeometry.IsEqual(shape1.Points[2].y, shape2.Points[2].y))
                return false;
            if (!REXGeometry.IsEqual(shape1.Points[3].y, shape2.Points[3].y))
                return false;

            // Width is taken from points 0 to 1 and height from points 1 to 2, so both shapes must
            // list their corners in the same order. Example: shape1 spans x 0..2 and shape2 spans
            // x 5..7, with y running 0..3; the result is b = 2, h = 3 and d = 5 − 2 = 3.
            double shape1w = shape1.Points[1].x - shape1.Points[0].x;
            double shape2w = shape2.Points[1].x - shape2.Points[0].x;
            if (!REXGeometry.IsEqual(shape1w, shape2w))
                return false;

            // Plates that touch give d = 0 and are still accepted.
            if (shape2.Points[0].x < shape1.Points[1].x) // расстояние от правого края первой пластины до левого края 2-й пластины не может быть меньше 0
                return false;

            dimensions.b = shape1w;
            dimensions.h = shape1.Points[2].y - shape1.Points[1].y;
            dimensions.d = shape2.Points[0].x - shape1.Points[1].x;

            return true;
        }

        protected override ESectionType GetSectionType()
        {
            return ESectionType.DRECT;
        }
    }
}

/*
 * Recognizes hollow round sections from their profile outlines. There is no default profile and no
 * dimension filling; DescribeSection does the work, once for a single group and once for a
 * start/end pair. Each group must hold exactly one profile with at least six points. GetDiamCenter
 * supplies a value that is doubled to give the diameter. GetMaxDiam supplies the longest chord and
 * its two end indices; the chord must equal that diameter, and its direction against (0,-1) gives
 * the rotation angle. For a pair, both ends must have the same angle, and the section is tapered
 * when the two sizes differ.
 */
using System;
using REX.ContentGenerator.Families;

using REX.Common.Geometry;

namespace RoundSections
{
    class RoundHollowFamily : SectionFamilyBase
    {
        public RoundHollowFamily()
        {
        }

        protected override void CreateDefaultProfile()
        {
        }

        protected override bool FillDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions)
        {
            // Always reports success without setting any dimension.
            return true;
        }

        public override bool IsCustomShape()
        {
            return false;
        }

        public override REXSectionParamDescription DescribeSection(REXCompoundSectionProfile start, REXCompoundSectionProfile end, TransformREXxyz plane)
        {
            double d1, d2, angle;
            REXxyz center1, center2;

            // Sections built from more than one profile, or whose end does not have exactly one
            // profile, are not treated as hollow round.
            if (start.Profiles.Count != 1 || end.Profiles.Count != 1)
                return null;

            //похоже, что по другому не распознать, что это секущий конус (или другие конусы)
            //это сделано только для этого случая (просто ни разу не встречалось)
            if (start.Profiles[0].Shape.Points.Count < 6 || end.Profiles[0].Shape.Points.Count < 6)
                return null;

            if (!GetDiamCenter(start.Profiles[0].Shape, out d1, out center1))
                return null;
            if (!GetDiamCenter(end.Profiles[0].Shape, out d2, out center2))
                return null;

            REXxyz vy = new REXxyz(0, -1);
            int ind1, ind;
            // GetMaxDiam reuses ind1 and ind for the end profile below, so each angle must be
            // computed right after its own call.
            double d1_2 = GetMaxDiam(start.Profiles[0].Shape.Points, out ind1, out ind);
            var v1 = start.Profiles[0].Shape.Points[ind] - start.Profiles[0].Shape.Points[ind1];
            angle = REXGeometry.AngleBetween(vy, v1);

            double d2_2 = GetMaxDiam(end.Profiles[0].Shape.Points, out ind1, out ind);
            var v2 = end.Profiles[0].Shape.Points[ind] - end.Profiles[0].Shape.Points[ind1];
            double angle2 = REXGeometry.AngleBetween(vy, v2);

            // Example: GetDiamCenter gives 0.5 and the longest chord is 1.0, so the shape passes.
            // A chord of 1.2 would mean corners, and the method returns null.
            if (!REXGeometry.IsEqual(d1_2, 2*d1) || !REXGeometry.IsEqual(d2_2, 2*d2))    //проверка, что в сечении нет углов
                return null;
            if (!REXGeometry.IsEqual(angle, angle2))    //проверка, что в начале и в конце сечения д.б. оди угол поворота
                return null;

            REXSectionParamDescription param = new REXSectionParamDescription();
            param.SectionType = ESectionType.ROUNDH;
            // With a start value of 0.5 and an end value of 0.3, Dimensions.d is 1.0,
            // DimensionsEnd.d is 0.6 and Tapered is true.
            param.Dimensions.d = 2 * d1;
            param.DimensionsEnd.d = 2 * d2;
            param.Angle = angle;
            param.Tapered = !REXGeometry.IsEqual(d1, d2);
            return param;
        }

        public override REXSectionParamDescription DescribeSection(REXCompoundSectionProfile group, TransformREXxyz plane)
        {
            if (group.Profiles.Count != 1)
                return null;
            //похоже, что по другому не распознать, что это секущий конус (или другие конусы)
            //это сделано только для этого случая (просто ни разу не встречалось)
            if (group.Profiles[0].Shape.Points.Count < 6)
                return null;

            double d; REXxyz center;

            // If GetDiamCenter fails, the method falls through to the null at the end.
            if (GetDiamCenter(group.Profiles[0].Shape, out d, out center))
            {
                REXxyz vy = new REXxyz(0, -1);
                int ind1, ind;

                double d2 = GetMaxDiam(group.Profiles[0].Shape.Points, out ind1, out ind); 

                var v1 = group.Profiles[0].Shape.Points[ind] - group.Profiles[0].Shape.Points[ind1];

                double angle = REXGeometry.AngleBetween(vy, v1);

                if (!REXGeometry.IsEqual(d2, 2 * d))    //проверка, что в сечении нет углов
                    return null;

                REXSectionParamDescription param = new REXSectionParamDescription();
                param.SectionType = ESectionType.ROUNDH;
                param.Dimensions.d = 2 * d;
                param.Angle = angle;
                // A single group has only one end, so Tapered is always false and DimensionsEnd is
                // left unset.
                param.Tapered = false;
                return param;
            }
            return null;
        }

        protected override ESectionType GetSectionType()
        {
            return ESectionType.ROUNDH;
        }
        
    }
}

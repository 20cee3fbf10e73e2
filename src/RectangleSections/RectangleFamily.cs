/*
 * Describes a plain rectangular section. The default profile is a single four-point diamond.
 * FillDimensions takes the bounding box of the whole profile group as width b and height h, and
 * always succeeds. GetSectionType reports the result as RECT.
 */
using System.Collections.Generic;
using REX.ContentGenerator.Families;

using REX.Common.Geometry;
using REX.Common;

namespace RectangleSections
{
    /// <summary>
    /// Класс прямоугольного сечения
    /// </summary>
    class RectangleFamily : SectionFamilyBase
    {
        public RectangleFamily()
        {
        }

        protected override void CreateDefaultProfile()
        {
            _StandardSectionProfiles = new REXCompoundSectionProfile();

            List<REXxyz> lst = new List<REXxyz>();
            lst.Add(new REXxyz(1, 0));
            lst.Add(new REXxyz(0, 1));
            lst.Add(new REXxyz(-1, 0));
            lst.Add(new REXxyz(0, -1));
            REXSectionProfile shape = new REXSectionProfile(lst);

            _StandardSectionProfiles.Profiles.Add(shape);
        }

        protected override bool FillDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions)
        {
            REXxyz p1, p2;

            // For the default diamond, with points at (±1,0) and (0,±1), the bounds are (−1,−1)
            // and (1,1), giving b = 2 and h = 2. Every profile in the group counts toward the
            // bounds.
            group.GetMinMax(out p1, out p2); // получам границы прямоугольного сечения

            dimensions.b = p2.x - p1.x;
            dimensions.h = p2.y - p1.y;

            return true;
        }

        protected override ESectionType GetSectionType()
        {
            return ESectionType.RECT;
        }
    }
}

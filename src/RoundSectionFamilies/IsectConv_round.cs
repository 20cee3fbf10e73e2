using REX.Common;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;
using SectionProfileMatching;

namespace RoundSectionFamilies
{
  #region class RoundSectionFamily : SectionProfileMatcherBase

  /// <summary>
  /// Converts a round shaped section to REX format.
  /// </summary>
  class RoundSectionFamily
    : SectionProfileMatcherBase
  {

    public RoundSectionFamily()
    {
    }

    static RoundSectionFamily()
    {
    }//static RoundSectionFamily


    protected override void Initialize()
    {
    }//void Initialize


    protected override bool TryBuildDimensions(REXCompoundSectionProfile oShape, REXSectionParamDimensions oSizes)
    {
      return true;
    }//protected override 

    /// <summary>
    /// Returns false, so round detection works only through the DescribeSection overrides below.
    /// </summary>
    public override bool CanApply()
    {
      return false;
    }

    public override REXSectionParamDescription DescribeSection(
      REXCompoundSectionProfile oStartShape,
      REXCompoundSectionProfile oEndShape,
      TransformREXxyz oTransform)
    {
      if (oStartShape.Profiles.Count != 1 ||
        oEndShape.Profiles.Count != 1)
        return null;

      if (oStartShape.Profiles[0].Holes.Count > 0 ||
        oEndShape.Profiles[0].Holes.Count > 0)
        return null;

      // A polygon with fewer than 6 points is not treated as a circle.
      if (oStartShape.Profiles[0].Shape.Points.Count < 6 ||
        oEndShape.Profiles[0].Shape.Points.Count < 6)
        return null;

      double
        startRadius,
        endRadius;

      REXxyz center;

      // Both ends must fit a circle. The centre is read but not used, and the end value overwrites
      // the start.
      if (TryGetShapeCircle(oStartShape.Profiles[0].Shape, out startRadius, out center) &&
        TryGetShapeCircle(oEndShape.Profiles[0].Shape, out endRadius, out center))
      {
        REXSectionParamDescription oDescription =
          new
          REXSectionParamDescription();

        oDescription.SectionType =
          ESectionType.ROUND;

        oDescription.Dimensions.d =
          2 * startRadius;

        oDescription.DimensionsEnd.d =
          2 * endRadius;

        // The section counts as tapered only when the radii differ beyond the geometry tolerance.
        oDescription.Tapered =
          !REXGeometry.IsEqual(startRadius, endRadius);

        return oDescription;
      }

      return null;
    }

    public override REXSectionParamDescription DescribeSection(
      REXCompoundSectionProfile oShape,
      TransformREXxyz oTransform)
    {
      if (oShape.Profiles.Count != 1)
        return null;

      if (oShape.Profiles[0].Holes.Count > 0)
        return null;

      if (oShape.Profiles[0].Shape.Points.Count < 6)
        return null;

      double radius;
      REXxyz center;

      if (TryGetShapeCircle(oShape.Profiles[0].Shape, out radius, out center))
      {
        REXSectionParamDescription oDescription =
          new
          REXSectionParamDescription();

        oDescription.SectionType =
          ESectionType.ROUND;

        oDescription.Dimensions.d =
          2 * radius;

        oDescription.Tapered =
          false;

        return oDescription;
      }

      return null;
    }

    protected override ESectionType 
      GetSectionType()
    {
      return 
        ESectionType.ROUND;
    }


  }//class RoundSectionFamily
  #endregion
}//namespace RoundSectionFamilies

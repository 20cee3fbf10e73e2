/*
 * Describes round sections as REX section parameters. DescribeSection accepts a section only when
 * it has exactly one profile with no holes and at least six outline points. The base
 * TryGetShapeCircle must then fit a circle, whose diameter is twice the fitted radius. The
 * two-profile overload compares start and end radii to set Tapered. Matching through the reference
 * profile is switched off: Initialize does nothing and CanApply returns false.
 */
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


    protected override bool TryBuildDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions)
    {
      return true;
    }//protected override 

    /// <summary>
    /// Returning false keeps this family out of reference-profile matching, so only the
    /// DescribeSection overloads describe round sections.
    /// </summary>
    public override bool CanApply()
    {
      return false;
    }

    public override REXSectionParamDescription DescribeSection(
      REXCompoundSectionProfile start,
      REXCompoundSectionProfile end,
      TransformREXxyz plane)
    {
      // A round section must be a single solid profile with at least six points at both ends;
      // anything else returns null.
      if (start.Profiles.Count != 1 ||
        end.Profiles.Count != 1)
        return null;

      if (start.Profiles[0].Holes.Count > 0 ||
        end.Profiles[0].Holes.Count > 0)
        return null;

      if (start.Profiles[0].Shape.Points.Count < 6 ||
        end.Profiles[0].Shape.Points.Count < 6)
        return null;

      double
        startRadius,
        endRadius;

      REXxyz center;

      // Both ends must fit a circle. The center from the first call is overwritten by the second
      // and is not used afterwards.
      if (TryGetShapeCircle(start.Profiles[0].Shape, out startRadius, out center) &&
        TryGetShapeCircle(end.Profiles[0].Shape, out endRadius, out center))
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

        // Tapered is true when the radii differ. Example: radii 50 and 40 give d 100, end d 80 and
        // Tapered true.
        oDescription.Tapered =
          !REXGeometry.IsEqual(startRadius, endRadius);

        return oDescription;
      }

      return null;
    }

    public override REXSectionParamDescription DescribeSection(
      REXCompoundSectionProfile group,
      TransformREXxyz plane)
    {
      if (group.Profiles.Count != 1)
        return null;

      if (group.Profiles[0].Holes.Count > 0)
        return null;

      if (group.Profiles[0].Shape.Points.Count < 6)
        return null;

      double radius;
      REXxyz center;

      if (TryGetShapeCircle(group.Profiles[0].Shape, out radius, out center))
      {
        REXSectionParamDescription oDescription =
          new
          REXSectionParamDescription();

        oDescription.SectionType =
          ESectionType.ROUND;

        oDescription.Dimensions.d =
          2 * radius;

        // A single profile has only one radius, so the section is never tapered here.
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

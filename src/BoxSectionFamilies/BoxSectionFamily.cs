/*
 * Builds a reference box-section profile and reads the dimensions of a matched box section from
 * its points. Initialize stores on ReferenceProfile one compound profile with a twelve-point outer
 * shape and a four-point hole. TryBuildDimensions takes a candidate compound profile and reads its
 * first outer shape and first hole by fixed point index. It checks that matching levels and widths
 * agree on both sides, then fills the overall sizes, the two flange thicknesses, the web thickness
 * and the widths. GetSectionType reports the result as a BOX3 section.
 */
using REX.Common;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;
using SectionProfileMatching;

namespace BoxSectionFamilies
{
  /// <summary>
  /// Converts a box shaped section to REX format.
  /// </summary>
  class BoxSectionFamily
    : SectionProfileMatcherBase
  {
    public BoxSectionFamily()
    {
    }

    static BoxSectionFamily()
    {
    }//static


    protected override void Initialize()
    {
      // Creates a formal type of a section profile.
      ReferenceProfile =
        new
        REXCompoundSectionProfile();
        
      // The outer shape gets twelve points and is added to ReferenceProfile before its hole is
      // attached; the hole goes in through the same profile object afterwards, so it still ends up
      // in the reference.
      REXSectionProfile profile =
        new
        REXSectionProfile();

      profile.Shape.Points.Add(
        new REXxyz(1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, 1)
        );

      profile.Shape.Points.Add(
        new REXxyz(-1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, 1)
        );

      profile.Shape.Points.Add(
        new REXxyz(1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, 1)
        );

      profile.Shape.Points.Add(
        new REXxyz(-1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, -1)
        );

      profile.Shape.Points.Add(
        new REXxyz(1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, -1)
        );

      profile.Shape.Points.Add(
        new REXxyz(-1, 0)
        );

      profile.Shape.Points.Add(
        new REXxyz(0, -1)
        );

      ReferenceProfile.Profiles.Add(profile);

      // The hole has four points, one fewer than the smallest index pattern the outer shape needs,
      // so the reference holds one twelve-point outline and one four-point opening.
      REXSectionShape holeshape =
        new
        REXSectionShape();

      holeshape.Points.Add(
        new REXxyz(1, 0)
        );

      holeshape.Points.Add(
        new REXxyz(0, 1)
        );

      holeshape.Points.Add(
        new REXxyz(-1, 0)
        );

      holeshape.Points.Add(
        new REXxyz(0, -1)
        );

      profile.Holes.Add(holeshape);
    }//void Initialize


    protected override
      bool
      TryBuildDimensions(
        REXCompoundSectionProfile oShape,
        REXSectionParamDimensions oSizes
        )
    {
      REXxyz
        min,
        max;

      // b and h start as the bounding-box width and height of the whole compound profile. Any
      // early false return leaves these bounding values already written into oSizes.
      oShape.GetMinMax(out min, out max);

      oSizes.b =
        max.x - min.x;

      oSizes.h =
        max.y - min.y;

      // Only the first profile and its first hole are read, and always by fixed index, so the
      // outer shape needs at least twelve points and the hole at least four; fewer points make the
      // indexing throw.
      REXSectionShape
        oShape1 =
        oShape.Profiles[0].Shape;

      REXSectionShape
        oHole =
        oShape.Profiles[0].Holes[0];

      double
        outH =
        oShape1.Points[10].y;

      double
        inH =
        oShape1.Points[9].y;

      // The level at outer point 10 must match hole point 0 and outer point 3, and the level at
      // outer point 9 must match hole point 2 and outer point 4; any mismatch rejects the shape.
      if (!REXGeometry.IsEqual(outH,
                               oHole.Points[0].y)
                               ) 
      {
        return false;
      }

      if (!REXGeometry.IsEqual(outH,
                               oShape1.Points[3].y)
                               ) 
      {
        return false;
      }

      if (!REXGeometry.IsEqual(inH,
                               oHole.Points[2].y)
                               ) 
      {
        return false;
      }

      if (!REXGeometry.IsEqual(inH,
                               oShape1.Points[4].y)
                               )
      {
        return false;
      }
      //outer width
      if (!REXGeometry.IsEqual(oShape1.Points[9].x - oShape1.Points[8].x,
                               oShape1.Points[5].x - oShape1.Points[4].x)
                               )
      {
        return false;
      }

      // Together with the check above, the paired x spans on opposite sides of the outline (points
      // 9-8 against 5-4, and 10-11 against 2-3) must be equal.
      if (!REXGeometry.IsEqual(oShape1.Points[10].x - oShape1.Points[11].x,
                               oShape1.Points[2].x - oShape1.Points[3].x)
                               )
      {
        return false;
      }

      // The wall between outer point 10 and hole point 0 must equal the wall between hole point 1
      // and outer point 3; this common value becomes the web thickness tw.
      double
        inBWide =
        oHole.Points[0].x - oShape1.Points[10].x;

      double
        inBWide1 =
        oShape1.Points[3].x - oHole.Points[1].x;

      if (!REXGeometry.IsEqual(inBWide,
                             inBWide1)) 
      {
        return false;
      }

      double
        inH2 =
        oShape1.Points[6].y - oHole.Points[2].y;

      double
        inH1 =
        oHole.Points[0].y - oShape1.Points[0].y;

      oSizes.tf =
        inH1;

      oSizes.tf2 =
        inH2;

      oSizes.tw =
        inBWide;

      // h loses both flange thicknesses. Example: bounding height 300, inH1 20 and inH2 15 give tf
      // 20, tf2 15 and h 265.
      oSizes.h -= inH2;
      oSizes.h -= inH1;

      oSizes.b1 =
        oHole.Points[1].x - oHole.Points[0].x;

      oSizes.b2 =
        oShape1.Points[6].x - oShape1.Points[7].x;

      // b is overwritten here with the span between outer points 0 and 1, so it no longer holds
      // the bounding width set above.
      oSizes.b =
        oShape1.Points[1].x - oShape1.Points[0].x;

      return true;
    }//protected override 

    protected override
      ESectionType
      GetSectionType()
    {
      return 
        ESectionType.BOX3;
    }


  }//class BoxSectionFamily

}//namespace

/*
 * Draws one bent reinforcing bar as a 2D figure from its dimension set, a catalogue name and a
 * shape code. The constructor passes all three to MakeSection. MakeSection picks a fixed layout
 * for that catalogue and code, traces the bar with the inherited contour calls (StartContour,
 * LineTo, LineToX, LineToY, ArcTo), then adds labelled dimension lines and radius marks that tie
 * each leg to a letter such as "A" or "R". DrawHook draws each hooked end as a separate short
 * contour: ten chords for the bend, then a straight tail. A catalogue name or shape code that no
 * case lists draws nothing here.
 */
using System;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Geometry;

/// <summary>
/// Gets its contour and dimension calls from Contour_Compound2D. The whole figure is built inside
/// the constructor, so each bar shape or dimension set needs a new instance.
/// </summary>
public class Contour_RebarShape : Contour_Compound2D
{
    /// <summary>
    /// Passes its arguments unchanged to MakeSection. dbName picks the catalogue branch and shape
    /// picks the case within it. Both are matched as exact, case-sensitive strings.
    /// </summary>
    public Contour_RebarShape(REXRebarShapeDimensions dimensions, string dbName, string shape)
    {
        MakeSection(dimensions, dbName, shape);
    }

    /// <summary>
    /// Dispatches on catalogue, then on shape code. Most cases first work out helper lengths, then
    /// trace the bar with one or more StartContour runs, then place the dimensions. The scratch
    /// variables below are shared by every case and start at 0 on each call. That matters: a case
    /// that never assigns ang1 or ang2 passes 0 to DrawHook, which treats 0 as "no hook".
    /// </summary>
    private void MakeSection(REXRebarShapeDimensions dimensions, string DBname, string Shape)
    {
        // lenAR and lenCD mostly hold one side of the right triangle under a sloped leg, usually
        // its horizontal run, worked out from the labelled slope length and the other side. In 33,
        // 51, 56, 63 and 64 one of them is instead a small gap of B/10, and in 25 and 49 lenAR is
        // the x of the end of the last slope.
        var lenAR = 0.0;
        var lenCD = 0.0;
        // rad is reused for different things. In bs 14, 27 to 29 and 34 to 36, and in sabs 45, it
        // is the run of a slope. In 33 it is the size of the inner loop. In T7 and T8 it is C
        // minus E.
        var rad = 0.0;
        // offset is the hook radius and tail length in several aci and sabs cases, set to one
        // tenth of A, B or C depending on the shape. In aci 17 and 17A a value of 0 turns the
        // hooks off.
        var offset = 0.0;
        var shift = 0.0;
        // topLen is set only by sabs 73, where the top leg is drawn as 2·B and labelled E.
        var topLen = 0.0;
        // In most hook cases ang1 belongs to the hook at the start of the traced path and ang2 to
        // the one at its end. The magnitude is the bend sweep in radians and the sign picks the
        // side the hook bends to (see DrawHook). Either one left at 0 means no hook on that end.
        var ang1 = 0.0;
        var ang2 = 0.0;
        // The three angle constants hold π/2, 3π/4 and π. They serve as hook sweeps of a quarter
        // turn, three eighths of a turn and a half turn.
        const double twoPiBy4 = Math.PI / 2.0;
        const double threePiBy4 = 3 * Math.PI / 4.0;
        const double pi = Math.PI;
        // hookSize goes to DrawHook as both the arc radius and the tail length. Several cases also
        // add it to a dimension line so that the dimension reaches the tail. It is a fixed
        // fraction (1/10 or 1/5) of one leg, so hooks grow with that leg.
        var hookSize = 0.0;
        // There is no default branch, so an unlisted catalogue name draws nothing. The three
        // catalogue names in the first group share one set of layouts.
        switch (DBname)
        {
            case "barlib7_iso":
            case "barlib7_nf":
            case "barlib7_ns":
                switch (Shape)
                {
                    // Straight bar: one segment of length A along the x axis and its dimension.
                    // The other cases keep the same order: path first, dimensions after.
                    case "00":
                        StartContour(0, 0);
                        LineTo(dimensions.A, 0);
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        return;
                    // The dimension coordinates fit LineToX and LineToY working as offsets from
                    // the current point. From (0,0), LineToX(A) reaches (A,0) and LineToY(B)
                    // reaches (A,B), which is exactly where the B dimension is drawn.
                    case "11":
                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineToY(dimensions.B);
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.B, 1, false, "B");
                        return;
                    // The corner is rounded with radius R. The bottom leg stops R short of x = A,
                    // the arc ends at (A, R), and an absolute LineTo then goes up to (A, B).
                    // Example A=400, B=200, R=50: leg to (350,0), arc to (400,50), leg to
                    // (400,200). The A and B dimensions are still measured to the sharp corner.
                    case "12":
                        StartContour(0, 0);
                        LineTo(dimensions.A - dimensions.R, 0);
                        ArcTo(dimensions.A, dimensions.R, -dimensions.R, EArcDir.CCW);
                        LineTo(dimensions.A, dimensions.B);

                        // DimensionRadius takes the same start, end, signed radius and direction
                        // as the ArcTo it labels, so the two calls must be changed together.
                        DimensionRadius(dimensions.A - dimensions.R, 0, dimensions.A, dimensions.R, -dimensions.R, true, EArcDir.CCW, "R");
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.B, 1, false, "B");
                        return;
                    // B is the outside width of a half-circle bend. The bottom leg stops B/2 short
                    // of A, the arc rises to height B, and the top leg comes back to x = A − C.
                    // Example A=300, B=80, C=100: (0,0)→(260,0), arc to (260,80) bulging out to
                    // x=300, then on to (200,80). The C dimension spans 200..300 along the top.
                    case "13":
                        StartContour(0, 0);
                        LineTo(dimensions.A - dimensions.B / 2, 0);
                        ArcTo(dimensions.A - dimensions.B / 2, dimensions.B, -dimensions.B / 2, EArcDir.CCW);
                        LineTo(dimensions.A - dimensions.C, dimensions.B);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.B, 1, false, "B");
                        DimensionLine(dimensions.A - dimensions.C, dimensions.B, dimensions.A, dimensions.B, 1, true, "C");
                        return;
                    // A is the labelled length of the sloped leg and C its rise. lenAR is used as
                    // the slope's horizontal run, so the bar starts at (0,C), drops to (lenAR,0),
                    // and then runs B further along y = 0. Both LineTo calls here take absolute
                    // points.
                    case "15":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.A, dimensions.C);
                        StartContour(0, dimensions.C);
                        LineTo(lenAR, 0);
                        LineTo(dimensions.B + lenAR, 0);

                        DimensionLine(0, 0, 0, dimensions.C, 1, true, "C");
                        DimensionLine(0, dimensions.C, lenAR, 0, 1, true, "A");
                        DimensionLine(lenAR, 0, lenAR + dimensions.B, 0, 1, false, "B");

                        return;
                    case "21":
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(dimensions.C);

                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.C, 1, false, "C");
                        return;
                    // Two slopes, each with its own labelled length and rise: A with D, and C with
                    // E. B is the flat middle. lenAD and lenCE are the horizontal runs of the two
                    // slopes.
                    case "25":
                        var lenAD = GeneralFunctions.Pitagoras(dimensions.A, dimensions.D);
                        var lenCE = GeneralFunctions.Pitagoras(dimensions.C, dimensions.E);
                        StartContour(0, dimensions.D);
                        // LineTo with true as third argument is used with offsets from the current
                        // point, as the dimension at lenAD shows. From (0,D), the offset (lenAD,
                        // −D) lands on (lenAD, 0).
                        LineTo(lenAD, -dimensions.D, true);
                        LineToX(dimensions.B);
                        LineTo(lenCE, dimensions.E, true);

                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(0, dimensions.D, lenAD, 0, 1, true, "A");
                        DimensionLine(lenAD, 0, lenAD + dimensions.B, 0, 1, false, "B");
                        // lenAR is reused here only as the x of the end of the second slope,
                        // shared by the C and E dimensions.
                        lenAR = lenAD + dimensions.B + lenCE;
                        DimensionLine(lenAD + dimensions.B, 0, lenAR, dimensions.E, 1, true, "C");
                        DimensionLine(lenAR, 0, lenAR, dimensions.E, 1, false, "E");
                        return;
                    // Crank: the middle slope B rises by D, and lenAR is its horizontal run. The
                    // slope uses an absolute LineTo while the legs use relative LineToX, so the
                    // top leg ends at x = A + lenAR + C.
                    case "26":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(dimensions.A + lenAR, dimensions.D);
                        LineToX(dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C, dimensions.D, 1, true, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C, dimensions.D, 1, false, "D");
                        return;
                    // The path starts at the free end of the top leg:
                    // (A,B)→(0,B)→(0,0)→(C,0)→(C,D). Negative offsets to LineToX and LineToY walk
                    // back toward the origin.
                    case "31":
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        return;
                    // Two contours. The first is a closed loop of overall length C with
                    // half-circle ends of diameter B. Example B=100, C=500: straight parts run
                    // between x=50 and x=450, and the arcs reach x=0 and x=500. lenAR = B/10 is
                    // the inset for the second contour.
                    case "33":
                        lenAR = dimensions.B / 10;
                        StartContour(dimensions.B / 2, 0);
                        LineTo(dimensions.C - dimensions.B / 2, 0);
                        ArcTo(dimensions.C - dimensions.B / 2, dimensions.B, -dimensions.B / 2, EArcDir.CCW);
                        LineTo(dimensions.B / 2, dimensions.B);
                        ArcTo(dimensions.B / 2, 0, -dimensions.B / 2, EArcDir.CCW);
                        rad = dimensions.B - 2 * lenAR;
                        // The inner return leg is inset by lenAR top and bottom, so its bend
                        // diameter is rad = B − 2·B/10 = 0.8·B. With B=100, C=500, A=200 it runs
                        // from (300,10) to (460,10), arcs to (460,90), and comes back to (300,90).
                        StartContour(dimensions.C - dimensions.A, lenAR);
                        LineTo(dimensions.C - rad / 2, lenAR);
                        ArcTo(dimensions.C - rad / 2, lenAR + rad, -rad / 2, EArcDir.CCW);
                        LineTo(dimensions.C - dimensions.A, lenAR + rad);

                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.B, 1, false, "B");
                        DimensionLine(dimensions.C - dimensions.A, dimensions.B, dimensions.C, dimensions.B, 1, true, "A");
                        return;
                    // Path (A,B)→(0,B)→(0,0)→(C,0)→(C,D)→(C−E,D). The last leg folds back by E,
                    // toward x = 0, at height D.
                    case "41":
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 2, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.C - dimensions.E, dimensions.D, dimensions.C, dimensions.D, 2, true, "E");
                        return;
                    // Path (0,B)→(A,B)→(A,0)→(A+C,0)→(A+C,D)→(A+C+E,D). Every horizontal leg moves
                    // in +x, so the full width A+C+E is where the D dimension is placed.
                    case "44":
                        StartContour(0, dimensions.B);
                        LineToX(dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.A, 0, dimensions.A + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + dimensions.C, dimensions.D, dimensions.A + dimensions.C + dimensions.E, dimensions.D, 1, true, "E");
                        DimensionLine(dimensions.A + dimensions.C + dimensions.E, 0, dimensions.A + dimensions.C + dimensions.E, dimensions.D, 1, false, "D");
                        return;
                    // Symmetric crank. Both slopes use the same B and D, so one lenAR serves both
                    // and the second slope is labelled B again. The last legs sit at x = A +
                    // 2·lenAR + C and beyond.
                    case "46":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, dimensions.D);
                        LineToX(dimensions.A);
                        LineTo(lenAR, -dimensions.D, true);
                        LineToX(dimensions.C);
                        LineTo(lenAR, dimensions.D, true);
                        LineToX(dimensions.E);

                        DimensionLine(0, dimensions.D, dimensions.A, dimensions.D, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(dimensions.A, dimensions.D, dimensions.A + lenAR, 0, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C + lenAR,
                                             dimensions.D, 1, false, "B");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR, dimensions.D, dimensions.A + lenAR +
                                             dimensions.C + lenAR + dimensions.E, dimensions.D, 1, true, "E");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR + dimensions.E, 0, dimensions.A + lenAR +
                                             dimensions.C + lenAR + dimensions.E, dimensions.D, 1, false, "D");
                        return;
                    //46A
                    case "46A":
                        // Unsymmetric form of 46. Slope B falls by F and slope D rises by G, each
                        // with its own horizontal run (lenAR, lenCD). The two outer legs therefore
                        // end at heights F and G.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.F);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.D, dimensions.G);

                        StartContour(0, dimensions.F);
                        LineToX(dimensions.A);
                        LineTo(lenAR, -dimensions.F, true);
                        LineToX(dimensions.C);
                        LineTo(lenCD, dimensions.G, true);
                        LineToX(dimensions.E);

                        DimensionLine(0, dimensions.F, dimensions.A, dimensions.F, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.F, 1, true, "F");
                        DimensionLine(dimensions.A, dimensions.F, dimensions.A + lenAR, 0, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C + lenCD,
                                             dimensions.G, 1, false, "D");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenCD, dimensions.G, dimensions.A + lenAR +
                                             dimensions.C + lenCD + dimensions.E, dimensions.G, 1, true, "E");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenCD + dimensions.E, 0, dimensions.A + lenAR +
                                             dimensions.C + lenCD + dimensions.E, dimensions.G, 1, false, "G");
                        return;
                    // lenAR = B/10 keeps the two overlapping top legs apart. The path climbs D to
                    // y=B at x=A+lenAR, goes left to x=0, down to 0, right A, up B+lenAR, then
                    // left C. Example B=200: lenAR=20, so one top leg lies at y=200 reaching
                    // x=A+20 and the other at y=220.
                    case "51":
                        lenAR = dimensions.B / 10;

                        StartContour(dimensions.A + lenAR, dimensions.B - dimensions.D);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.A - lenAR);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.A);
                        LineToY(dimensions.B + lenAR);
                        LineToX(-dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.A - dimensions.C, dimensions.B + lenAR, dimensions.A, dimensions.B + lenAR,
                                             1, true, "C");
                        DimensionLine(dimensions.A + lenAR, dimensions.B - dimensions.D, dimensions.A + lenAR, dimensions.B,
                                             1, false, "D");
                        return;
                    //-------------------------------------------------------------------------------------
                    //67 - ukrasna šipka
                    // dimenzije po A - R
                    //-------------------------------------------------------------------------------------
                    case "67":
                        // Draws a fixed arc of radius 1 from (0,0) to (1,0) whatever the dimension
                        // values are; only the R label ties it to the bar. The same arc is drawn
                        // for bs 67, aci 9 and sabs 65.
                        StartContour(0.0, 0.0);
                        ArcTo(1, 0, 1, EArcDir.CW);
                        DimensionRadius(0, 0, 1, 0, 1, false, EArcDir.CW, "R");
                        return;

                    //99 Šipka za put A-E
                    case "99-2":
                        // Path (0,A)→(0,0)→(B,0), then slope C with rise E, then up D. lenAR is
                        // the slope's horizontal run. E is dimensioned from y=0 and D from height
                        // E.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.E);

                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineTo(lenAR, dimensions.E, true);
                        LineToY(dimensions.D);

                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B + lenAR, dimensions.E, 1, true, "C");
                        DimensionLine(dimensions.B + lenAR, 0, dimensions.B + lenAR, dimensions.E, 1, false, "E");
                        DimensionLine(dimensions.B + lenAR, dimensions.E, dimensions.B + lenAR, dimensions.E + dimensions.D, 1, false, "D");
                        return;
                    // Same as 99-2 without the final vertical leg D.
                    case "99-3":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.E);
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineTo(lenAR, dimensions.E, true);

                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B + lenAR, dimensions.E, 1, true, "C");
                        DimensionLine(dimensions.B + lenAR, 0, dimensions.B + lenAR, dimensions.E, 1, false, "E");
                        return;
                    // Path (0,0)→(A,0), then slope B rising D, then the last leg runs C back in −x
                    // above the bottom leg.
                    case "99-4":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(lenAR, dimensions.D, true);
                        LineToX(-dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, false, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR, dimensions.D, 2, false, "D");
                        DimensionLine(dimensions.A + lenAR - dimensions.C, dimensions.D, dimensions.A + lenAR, dimensions.D, 1, true, "C");
                        return;
                    // The single slope runs back in −x. From (A,0) the offset (−lenAR, C) reaches
                    // (A−lenAR, C), which is where the B dimension starts.
                    case "99-5":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.C);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(-lenAR, dimensions.C, true);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A - lenAR, dimensions.C, dimensions.A, 0, 1, true, "B");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.C, 2, false, "C");
                        return;
                    // The triangle roles are swapped compared with most cases: F and G are the
                    // horizontal runs given to LineTo, and lenAR and lenCD are the vertical drops.
                    // The start height A + lenAR puts the middle leg C on y=0:
                    // (0,A+lenAR)→(0,lenAR)→(F,0)→(F+C,0)→(F+C+G,lenCD), then up E.
                    case "99-6":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.F);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.D, dimensions.G);
                        StartContour(0, dimensions.A + lenAR);
                        LineToY(-dimensions.A);
                        LineTo(dimensions.F, -lenAR, true);
                        LineToX(dimensions.C);
                        LineTo(dimensions.G, lenCD, true);
                        LineToY(dimensions.E);

                        DimensionLine(0, lenAR, 0, lenAR + dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.F, 0, 1, false, "F");
                        DimensionLine(dimensions.F, 0, dimensions.F + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.F + dimensions.C, 0, dimensions.F + dimensions.C + dimensions.G, 0, 1, false, "G");
                        DimensionLine(dimensions.F + dimensions.C + dimensions.G, lenCD, dimensions.F + dimensions.C + dimensions.G, lenCD + dimensions.E, 1, false, "E");
                        DimensionLine(0, lenAR, dimensions.F, 0, 1, true, "B");
                        DimensionLine(dimensions.F + dimensions.C, 0, dimensions.F + dimensions.C + dimensions.G, lenCD, 1, true, "D");
                        return;
                }
                // An unlisted shape code for this group ends here and nothing is drawn. The end of
                // every other catalogue branch works the same way.
                return;
            // Several letters in this catalogue differ from the first group. For example, in 11
            // and 12 the horizontal leg is B and the vertical leg is A, and 15 uses B as the rise
            // and C as the straight leg. Cases end with break and leave through the return after
            // the switch.
            case "barlib7_bs":
                #region old codes
                switch (Shape)
                {
                    //-------------------------------------------------------------------------------------
                    //0 - ravna šipka
                    // dimenzije po A
                    //-------------------------------------------------------------------------------------
                    case "00":
                        StartContour(0, 0);
                        LineTo(dimensions.A, 0);
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        break;

                    //-------------------------------------------------------------------------------------
                    //11 - L šipka
                    // dimenzije po A i po B
                    //-------------------------------------------------------------------------------------
                    case "11":
                        StartContour(0, 0);
                        // Legs are swapped against the first group's 11: the horizontal leg B
                        // comes first, then the vertical leg A.
                        LineToX(dimensions.B);
                        LineToY(dimensions.A);
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.A, 1, false, "A");
                        break;
                    //-------------------------------------------------------------------------------------
                    //12 - R šipka
                    // dimenzije po A i po B
                    //-------------------------------------------------------------------------------------
                    case "12":
                        StartContour(0, 0);
                        // Like the first group's 12, but with B horizontal and A vertical. The
                        // bend keeps radius R, and its DimensionRadius repeats the arc's
                        // arguments.
                        LineTo(dimensions.B - dimensions.R, 0);
                        ArcTo(dimensions.B, dimensions.R, -dimensions.R, EArcDir.CCW);
                        LineTo(dimensions.B, dimensions.A);

                        DimensionRadius(dimensions.B - dimensions.R, 0, dimensions.B, dimensions.R, -dimensions.R, true, EArcDir.CCW, "R");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.A, 1, false, "A");
                        break;

                    //-------------------------------------------------------------------------------------
                    //13 - R šipka
                    // dimenzije po A i po B - prečnik šipke  
                    //-------------------------------------------------------------------------------------
                    case "13":
                        StartContour(0, 0);
                        LineTo(dimensions.A - dimensions.B / 2, 0);
                        ArcTo(dimensions.A - dimensions.B / 2, dimensions.B, -dimensions.B / 2, EArcDir.CCW);
                        LineTo(dimensions.A - dimensions.C, dimensions.B);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.B, 1, false, "B");
                        DimensionLine(dimensions.A - dimensions.C, dimensions.B, dimensions.A, dimensions.B, 1, true, "C");
                        break;
                    //-------------------------------------------------------------------------------------
                    //Dimenzije kategorije 14 je nejasna jer nema šipki koje se izvode po datim dimenzijama 
                    //-------------------------------------------------------------------------------------
                    case "14":
                        // rad is used as the horizontal run of a slope that runs back in −x, from
                        // (C,0) to (C−rad, B). The A dimension is drawn along that slope.
                        rad = GeneralFunctions.Pitagoras(dimensions.A, dimensions.B);

                        StartContour(0, 0);
                        LineToX(dimensions.C);
                        LineTo(-rad, dimensions.B, true);

                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C - rad, dimensions.B, dimensions.C, 0, 1, true, "A");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.B, 2, false, "B");

                        break;
                    //---------------------------------------------------------------------------------
                    //15 Šipka za put A - C
                    //---------------------------------------------------------------------------------
                    case "15":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.A, dimensions.B);

                        StartContour(0, dimensions.B);
                        LineTo(lenAR, 0);
                        LineTo(dimensions.C + lenAR, 0);

                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, dimensions.B, lenAR, 0, 1, true, "A");
                        DimensionLine(lenAR, 0, lenAR + dimensions.C, 0, 1, false, "C");
                        break;
                    //-------------------------------------------------------------------------------------
                    //21 - U šipka
                    // dimenzije po B, A i C
                    //-------------------------------------------------------------------------------------
                    case "21":
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(dimensions.C);

                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.C, 1, false, "C");

                        break;


                    //-------------------------------------------------------------------------------------
                    //22 - Q šipka
                    // dimenzije po A - K  
                    //-------------------------------------------------------------------------------------
                    case "22":
                        // Path (0,0)→(0,A)→(B−C/2, A), then a clockwise half circle of diameter C
                        // down the right side to (B−C/2, A−C), then back in −x to x = B−D. The
                        // arc's outside reaches x = B, where the B and C dimensions end.
                        StartContour(0, 0);
                        LineToY(dimensions.A);
                        LineToX(dimensions.B - dimensions.C / 2);
                        ArcTo(dimensions.B - dimensions.C / 2, dimensions.A - dimensions.C, dimensions.C / 2, EArcDir.CW);
                        LineToX(-dimensions.D + dimensions.C / 2);

                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, dimensions.A, dimensions.B, dimensions.A, 1, true, "B");
                        DimensionLine(dimensions.B - dimensions.D, 0, dimensions.B, 0, 1, false, "D");
                        DimensionLine(dimensions.B, dimensions.A - dimensions.C, dimensions.B, dimensions.A, 1, false, "C");
                        break;

                    //-------------------------------------------------------------------------------------
                    //23- R šipka
                    // dimenzije po A - K  
                    //-------------------------------------------------------------------------------------
                    case "23":
                        // Path (0,A+C)→(0,C)→(B,C)→(B,0). The first leg is lifted by C so that the
                        // last leg C ends on y = 0.
                        StartContour(0, dimensions.A + dimensions.C);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.C);

                        DimensionLine(0, dimensions.C, 0, dimensions.C + dimensions.A, 1, true, "A");
                        DimensionLine(0, dimensions.C, dimensions.B, dimensions.C, 3, true, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.C, 1, false, "C");

                        break;

                    //-------------------------------------------------------------------------------------
                    //24- R šipka - specijalna - header pre
                    // dimenzije po A - G  
                    //-------------------------------------------------------------------------------------
                    case "24":
                        // Path (0,0)→(A,0), then slope B rising D, then straight up C. The C
                        // dimension is placed above height D.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(lenAR, dimensions.D, true);
                        LineToY(dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR, dimensions.D + dimensions.C, 1, false, "C");

                        break;
                    //-------------------------------------------------------------------------------------
                    //25- R šipka - specijalna - za putnjake
                    // dimenzije po A - E  
                    //-------------------------------------------------------------------------------------
                    case "25":
                        // Same layout as the first group's 25 with the letters moved. A and B are
                        // the slopes, with rises C and D, and E is the flat middle.
                        var lenAC = GeneralFunctions.Pitagoras(dimensions.A, dimensions.C);
                        var lenBD = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);
                        StartContour(0, dimensions.C);
                        LineTo(lenAC, -dimensions.C, true);
                        LineToX(dimensions.E);
                        LineTo(lenBD, dimensions.D, true);

                        DimensionLine(0, 0, 0, dimensions.C, 1, true, "C");
                        DimensionLine(0, dimensions.C, lenAC, 0, 1, true, "A");
                        DimensionLine(lenAC, 0, lenAC + dimensions.E, 0, 1, false, "E");
                        // lenEB is the x of the end of the second slope, where the B dimension
                        // ends and the D dimension is placed.
                        var lenEB = lenAC + dimensions.E + lenBD;
                        DimensionLine(lenAC + dimensions.E, 0, lenEB, dimensions.D, 1, true, "B");
                        DimensionLine(lenEB, 0, lenEB, dimensions.D, 1, false, "D");
                        break;
                    //-------------------------------------------------------------------------------------
                    //26- R šipka - specijalna 
                    // dimenzije po A - D  
                    //-------------------------------------------------------------------------------------
                    case "26":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(dimensions.A + lenAR, dimensions.D);
                        LineToX(dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C, dimensions.D, 1, true, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C, dimensions.D, 1, false, "D");

                        break;
                    //-------------------------------------------------------------------------------------
                    //27- R šipka - specijalna - za oblik 1023 
                    // dimenzije po A - D  
                    //-------------------------------------------------------------------------------------
                    case "27":
                        // The path starts on the slope: from (0,0) the offset (rad, D) reaches
                        // (rad, D). Then B runs along the top and the last leg drops C.
                        rad = GeneralFunctions.Pitagoras(dimensions.A, dimensions.D);
                        StartContour(0, 0);
                        LineTo(rad, dimensions.D, true);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.C);

                        DimensionLine(0, 0, rad, dimensions.D, 1, true, "A");
                        DimensionLine(rad, dimensions.D, rad + dimensions.B, dimensions.D, 1, true, "B");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(rad + dimensions.B, dimensions.D - dimensions.C, rad + dimensions.B, dimensions.D, 1, false, "C");

                        break;

                    //-------------------------------------------------------------------------------------
                    //28- R šipka - specijalna - za oblik 1022
                    // dimenzije po A - D  
                    //-------------------------------------------------------------------------------------
                    case "28":
                        // Same as 27, except that the last leg rises by C.
                        rad = GeneralFunctions.Pitagoras(dimensions.A, dimensions.D);
                        StartContour(0, 0);
                        LineTo(rad, dimensions.D, true);
                        LineToX(dimensions.B);
                        LineToY(dimensions.C);

                        DimensionLine(0, 0, rad, dimensions.D, 1, true, "A");
                        DimensionLine(rad, dimensions.D, rad + dimensions.B, dimensions.D, 1, false, "B");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(rad + dimensions.B, dimensions.D, rad + dimensions.B, dimensions.D + dimensions.C, 1, false, "C");
                        break;
                    //-------------------------------------------------------------------------------------
                    //29- R šipka - specijalna - za oblik 2017 - AD STIRUP
                    // dimenzije po A - D  
                    //-------------------------------------------------------------------------------------
                    case "29":
                        // The slope runs back in −x, from (A,0) to (A−rad, D). The top leg then
                        // goes a further C in −x, so it ends at x = A − rad − C.
                        rad = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(-rad, dimensions.D, true);
                        LineToX(-dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.D, 2, false, "D");
                        DimensionLine(dimensions.A - rad, dimensions.D, dimensions.A, 0, 1, true, "B");
                        DimensionLine(dimensions.A - rad - dimensions.C, dimensions.D, dimensions.A - rad, dimensions.D, 1, true, "C");

                        break;
                    //-------------------------------------------------------------------------------------
                    //31 - Z šipka
                    // dimenzije po A - D i B - D  
                    //-------------------------------------------------------------------------------------
                    case "31":
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);

                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        break;

                    //-------------------------------------------------------------------------------------
                    //32 - Z šipka
                    // dimenzije po A - D i B - D  
                    //-------------------------------------------------------------------------------------
                    case "32":
                        // Path (A,B+D)→(0,B+D)→(0,D)→(C,D)→(C,0). The whole figure is lifted by D
                        // so that the last leg D ends on y = 0.
                        StartContour(dimensions.A, dimensions.B + dimensions.D);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(-dimensions.D);

                        DimensionLine(0, dimensions.B + dimensions.D, dimensions.A, dimensions.B + dimensions.D, 1, true, "A");
                        DimensionLine(0, dimensions.D, 0, dimensions.D + dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        break;
                    //-------------------------------------------------------------------------------------
                    //33 - R šipka
                    // dimenzije po A - C i B - D  
                    //-------------------------------------------------------------------------------------
                    case "33":
                        // Same two-contour layout as the first group's 33, with A as the overall
                        // length and C as the inner return leg. lenAR = B/10 insets the inner
                        // contour from the outer loop.
                        lenAR = dimensions.B / 10;

                        StartContour(dimensions.B / 2, 0);
                        LineTo(dimensions.A - dimensions.B / 2, 0);
                        ArcTo(dimensions.A - dimensions.B / 2, dimensions.B, -dimensions.B / 2, EArcDir.CCW);
                        LineTo(dimensions.B / 2, dimensions.B);
                        ArcTo(dimensions.B / 2, 0, -dimensions.B / 2, EArcDir.CCW);
                        rad = dimensions.B - 2 * lenAR;
                        StartContour(dimensions.A - dimensions.C, lenAR);
                        LineTo(dimensions.A - rad / 2, lenAR);
                        ArcTo(dimensions.A - rad / 2, lenAR + rad, -rad / 2, EArcDir.CCW);
                        LineTo(dimensions.A - dimensions.C, lenAR + rad);

                        // In this catalogue, the overall length along the bottom is A and the
                        // return leg C. That is the reverse of the first catalogue's 33.
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A, dimensions.B, 1, false, "B");
                        DimensionLine(dimensions.A - dimensions.C, dimensions.B, dimensions.A, dimensions.B, 1, true, "C");
                        break;

                    //-------------------------------------------------------------------------------------
                    //34 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "34":
                        // Path (0,0)→(A,0), then slope B rising D, then C along the top, then down
                        // E. Case 35 differs only by going up E.
                        rad = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);
                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(rad, dimensions.D, true);
                        LineToX(dimensions.C);
                        LineToY(-dimensions.E);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(dimensions.A, 0, dimensions.A + rad, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + rad, dimensions.D, dimensions.A + rad + dimensions.C, dimensions.D, 1, true, "C");
                        DimensionLine(dimensions.A + rad + dimensions.C, dimensions.D - dimensions.E, dimensions.A + rad + dimensions.C, dimensions.D, 1, false, "E");

                        break;

                    //-------------------------------------------------------------------------------------
                    //35 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "35":
                        rad = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);
                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(rad, dimensions.D, true);
                        LineToX(dimensions.C);
                        LineToY(dimensions.E);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(dimensions.A, 0, dimensions.A + rad, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + rad, dimensions.D, dimensions.A + rad + dimensions.C, dimensions.D, 1, false, "C");
                        DimensionLine(dimensions.A + rad + dimensions.C, dimensions.D, dimensions.A + rad + dimensions.C, dimensions.D + dimensions.E, 1, false, "E");

                        break;


                    //-------------------------------------------------------------------------------------
                    //36 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "36":
                        // The path starts at the free end of the top leg: (D,C)→(0,C)→(0,0)→(B,0).
                        // It ends with slope A rising E, whose horizontal run is rad.
                        rad = GeneralFunctions.Pitagoras(dimensions.A, dimensions.E);
                        StartContour(dimensions.D, dimensions.C);
                        LineToX(-dimensions.D);
                        LineToY(-dimensions.C);
                        LineToX(dimensions.B);
                        LineTo(rad, dimensions.E, true);

                        DimensionLine(0, dimensions.C, dimensions.D, dimensions.C, 1, true, "D");
                        DimensionLine(0, 0, 0, dimensions.C, 1, true, "C");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B + rad, dimensions.E, 1, true, "A");
                        DimensionLine(dimensions.B + rad, 0, dimensions.B + rad, dimensions.E, 1, false, "E");
                        break;

                    //-------------------------------------------------------------------------------------
                    //41 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "41":
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 2, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.C - dimensions.E, dimensions.D, dimensions.C, dimensions.D, 2, true, "E");
                        break;
                    //-------------------------------------------------------------------------------------
                    //44 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "44":
                        StartContour(0, dimensions.B);
                        LineToX(dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.A, 0, dimensions.A + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + dimensions.C, dimensions.D, dimensions.A + dimensions.C + dimensions.E, dimensions.D, 1, true, "E");
                        DimensionLine(dimensions.A + dimensions.C + dimensions.E, 0, dimensions.A + dimensions.C + dimensions.E, dimensions.D, 1, false, "D");

                        break;
                    //-------------------------------------------------------------------------------------
                    //46 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "46":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, dimensions.D);
                        LineToX(dimensions.A);
                        LineTo(lenAR, -dimensions.D, true);
                        LineToX(dimensions.C);
                        LineTo(lenAR, dimensions.D, true);
                        LineToX(dimensions.E);

                        DimensionLine(0, dimensions.D, dimensions.A, dimensions.D, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(dimensions.A, dimensions.D, dimensions.A + lenAR, 0, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C + lenAR, dimensions.D, 1, false, "B");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C + lenAR +
                                      dimensions.E, dimensions.D, 1, true, "E");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR + dimensions.E, 0, dimensions.A + lenAR + dimensions.C +
                                      lenAR + dimensions.E, dimensions.D, 1, false, "D");
                        break;
                    //-------------------------------------------------------------------------------------
                    //46A - R šipka
                    // dimenzije po A - G
                    //-------------------------------------------------------------------------------------
                    case "46A":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.F);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.D, dimensions.G);

                        StartContour(0, dimensions.F);
                        LineToX(dimensions.A);
                        LineTo(lenAR, -dimensions.F, true);
                        LineToX(dimensions.C);
                        LineTo(lenCD, dimensions.G, true);
                        LineToX(dimensions.E);

                        DimensionLine(0, dimensions.F, dimensions.A, dimensions.F, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.F, 1, true, "F");
                        DimensionLine(dimensions.A, dimensions.F, dimensions.A + lenAR, 0, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C + lenCD, dimensions.G, 1, false, "D");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenCD, dimensions.G, dimensions.A + lenAR + dimensions.C + lenCD +
                                      dimensions.E, dimensions.G, 1, true, "E");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenCD + dimensions.E, 0, dimensions.A + lenAR + dimensions.C +
                                      lenCD + dimensions.E, dimensions.G, 1, false, "G");

                        break;
                    //-------------------------------------------------------------------------------------
                    //51 - R šipka
                    // dimenzije po A - E 
                    //-------------------------------------------------------------------------------------
                    case "51":
                        lenAR = dimensions.B / 10;

                        StartContour(dimensions.A + lenAR, dimensions.B - dimensions.D);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.A - lenAR);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.A);
                        LineToY(dimensions.B + lenAR);
                        LineToX(-dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.A - dimensions.C, dimensions.B + lenAR, dimensions.A, dimensions.B + lenAR, 1, true, "C");
                        DimensionLine(dimensions.A + lenAR, dimensions.B - dimensions.D, dimensions.A + lenAR, dimensions.B, 1, false, "D");

                        break;
                    //-------------------------------------------------------------------------------------
                    //56 - R šipka
                    // dimenzije po A - D 
                    //-------------------------------------------------------------------------------------
                    case "56":
                        // Every point is shifted by lenCD = B/10 in x and y. The path runs left E
                        // to (lenCD,0), up B+lenCD, right C, then down the D slope by B, back
                        // along y=lenCD to x=0, and up F. lenAR = A−C is the slope's run. Example
                        // A=300, C=200, B=100: lenCD=10, lenAR=100, and the slope runs from
                        // (210,110) to (310,10).
                        lenAR = dimensions.A - dimensions.C;
                        lenCD = dimensions.B / 10;

                        StartContour(dimensions.E + lenCD, 0);
                        LineToX(-dimensions.E);
                        LineToY(dimensions.B + lenCD);
                        LineToX(dimensions.C);
                        LineTo(lenAR, -dimensions.B, true);
                        LineToX(-dimensions.A - lenCD);
                        LineToY(dimensions.F);

                        DimensionLine(lenCD, lenCD, dimensions.A + lenCD, lenCD, 1, false, "A");
                        DimensionLine(0, lenCD, 0, dimensions.B + lenCD, 2, true, "B");
                        DimensionLine(0, lenCD, 0, dimensions.F + lenCD, 1, true, "F");
                        DimensionLine(lenCD, dimensions.B + lenCD, dimensions.C + lenCD, dimensions.B + lenCD, 1, true, "C");
                        DimensionLine(lenCD + dimensions.C, lenCD + dimensions.B, lenCD + dimensions.A, lenCD, 1, true, "D");
                        DimensionLine(lenCD, lenCD, dimensions.E + lenCD, lenCD, 1, true, "E");
                        break;

                    //-------------------------------------------------------------------------------------
                    //63 - R šipka
                    // dimenzije po A - D 
                    //-------------------------------------------------------------------------------------
                    case "63":
                        // Traces a closed B-by-A rectangle and then passes over the left and top
                        // sides again, so those parts are drawn twice. The two free ends turn
                        // inward by lenAR = B/10 at heights A−C and A−D. The points are
                        // (lenAR,A−C)→(0,A−C)→(0,A)→(B,A)→(B,0)→(0,0)→(0,A)→(B,A)→(B,A−D)→(B−lenAR,A−D).
                        lenAR = dimensions.B / 10;

                        StartContour(lenAR, dimensions.A - dimensions.C);
                        LineToX(-lenAR);
                        LineToY(dimensions.C);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.A);
                        LineToX(-dimensions.B);
                        LineToY(dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.D);
                        LineToX(-lenAR);

                        DimensionLine(0, 0, dimensions.B, 0, 2, false, "B");
                        DimensionLine(0, 0, 0, dimensions.A, 2, true, "A");
                        DimensionLine(0, dimensions.A - dimensions.C, 0, dimensions.A, 1, true, "C");
                        DimensionLine(dimensions.B, dimensions.A - dimensions.D, dimensions.B, dimensions.A, 1, false, "D");

                        break;

                    //-------------------------------------------------------------------------------------
                    //64 - R šipka
                    // dimenzije po A - F
                    //-------------------------------------------------------------------------------------
                    case "64":
                        // Path (A,B)→(0,B)→(0,0)→(C,0)→(C,D)→(C−E,D)→(C−E,0)→(C−E+F,0), then up
                        // lenAR = B/10. The F leg lies on the bottom leg C, and the path ends
                        // lenAR above it.
                        lenAR = dimensions.B / 10;

                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);
                        LineToY(-dimensions.D);
                        LineToX(dimensions.F);
                        LineToY(lenAR);

                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.C - dimensions.E, 0, dimensions.C, 0, 1, false, "E");
                        DimensionLine(0, 0, dimensions.C, 0, 2, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 2, true, "A");
                        DimensionLine(dimensions.C - dimensions.E, 0, dimensions.C - dimensions.E + dimensions.F, 0, 1, true, "F");

                        break;

                    //-------------------------------------------------------------------------------------
                    //67 - ukrasna šipka
                    // dimenzije po A - R
                    //-------------------------------------------------------------------------------------
                    case "67":
                        StartContour(0, 0);
                        ArcTo(1, 0, 1, EArcDir.CW);
                        DimensionRadius(0, 0, 1, 0, 1, false, EArcDir.CW, "R");
                        break;
                }
                #endregion
                return;
            // Here several shape codes share one layout and differ only in their hook angles. The
            // if-chains set ang1 and ang2 for each code, and any code they do not name keeps 0,
            // which means no hook at that end.
            case "barlib7_aci":
                switch (Shape)
                {
                    //Inline03 bending
                    case "1":
                    case "2":
                    case "8":
                    case "24":
                    case "T9":
                    case "T17":
                    case "T5":
                        // On a straight bar the two hooks' direction vectors are opposite.
                        // Opposite signs, as in 1 (π and −π), therefore bend both hooks to the
                        // same side of the bar. Equal signs, as in 8 and 24, bend them to opposite
                        // sides (see DrawHook).
                        if (Shape == "1")
                        {
                            ang1 = pi;
                            ang2 = -pi;
                        }
                        else if (Shape == "2")
                        {
                            ang1 = twoPiBy4;
                            ang2 = -twoPiBy4;
                        }
                        else if (Shape == "8")
                        {
                            ang1 = twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        else if (Shape == "24")
                        {
                            ang1 = -pi;
                            ang2 = -pi;
                        }
                        else if (Shape == "T9")
                        {
                            ang1 = threePiBy4;
                            ang2 = -twoPiBy4;
                        }
                        else if (Shape == "T17")
                        {
                            ang1 = threePiBy4;
                            ang2 = -threePiBy4;
                        }
                        else if (Shape == "T5")
                        {
                            ang1 = pi;
                            ang2 = -twoPiBy4;
                        }
                        // Straight bar of length B with a hook at each end, using hookSize = B/10.
                        // For example, B=600 gives hooks of radius 60 with 60-long tails, and the
                        // B dimension then spans −60..660.
                        StartContour(0, 0);
                        LineTo(dimensions.B, 0);
                        hookSize = dimensions.B / 10;
                        // Each DrawHook call gets the bar end as its second point and the other
                        // end as its first, so the hook carries on past that end in the bar's
                        // direction.
                        DrawHook(0, 0, dimensions.B, 0, ang2, hookSize, hookSize);
                        DrawHook(dimensions.B, 0, 0, 0, ang1, hookSize, hookSize);
                        // The dimension runs past both ends by hookSize, so it spans the hook tails
                        // as well.
                        DimensionLine(-hookSize, 0, dimensions.B + hookSize, 0, 2, false, "B");
                        return;

                    //Inline06 bending
                    case "3":
                    case "4":
                        // Crank with a hook at each end: (0,H)→(B,H), slope C down to y=0, D along
                        // y=0, slope E back up to H, then F. hookSize is B/5 here, twice the
                        // fraction used in 1. The B dimension starts at −hookSize and the F
                        // dimension runs hookSize past the end, so both take in the tails.
                        if (Shape == "3")
                        {
                            ang1 = -pi;
                            ang2 = pi;
                        }
                        else if (Shape == "4")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.H);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.E, dimensions.H);
                        StartContour(0, dimensions.H);
                        LineToX(dimensions.B);
                        // The slopes use relative LineTo with their runs lenAR and lenCD and a
                        // drop, then a rise, of H. After them the bar sits at x = B + lenAR + D +
                        // lenCD, which is the first point of the end hook below.
                        LineTo(lenAR, -dimensions.H, true);
                        LineToX(dimensions.D);
                        LineTo(lenCD, dimensions.H, true);
                        LineToX(dimensions.F);
                        hookSize = dimensions.B / 5;
                        DrawHook(dimensions.B, dimensions.H, 0, dimensions.H, ang1, hookSize, hookSize);
                        // The end hook's first point is the last bend and its second point is the
                        // far end of F, so the hook carries on in +x.
                        DrawHook(dimensions.B + lenAR + dimensions.D + lenCD, dimensions.H, dimensions.B + lenAR + dimensions.D + lenCD +
                            dimensions.F, dimensions.H, ang2, hookSize, hookSize);
                        DimensionLine(-hookSize, dimensions.H, dimensions.B, dimensions.H, 1, true, "B");
                        DimensionLine(0, 0, 0, dimensions.H, 1, true, "H");
                        DimensionLine(dimensions.B, dimensions.H, dimensions.B + lenAR, 0, 1, true, "C");
                        DimensionLine(dimensions.B + lenAR, 0, dimensions.B + lenAR + dimensions.D, 0, 1, false, "D");
                        DimensionLine(dimensions.B + lenAR + dimensions.D, 0, dimensions.B + lenAR + dimensions.D + lenCD,
                                                dimensions.H, 1, false, "E");
                        DimensionLine(dimensions.B + lenAR + dimensions.D + lenCD, dimensions.H, dimensions.B + lenAR +
                                                dimensions.D + lenCD + dimensions.F + hookSize, dimensions.H, 1, true, "F");
                        return;

                    //Inline04 bending
                    case "5":
                    case "6":
                    case "5A":
                    case "6A":
                    case "27":
                    case "33":
                        // A single crank with hooks at both ends. 27 sets the same angles as 6A.
                        // 33 sets no angle, so both DrawHook calls return without drawing.
                        if (Shape == "5")
                        {
                            ang1 = -pi;
                            ang2 = -pi;
                        }
                        else if (Shape == "6")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = -twoPiBy4;
                        }
                        else if (Shape == "5A")
                        {
                            ang1 = -pi;
                            ang2 = pi;
                        }
                        else if (Shape == "6A")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        else if (Shape == "27")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.H);

                        StartContour(0, dimensions.H);
                        LineToX(dimensions.B);
                        LineTo(lenAR, -dimensions.H, true);
                        LineToX(dimensions.D);
                        hookSize = dimensions.B / 5;
                        DrawHook(dimensions.B, dimensions.H, 0, dimensions.H, ang1, hookSize, hookSize);
                        DrawHook(dimensions.B + lenAR, 0, dimensions.B + lenAR + dimensions.D, 0, ang2, hookSize, hookSize);
                        DimensionLine(-hookSize, dimensions.H, dimensions.B, dimensions.H, 1, true, "B");
                        DimensionLine(0, 0, 0, dimensions.H, 1, true, "H");
                        DimensionLine(dimensions.B, dimensions.H, dimensions.B + lenAR, 0, 1, true, "C");
                        // The D dimension runs hookSize past the bar end to reach the hook tail,
                        // just as B starts at −hookSize.
                        DimensionLine(dimensions.B + lenAR, 0, dimensions.B + lenAR + dimensions.D + hookSize, 0, 1, false, "D");
                        return;

                    //Inline02 bending
                    case "7":
                        // K is the horizontal run of both slopes here, and lenAR and lenCD are
                        // used as their rises. From (0, lenAR), the offset (K, −lenAR) reaches (K,
                        // 0). The hooks sit at (0, lenAR) and (2K+D, lenCD), each carrying on the
                        // slope it ends.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.K);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.E, dimensions.K);
                        StartContour(0, lenAR);
                        LineTo(dimensions.K, -lenAR, true);
                        LineToX(dimensions.D);
                        LineTo(dimensions.K, lenCD, true);

                        // hookSize is C/10 here, so it follows the first slope's length rather
                        // than the first leg as in 1 to 6A.
                        hookSize = dimensions.C / 10;
                        DrawHook(dimensions.K, 0, 0, lenAR, -pi, hookSize, hookSize);
                        DrawHook(dimensions.K + dimensions.D, 0, 2 * dimensions.K + dimensions.D, lenCD, pi, hookSize, hookSize);
                        DimensionLine(-hookSize, 0, dimensions.K, 0, 1, false, "K");
                        DimensionLine(-hookSize, lenAR, dimensions.K, 0, 1, true, "C");
                        DimensionLine(dimensions.K, 0, dimensions.K + dimensions.D, 0, 1, false, "D");
                        DimensionLine(dimensions.K + dimensions.D, 0, 2 * dimensions.K + dimensions.D + hookSize, lenCD, 1, true, "E");
                        return;
                    //Inline05 bending
                    case "9":
                        StartContour(0, 0);
                        ArcTo(1, 0, 1, EArcDir.CW);
                        DimensionRadius(0, 0, 1, 0, 1, false, EArcDir.CW, "R");
                        return;

                    //Inline07 bending
                    case "12":
                    case "16":
                        // Path (0,0)→(0,B)→(C,B), then slope D down by H. Only the start gets a
                        // hook, at (0,0), with −π for 12 or −π/2 for 16, and hookSize = B/10.
                        if (Shape == "12")
                        {
                            ang1 = -pi;
                        }
                        else if (Shape == "16")
                        {
                            ang1 = -twoPiBy4;
                        }
                        lenAR = GeneralFunctions.Pitagoras(dimensions.D, dimensions.H);

                        StartContour(0, 0);
                        LineToY(dimensions.B);
                        LineToX(dimensions.C);
                        LineTo(lenAR, -dimensions.H, true);

                        hookSize = dimensions.B / 10;
                        // The direction runs from (0,B) to (0,0), so the hook carries the left leg
                        // on downward past the origin.
                        DrawHook(0, dimensions.B, 0, 0, ang1, hookSize, hookSize);

                        // The B dimension starts at -hookSize so that it includes the hook tail.
                        DimensionLine(0, -hookSize, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, dimensions.B, dimensions.C, dimensions.B, 1, true, "C");
                        DimensionLine(dimensions.C + lenAR, dimensions.B - dimensions.H, dimensions.C + lenAR, dimensions.B, 1, false, "H");
                        DimensionLine(dimensions.C, dimensions.B, dimensions.C + lenAR, dimensions.B - dimensions.H, 1, false, "D");
                        return;
                    //Inline09 bending
                    case "14":
                        // Two slopes that both rise H. The path goes from (0,A+H) down A to (0,H),
                        // along slope B to (lenAR,0), along C on y=0, up slope D to height H, then
                        // up E. The F and G dimensions are placed on the computed runs lenAR and
                        // lenCD.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.H);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.D, dimensions.H);

                        StartContour(0, dimensions.A + dimensions.H);
                        LineToY(-dimensions.A);
                        LineTo(lenAR, -dimensions.H, true);
                        LineToX(dimensions.C);
                        LineTo(lenCD, dimensions.H, true);
                        LineToY(dimensions.E);

                        DimensionLine(0, dimensions.H, 0, dimensions.H + dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, lenAR, 0, 1, false, "F");
                        DimensionLine(lenAR, 0, lenAR + dimensions.C, 0, 2, false, "C");
                        DimensionLine(lenAR + dimensions.C, 0, lenAR + dimensions.C + lenCD, 0, 1, false, "G");
                        DimensionLine(lenAR + dimensions.C + lenCD, dimensions.H, lenAR + dimensions.C + lenCD,
                            dimensions.H + dimensions.E, 1, false, "E");
                        DimensionLine(0, dimensions.H, lenAR, 0, 1, true, "B");
                        DimensionLine(lenAR + dimensions.C, 0, lenAR + dimensions.C + lenCD, dimensions.H, 1, true, "D");
                        return;
                    //Bending Inline25
                    case "17":
                    case "S1":
                    case "S2":
                    case "S3":
                    case "S4":
                    case "S5":
                    case "S6":
                    case "S7":
                    case "S8":
                    case "S9":
                    case "S10":
                        // U shape (0,B)→(0,0)→(C,0)→(C,D) with hooks at the tops of both legs,
                        // using offset = C/10 as radius and tail. 17 sets offset to 0, which skips
                        // both hooks and keeps the B and D dimensions at their plain lengths.
                        StartContour(0, 0);
                        offset = dimensions.C / 10;
                        if (Shape == "17")
                        {
                            offset = 0.0;
                        }
                        else if (Shape == "S1")
                        {
                            ang1 = -threePiBy4;
                            ang2 = threePiBy4;
                        }
                        else if (Shape == "S2")
                        {
                            ang1 = threePiBy4;
                            ang2 = threePiBy4;
                        }
                        else if (Shape == "S3")
                        {
                            ang1 = threePiBy4;
                            ang2 = -threePiBy4;
                        }
                        else if (Shape == "S4")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        else if (Shape == "S5")
                        {
                            ang1 = twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        else if (Shape == "S6")
                        {
                            ang1 = twoPiBy4;
                            ang2 = -twoPiBy4;
                        }
                        else if (Shape == "S7")
                        {
                            ang1 = -pi;
                            ang2 = pi;
                        }
                        else if (Shape == "S8")
                        {
                            ang1 = pi;
                            ang2 = pi;
                        }
                        else if (Shape == "S9")
                        {
                            ang1 = pi;
                            ang2 = -pi;
                        }
                        StartContour(0, dimensions.B);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        // Hooks are drawn only for a positive offset. That excludes 17, and would
                        // also exclude a negative C.
                        if (offset > 0)
                        {
                            DrawHook(0, 0, 0, dimensions.B, ang1, offset, offset);
                            DrawHook(dimensions.C, 0, dimensions.C, dimensions.D, ang2, offset, offset);
                        }
                        DimensionLine(0, 0, 0, dimensions.B + offset, 2, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D + offset, 2, false, "D");
                        return;
                    //Bending Inline28a
                    case "21":
                    case "17A":
                        // Like 17 but with only the left leg and a hook at its top. 21 turns by π,
                        // and 17A has offset 0 and no hook.
                        StartContour(0, 0);
                        offset = dimensions.C / 10;
                        if (Shape == "17A")
                        {
                            offset = 0;
                        }
                        else if (Shape == "21")
                            ang1 = pi;
                        StartContour(0, dimensions.B);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        if (offset > 0)
                        {
                            DrawHook(0, 0, 0, dimensions.B, ang1, offset, offset);
                        }
                        DimensionLine(0, 0, 0, dimensions.B + offset, 2, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        return;
                    //Bending Inline29
                    case "18":
                        // Path (0,0)→(B,0)→(B,−C). One half-turn hook at (0,0) points back along
                        // −x with offset = B/10, so B is dimensioned from −offset.
                        StartContour(0, 0);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.C);
                        offset = dimensions.B / 10;
                        DrawHook(dimensions.B, 0, 0, 0, pi, offset, offset);
                        DimensionLine(-offset, 0, dimensions.B, 0, 2, true, "B");
                        DimensionLine(dimensions.B, -dimensions.C, dimensions.B, 0, 1, false, "C");
                        return;
                    //Bending Inline26
                    case "19":
                        // Two slopes that both fall by H. From (0,H) the bar drops to (lenAR,0),
                        // runs C along y=0, then keeps falling to (lenAR+C+lenCD, −H), so it ends
                        // below the x axis.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.H);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.D, dimensions.H);

                        StartContour(0, dimensions.H);
                        LineTo(lenAR, -dimensions.H, true);
                        LineToX(dimensions.C);
                        LineTo(lenCD, -dimensions.H, true);

                        DimensionLine(0, 0, 0, dimensions.H, 1, true, "H");
                        DimensionLine(0, dimensions.H, lenAR, 0, 1, true, "B");
                        DimensionLine(lenAR, 0, lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(lenAR + dimensions.C, 0, lenAR + lenCD + dimensions.C, -dimensions.H, 1, true, "D");
                        return;
                    //Bending Inline27a
                    case "7A":
                        // Same as 7, except that the second slope goes down by lenCD, so the end
                        // hook sits at (2K+D, −lenCD).
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.K);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.E, dimensions.K);
                        StartContour(0, lenAR);
                        LineTo(dimensions.K, -lenAR, true);
                        LineToX(dimensions.D);
                        LineTo(dimensions.K, -lenCD, true);

                        DimensionLine(0, lenAR, dimensions.K, 0, 1, true, "C");
                        DimensionLine(dimensions.K, 0, dimensions.K + dimensions.D, 0, 1, false, "D");
                        DimensionLine(dimensions.K + dimensions.D, 0, dimensions.K * 2 + dimensions.D, -lenCD, 1, true, "E");

                        // The hooks come after the dimensions here. DrawHook opens its own
                        // contour, so only its place after the bar's last LineTo matters. hookSize
                        // is C/10, as in 7.
                        hookSize = dimensions.C / 10;
                        DrawHook(dimensions.K, 0, 0, lenAR, -pi, hookSize, hookSize);
                        DrawHook(dimensions.K + dimensions.D, 0, 2 * dimensions.K + dimensions.D, -lenCD, pi, hookSize, hookSize);
                        return;
                    //Bending Glassbar
                    case "20":
                        // Path (0,B)→(0,0)→(C,0)→(C,−D). The last leg goes below the x axis, so
                        // the D dimension spans −D..0.
                        StartContour(0, dimensions.B);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(-dimensions.D);
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, -dimensions.D, dimensions.C, 0, 1, false, "D");
                        return;
                    //Label- InLineBending30b
                    case "22":
                    case "23":
                        // Same layout as 3 and 4, but the second slope rises K instead of H. The
                        // last leg F and the end hook therefore sit at height K, and an extra K
                        // dimension is added.
                        if (Shape == "22")
                        {
                            ang1 = -pi;
                            ang2 = pi;
                        }
                        else if (Shape == "23")
                        {
                            ang1 = -twoPiBy4;
                            ang2 = twoPiBy4;
                        }
                        lenAR = GeneralFunctions.Pitagoras(dimensions.C, dimensions.H);
                        lenCD = GeneralFunctions.Pitagoras(dimensions.E, dimensions.K);

                        StartContour(0, dimensions.H);
                        LineToX(dimensions.B);
                        LineTo(lenAR, -dimensions.H, true);
                        LineToX(dimensions.D);
                        LineTo(lenCD, dimensions.K, true);
                        LineToX(dimensions.F);
                        hookSize = dimensions.B / 5;
                        DrawHook(dimensions.B, dimensions.H, 0, dimensions.H, ang1, hookSize, hookSize);
                        DrawHook(dimensions.B + lenAR + dimensions.D + lenCD, dimensions.K, dimensions.B + lenAR +
                            dimensions.D + lenCD + dimensions.F, dimensions.K, ang2, hookSize, hookSize);
                        DimensionLine(-hookSize, dimensions.H, dimensions.B, dimensions.H, 1, true, "B");
                        DimensionLine(0, 0, 0, dimensions.H, 1, true, "H");
                        DimensionLine(dimensions.B, dimensions.H, dimensions.B + lenAR, 0, 1, true, "C");
                        DimensionLine(dimensions.B + lenAR, 0, dimensions.B + lenAR + dimensions.D, 0, 1, false, "D");
                        DimensionLine(dimensions.B + lenAR + dimensions.D, 0, dimensions.B + lenAR + dimensions.D + lenCD,
                            dimensions.K, 1, false, "E");
                        DimensionLine(dimensions.B + lenAR + dimensions.D + lenCD, dimensions.K, dimensions.B + lenAR +
                            dimensions.D + lenCD + dimensions.F + hookSize, dimensions.K, 1, true, "F");
                        DimensionLine(dimensions.B + lenAR + dimensions.D + lenCD + dimensions.F, 0, dimensions.B + lenAR +
                            dimensions.D + lenCD + dimensions.F, dimensions.K, 1, false, "K");
                        return;


                    //Bending Inline33
                    case "S11":
                        // A U with a round bottom of diameter O. The left leg stops O/2 above y=0,
                        // a half circle of radius O/2 goes to (O, O/2), and the right leg rises to
                        // height H. Example O=40, H=300: (0,300)→(0,20), arc to (40,20), then up
                        // to (40,300).
                        StartContour(0, dimensions.H);
                        LineToY(-dimensions.H + dimensions.O / 2);
                        ArcTo(dimensions.O, dimensions.O / 2, dimensions.O / 2, EArcDir.CCW);
                        LineTo(dimensions.O, dimensions.H);
                        DimensionLine(0, 0, 0, dimensions.H, 1, true, "H");
                        DimensionLine(0, 0, dimensions.O, 0, 1, false, "O");
                        return;

                    //Label- InLineBending32
                    case "T1":
                    case "T2":
                    case "43":
                    case "41":
                        // shift is the temporary change to B and E for T1 (-hookSize) and T2
                        // (+hookSize). For 41 and 43 it stays 0.
                        shift = 0.0;
                        // hookSize is taken from B before the shift below is applied, so T1 and T2
                        // move B and E by one tenth of the input B.
                        hookSize = dimensions.B / 10;
                        if (Shape == "T1")
                        {
                            ang1 = threePiBy4;
                            ang2 = -threePiBy4;
                            shift = -hookSize;
                        }
                        else if (Shape == "T2")
                        {
                            ang1 = twoPiBy4;
                            ang2 = -twoPiBy4;
                            shift = hookSize;
                        }
                        else if (Shape == "41")
                        {
                            ang1 = threePiBy4;
                            ang2 = -threePiBy4;
                        }
                        else if (Shape == "43")
                        {
                            // For "43", hookSize = 0 makes DrawHook get a zero radius and tail.
                            // Since ang1 and ang2 are also left at 0, no hooks are drawn.
                            hookSize = 0.0;
                        }
                        // B and E are changed in place on dimensions and put back after the last
                        // dimension. Any code added in between sees the shifted values. Example T1
                        // with B=200: hookSize=20, the bar is drawn with B=180, the B dimension
                        // spans 0..200, and B is then set back to 200.
                        dimensions.B = dimensions.B + shift;
                        dimensions.E = dimensions.E + shift;
                        StartContour(dimensions.B, dimensions.C);
                        LineToX(-dimensions.B);
                        LineToY(-dimensions.C);
                        LineToX(dimensions.D);
                        LineToY(dimensions.E);
                        // The first hook sits at (B, C), the free end of the top leg, carrying on
                        // in +x. The second sits at (D, E), the top of the right leg, carrying on
                        // upward.
                        DrawHook(0, dimensions.C, dimensions.B, dimensions.C, ang1, hookSize, hookSize);
                        DrawHook(dimensions.D, 0, dimensions.D, dimensions.E, ang2, hookSize, hookSize);
                        DimensionLine(0, 0, 0, dimensions.C, 1, true, "C");
                        DimensionLine(0, 0, dimensions.D, 0, 1, false, "D");
                        // The B and E dimensions are lengthened by hookSize so that they cover the
                        // hook tails.
                        DimensionLine(0, dimensions.C, dimensions.B + hookSize, dimensions.C, 2, true, "B");
                        DimensionLine(dimensions.D, 0, dimensions.D, dimensions.E + hookSize, 2, false, "E");
                        // The same shift value is taken off again, so B and E end with their input
                        // values. For 41 and 43, shift is 0 and nothing changes.
                        dimensions.B = dimensions.B - shift;
                        dimensions.E = dimensions.E - shift;
                        return;
                    // E is shortened by 2·offset for drawing and put back at the end. Example
                    // C=100, E=50, offset=10: E becomes 30, the top leg runs from (100,D) to
                    // (70,D), the hook starts at (70,D), and the E dimension spans 60..100.
                    case "T6":
                        offset = dimensions.C / 10;
                        dimensions.E = dimensions.E - 2 * offset;
                        StartContour(0, dimensions.B);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);

                        DrawHook(0, 0, 0, dimensions.B, twoPiBy4, offset, offset);
                        DrawHook(dimensions.C, dimensions.D, dimensions.C - dimensions.E, dimensions.D, -threePiBy4, offset, offset);
                        DimensionLine(0, 0, 0, dimensions.B + offset, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.C - dimensions.E - offset, dimensions.D, dimensions.C, dimensions.D, 2, true, "E");
                        dimensions.E = dimensions.E + 2 * offset;
                        return;
                    // rad = C − E is taken before E is shortened. The slope goes from (C,0) back
                    // to (E,H), and the top leg then runs E − 2·offset further in −x. Example
                    // C=100, E=60, H=40, offset=10: slope to (60,40), top leg to (20,40) where the
                    // hook starts, and the E dimension spans 10..60.
                    case "T7":
                    case "T8":
                        if (Shape == "T7")
                        {
                            ang1 = twoPiBy4;
                            ang2 = -twoPiBy4;
                        }
                        else
                        {
                            ang1 = twoPiBy4;
                            ang2 = -threePiBy4;
                        }
                        rad = dimensions.C - dimensions.E;
                        offset = dimensions.C / 10;
                        dimensions.E = dimensions.E - 2 * offset;
                        StartContour(0, dimensions.B);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineTo(-rad, dimensions.H, true);
                        LineToX(-dimensions.E);

                        // The first hook turns π/2 for both codes. The second turns −π/2 for T7
                        // and −3π/4 for T8.
                        DrawHook(0, 0, 0, dimensions.B, ang1, offset, offset);
                        DrawHook(dimensions.C - rad, dimensions.H, dimensions.C - rad - dimensions.E, dimensions.H, ang2, offset, offset);
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(0, 0, 0, dimensions.B + offset, 1, true, "B");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.H, 1, false, "H");
                        DimensionLine(dimensions.C - rad - dimensions.E - offset, dimensions.H, dimensions.C - rad, dimensions.H, 2, true, "E");
                        dimensions.E = dimensions.E + 2 * offset;
                        return;
                    // Same path and dimensions as the first group's 41, with every letter moved on
                    // by one (B to F in place of A to E), and no hooks.
                    case "42":
                        StartContour(dimensions.B, dimensions.C);
                        LineToX(-dimensions.B);
                        LineToY(-dimensions.C);
                        LineToX(dimensions.D);
                        LineToY(dimensions.E);
                        LineToX(-dimensions.F);
                        DimensionLine(0, dimensions.C, dimensions.B, dimensions.C, 2, true, "B");
                        DimensionLine(0, 0, 0, dimensions.C, 1, true, "C");
                        DimensionLine(0, 0, dimensions.D, 0, 1, false, "D");
                        DimensionLine(dimensions.D, 0, dimensions.D, dimensions.E, 1, false, "E");
                        DimensionLine(dimensions.D - dimensions.F, dimensions.E, dimensions.D, dimensions.E, 2, true, "F");
                        return;
                }
                return;
            // Shape codes here reuse numbers from other catalogues with different layouts. For
            // example, 41 here is a crank with a sloped middle leg, unlike aci 41.
            case "barlib7_sabs":
                switch (Shape)
                {
                    //Bending Inline34
                    case "20":
                    case "32":
                    case "33":
                    case "34":
                    case "35":
                        // 20 sets no angle, 32 and 34 set only ang1, and 33 and 35 set both.
                        // Example 32 with A=500: hookSize=50, one half-turn hook at (0,0), and a
                        // dimension from −50 to 500.
                        if (Shape == "32")
                        {
                            ang1 = pi;
                        }
                        else if (Shape == "33")
                        {
                            ang1 = pi;
                            ang2 = -pi;
                        }
                        else if (Shape == "34")
                        {
                            ang1 = twoPiBy4;
                        }
                        else if (Shape == "35")
                        {
                            ang1 = twoPiBy4;
                            ang2 = -twoPiBy4;
                        }
                        StartContour(0, 0);
                        LineTo(dimensions.A, 0);
                        hookSize = dimensions.A / 10;
                        // endExt belongs to the end at x = A (hook angle ang2) and startExt to the
                        // end at x = 0 (hook angle ang1).
                        var endExt = 0.0;
                        var startExt = 0.0;
                        // The dimension grows by hookSize only at ends that actually got a hook, so
                        // a bar with one hook is dimensioned out to that one tail only.
                        if (Math.Abs(ang2) > 0)
                        {
                            DrawHook(0, 0, dimensions.A, 0, ang2, hookSize, hookSize);
                            endExt = hookSize;
                        }
                        if (Math.Abs(ang1) > 0)
                        {
                            DrawHook(dimensions.A, 0, 0, 0, ang1, hookSize, hookSize);
                            startExt = hookSize;
                        }
                        DimensionLine(-startExt, 0, dimensions.A + endExt, 0, 2, false, "A");
                        return;
                    //Bending Inline37 REINFORCING BAR
                    case "36":
                        // Two half-circle bends of diameters B and D. From (A,B) the path goes
                        // left to (B/2,B), arcs to (B/2,0) bulging out to x=0, runs right to
                        // (C−D/2,0), arcs to (C−D/2,D) reaching x=C, then goes back to (C−E,D).
                        // Example A=200, B=80, C=500, D=60, E=150:
                        // (200,80)→(40,80)→(40,0)→(470,0)→(470,60)→(350,60).
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A + dimensions.B / 2);
                        ArcTo(dimensions.B / 2, 0, dimensions.B / 2, EArcDir.CCW);
                        LineToX(dimensions.C - dimensions.B / 2 - dimensions.D / 2);
                        ArcTo(dimensions.C - dimensions.D / 2, dimensions.D, dimensions.D / 2, EArcDir.CCW);
                        LineToX(-dimensions.E + dimensions.D / 2);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.C - dimensions.E, dimensions.D, dimensions.C, dimensions.D, 1, true, "E");
                        return;
                    //Bending Inline39b dimension
                    case "37":
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        return;
                    //Bending Inline39 c dimension
                    case "38":
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(dimensions.C);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, 0, dimensions.B, dimensions.C, 1, false, "C");
                        return;
                    //Bending Inline40 c dimension 
                    case "39":
                        // The first half of 36: the top leg, the B bend, then the bottom leg out
                        // to x = C − D/2.
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A + dimensions.B / 2);
                        ArcTo(dimensions.B / 2, 0, dimensions.B / 2, EArcDir.CCW);
                        LineToX(dimensions.C - dimensions.B / 2 - dimensions.D / 2);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        return;
                    //Bending Inline35 REINFORCING BAR
                    case "41":
                    case "42":
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);
                        // hookSize stays 0 for "41", so the C dimension is not lengthened. For
                        // "42", hookSize = C/5 and the hook is drawn first.
                        hookSize = 0.0;
                        if (Shape == "42")
                        {
                            hookSize = dimensions.C / 5;
                            DrawHook(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C, dimensions.D,
                                twoPiBy4, hookSize, hookSize);
                        }
                        // For 42 the hook is drawn before this call. DrawHook opens its own
                        // contour at the far end of C, and this StartContour begins the bar as a
                        // separate contour, so the bar's LineTo calls do not extend the hook.
                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(dimensions.A + lenAR, dimensions.D);
                        LineToX(dimensions.C);
                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C + hookSize, dimensions.D,
                            1, true, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C, dimensions.D,
                            1, false, "D");
                        return;
                    //Bending Inline33- Zige B
                    case "43":
                        // Same path and dimensions as the first group's 46: a symmetric crank with
                        // one lenAR for both slopes.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, dimensions.D);
                        LineToX(dimensions.A);
                        LineTo(lenAR, -dimensions.D, true);
                        LineToX(dimensions.C);
                        LineTo(lenAR, dimensions.D, true);
                        LineToX(dimensions.E);

                        DimensionLine(0, dimensions.D, dimensions.A, dimensions.D, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(dimensions.A, dimensions.D, dimensions.A + lenAR, 0, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + lenAR + dimensions.C, 0, dimensions.A + lenAR + dimensions.C + lenAR, dimensions.D,
                                        1, false, "B");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR, dimensions.D, dimensions.A + lenAR + dimensions.C +
                                        lenAR + dimensions.E, dimensions.D, 1, true, "E");
                        DimensionLine(dimensions.A + lenAR + dimensions.C + lenAR + dimensions.E, 0, dimensions.A + lenAR + dimensions.C +
                                        lenAR + dimensions.E, dimensions.D, 1, false, "D");
                        return;
                    case "45":
                        // Same as bs 27: slope A rising D, then B along the top, then down C.
                        rad = GeneralFunctions.Pitagoras(dimensions.A, dimensions.D);
                        StartContour(0, 0);
                        LineTo(rad, dimensions.D, true);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.C);

                        DimensionLine(0, 0, rad, dimensions.D, 1, true, "A");
                        DimensionLine(rad, dimensions.D, rad + dimensions.B, dimensions.D, 1, true, "B");
                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(rad + dimensions.B, dimensions.D - dimensions.C, rad + dimensions.B, dimensions.D, 1, false, "C");
                        return;
                    case "48":
                        // Same as bs 24: A along y=0, slope B rising D, then up C.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.B, dimensions.D);

                        StartContour(0, 0);
                        LineToX(dimensions.A);
                        LineTo(lenAR, dimensions.D, true);
                        LineToY(dimensions.C);

                        DimensionLine(0, 0, dimensions.A, 0, 1, false, "A");
                        DimensionLine(dimensions.A, 0, dimensions.A + lenAR, dimensions.D, 1, true, "B");
                        DimensionLine(dimensions.A + lenAR, 0, dimensions.A + lenAR, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.A + lenAR, dimensions.D, dimensions.A + lenAR, dimensions.D + dimensions.C, 1, false, "C");
                        return;
                    case "49":
                        // Same layout as bs 25 with other letters: slopes A and B with rises D and
                        // E, and C as the flat middle.
                        var lenAD = GeneralFunctions.Pitagoras(dimensions.A, dimensions.D);
                        var lenBE = GeneralFunctions.Pitagoras(dimensions.B, dimensions.E);
                        StartContour(0, dimensions.D);
                        LineTo(lenAD, -dimensions.D, true);
                        LineToX(dimensions.C);
                        LineTo(lenBE, dimensions.E, true);

                        DimensionLine(0, 0, 0, dimensions.D, 1, true, "D");
                        DimensionLine(0, dimensions.D, lenAD, 0, 1, true, "A");
                        DimensionLine(lenAD, 0, lenAD + dimensions.C, 0, 1, false, "C");
                        // lenAR is reused as the x position of the top of the second slope, for
                        // the B and E dimensions.
                        lenAR = lenAD + dimensions.C + lenBE;
                        DimensionLine(lenAD + dimensions.C, 0, lenAR, dimensions.E, 1, true, "B");
                        DimensionLine(lenAR, 0, lenAR, dimensions.E, 1, false, "E");
                        return;
                    case "51":
                        // An L with a corner rounded to radius R. The vertical leg stops R above
                        // y=0, the arc goes to (R,0), and the bottom leg runs on to x = B. A and B
                        // are measured to the sharp corner.
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A + dimensions.R);
                        ArcTo(dimensions.R, 0, -dimensions.R, EArcDir.CCW);
                        LineToX(dimensions.B - dimensions.R);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionRadius(0, dimensions.R, dimensions.R, 0, -dimensions.R, false, EArcDir.CCW, "R");
                        return;
                    //Bending Inline50
                    case "52":
                        // 52, 53 and 55 repeat the first group's 31, 44 and 41 with the same
                        // letters.
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        return;
                    //Bending Inline 51
                    case "53":
                        StartContour(0, dimensions.B);
                        LineToX(dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 1, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.A, 0, dimensions.A + dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.A + dimensions.C, dimensions.D, dimensions.A + dimensions.C + dimensions.E, dimensions.D,
                                        1, true, "E");
                        DimensionLine(dimensions.A + dimensions.C + dimensions.E, 0, dimensions.A + dimensions.C + dimensions.E,
                                        dimensions.D, 1, false, "D");
                        return;
                    //Bending Inline 52
                    case "54":
                        // An L-then-drop: (0,A)→(0,0)→(B,0)→(B,−C). The last leg goes below the x
                        // axis, hence the C dimension from −C to 0.
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.C);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(dimensions.B, -dimensions.C, dimensions.B, 0, 1, false, "C");
                        return;
                    //Bending Inline 53
                    case "55":
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 2, true, "A");
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(dimensions.C - dimensions.E, dimensions.D, dimensions.C, dimensions.D, 2, true, "E");
                        return;

                    //Bending Inline4
                    case "60":
                        // Closed loop: B and E are widened by offset = B/10 for drawing and put
                        // back at the end. The path (B',A)→(0,A)→(0,0)→(B',0)→(B',A) closes where
                        // both hooks start, one carrying on in +x and one upward. Example B=200,
                        // A=100: offset=20, the loop is 220 wide, the B dimension spans 0..220,
                        // and B returns to 200.
                        offset = dimensions.B / 10;
                        ang1 = twoPiBy4;
                        ang2 = -twoPiBy4;
                        dimensions.B = dimensions.B + offset;
                        dimensions.E = dimensions.E + offset;
                        StartContour(dimensions.B, dimensions.A);
                        LineToX(-dimensions.B);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(dimensions.A);
                        DrawHook(0, dimensions.A, dimensions.B, dimensions.A, ang1, offset, offset);
                        DrawHook(dimensions.B, 0, dimensions.B, dimensions.A, ang2, offset, offset);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        dimensions.B = dimensions.B - offset;
                        dimensions.E = dimensions.E - offset;
                        return;
                    //Bending Inline5
                    case "62":
                        // C along y=0, then slope A rising B, with lenAR as the slope's horizontal
                        // run.
                        lenAR = GeneralFunctions.Pitagoras(dimensions.A, dimensions.B);
                        StartContour(0, 0);
                        LineToX(dimensions.C);
                        LineTo(lenAR, dimensions.B, true);
                        DimensionLine(0, 0, dimensions.C, 0, 1, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C + lenAR, dimensions.B, 1, true, "A");
                        DimensionLine(dimensions.C + lenAR, 0, dimensions.C + lenAR, dimensions.B, 1, false, "B");
                        return;
                    //Bending Inline6
                    case "65":
                        StartContour(0, 0);
                        ArcTo(1, 0, 1, EArcDir.CW);
                        DimensionRadius(0, 0, 1, 0, 1, false, EArcDir.CW, "R");
                        return;
                    //Bending Inline7
                    case "72":
                        // U shape (0,A)→(0,0)→(B,0)→(B,A) with a half-turn hook at the top of each
                        // leg, using offset = A/10. Both legs point upward, so the opposite signs
                        // bend the two hooks to opposite sides of their legs.
                        offset = dimensions.A / 10;
                        StartContour(0, dimensions.A);
                        LineToY(-dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(dimensions.A);
                        DrawHook(0, 0, 0, dimensions.A, pi, offset, offset);
                        DrawHook(dimensions.B, 0, dimensions.B, dimensions.A, -pi, offset, offset);
                        DimensionLine(0, 0, 0, dimensions.A + offset, 1, true, "A");
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        return;
                    //Bending Inline8
                    case "73":
                        // The top leg is drawn 2·B long and dimensioned as E. Path
                        // (0,A)→(2B,A)→(2B,0)→(B,0)→(B, A−2·offset), then a quarter-turn hook
                        // there carrying on upward. Example A=100: offset=10, so the inner leg
                        // stops at y=80.
                        offset = dimensions.A / 10;
                        topLen = 2 * dimensions.B;
                        StartContour(0, dimensions.A);
                        LineToX(topLen);
                        LineToY(-dimensions.A);
                        LineToX(-dimensions.B);
                        LineToY(dimensions.A - 2 * offset);
                        DrawHook(topLen - dimensions.B, 0, topLen - dimensions.B, dimensions.A - 2 * offset, twoPiBy4, offset, offset);
                        DimensionLine(0, dimensions.A, topLen, dimensions.A, 1, true, "E");
                        DimensionLine(topLen - dimensions.B, 0, topLen, 0, 1, false, "B");
                        DimensionLine(topLen, 0, topLen, dimensions.A, 1, false, "A");
                        return;
                    //Bending Inline9
                    case "74":
                        // (0,A)→(B,A)→(B,0)→(0,0)→(0,A−offset)→(B,A−offset), so the last leg runs
                        // offset below the top leg. Hooks sit at (0,A), carrying on in −x, and at
                        // (B,A−offset), carrying on in +x, with offset = B/10.
                        offset = dimensions.B / 10;
                        StartContour(0, dimensions.A);
                        LineToX(dimensions.B);
                        LineToY(-dimensions.A);
                        LineToX(-dimensions.B);
                        LineToY(dimensions.A - offset);
                        LineToX(dimensions.B);
                        DrawHook(dimensions.B, dimensions.A, 0, dimensions.A, -twoPiBy4, offset, offset);
                        DrawHook(0, dimensions.A - offset, dimensions.B, dimensions.A - offset, twoPiBy4, offset, offset);
                        DimensionLine(0, 0, dimensions.B, 0, 1, false, "B");
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        return;
                    //Bending Inline10
                    case "75":
                        // Follows bs 64 up to the E leg, then drops D to y=0 and rises offset =
                        // B/10 along the same line, ending at (C−E, offset).
                        offset = dimensions.B / 10;
                        StartContour(dimensions.A, dimensions.B);
                        LineToX(-dimensions.A);
                        LineToY(-dimensions.B);
                        LineToX(dimensions.C);
                        LineToY(dimensions.D);
                        LineToX(-dimensions.E);
                        LineToY(-dimensions.D);
                        LineToY(offset);
                        DimensionLine(0, 0, 0, dimensions.B, 1, true, "B");
                        DimensionLine(dimensions.C - dimensions.E, 0, dimensions.C, 0, 1, false, "E");
                        DimensionLine(0, 0, dimensions.C, 0, 2, false, "C");
                        DimensionLine(dimensions.C, 0, dimensions.C, dimensions.D, 1, false, "D");
                        DimensionLine(0, dimensions.B, dimensions.A, dimensions.B, 2, true, "A");
                        return;
                    //Bending Inline11
                    case "85":
                        // Same path and dimensions as bs 22: a clockwise half-circle bend of
                        // diameter C at the right end.
                        StartContour(0, 0);
                        LineToY(dimensions.A);
                        LineToX(dimensions.B - dimensions.C / 2);
                        ArcTo(dimensions.B - dimensions.C / 2, dimensions.A - dimensions.C, dimensions.C / 2, EArcDir.CW);
                        LineToX(-dimensions.D + dimensions.C / 2);
                        DimensionLine(0, 0, 0, dimensions.A, 1, true, "A");
                        DimensionLine(0, dimensions.A, dimensions.B, dimensions.A, 1, true, "B");
                        DimensionLine(dimensions.B - dimensions.D, 0, dimensions.B, 0, 1, false, "D");
                        DimensionLine(dimensions.B, dimensions.A - dimensions.C, dimensions.B, dimensions.A, 1, false, "C");
                        return;
                }
                return;
        }
    }

    /// <summary>
    /// Draws one hook as its own contour, starting at (xend, yend). (xst, yst) is any earlier point
    /// on the leg and only sets the direction. The bend is built in a local frame with x along the
    /// leg and y toward the side chosen by the sign of ang, and its centre lies r across from the
    /// start. |ang| is the sweep, r the bend radius and l the straight tail. Because it calls
    /// StartContour, callers issue it after the bar's last LineTo or before the bar's own
    /// StartContour.
    /// </summary>
    private void DrawHook(double xst, double yst, double xend, double yend, double ang, double r, double l)
    {
        // A zero angle means no hook, and the cases rely on this by leaving ang1 or ang2 at 0.
        // IsEqual is used, so an angle within its tolerance of 0 also draws nothing.
        if (REXGeometry.IsEqual(Math.Abs(ang), 0))
            return;
        // Points are three-component arrays with z = 0, the form the REXGeometry helpers are
        // called with.
        double[] stpt = [xst, yst, 0];
        double[] endpt = [xend, yend, 0];
        // Only the magnitude sets how far the hook bends. The sign is used just to pick the side.
        var sweep = Math.Abs(ang);
        var trans = new TransformDbl();
        // basisX is the unit direction from the first point to the hook's start, i.e. the way the
        // leg runs into the hook.
        double[] basisX = [xend - xst, yend - yst, 0];
        basisX = REXGeometry.GetUnitVector(basisX);
        // sgn is +1 or −1, and basisY is basisX turned a quarter turn one way or the other
        // according to sgn. For two hooks at opposite ends of a straight bar the direction vectors
        // are opposite, so opposite signs give them the same basisY and equal signs give opposite
        // ones. That is why aci 1 (π, −π) hooks both ends to one side and aci 24 (−π, −π) hooks
        // them to opposite sides.
        var sgn = ang / Math.Abs(ang);
        double[] basisY = REXGeometry.RotateXYClockwise(basisX, sgn * Math.PI / 2);
        trans.BasisX = basisX;
        trans.BasisY = basisY;
        // With the frame's origin at the first point, endLocal is the hook start in leg
        // coordinates, lying on the local x axis at the leg length.
        trans.Origin = stpt;
        var endLocal = REXGeometry.TransformSinglePt2Local(endpt, trans);
        // cpt is the bend centre, r across from the hook start on the basisY side. radiusVec =
        // endLocal − cpt therefore starts as (0, −r).
        double[] cpt = [endLocal[0], r, 0];
        REXGeometry.Subtract(endLocal, cpt);
        const int minNumOfPts = 10; // Min broj segmenata
        // The bend is cut into ten equal steps. For example, a sweep of π gives π/10 per chord.
        var stepAng = sweep / minNumOfPts;
        var radiusVec = REXGeometry.Subtract(endLocal, cpt);
        // beg and end both start as copies of the hook start. Inside the loop, end keeps the
        // previous point and beg the new one, so after the loop they bound the last chord.
        var beg = new[] { endpt[0], endpt[1], endpt[2] };
        double[] end = [endpt[0], endpt[1], endpt[2]];
        // The hook is a new contour, starting at the bar end (xend, yend) rather than continuing
        // the caller's path.
        StartContour(xend, yend);
        // Each pass turns radiusVec by stepAng about cpt, maps cpt + radiusVec back to drawing
        // coordinates, and draws a chord to it. Example with endLocal = (100, 0), r = 10 and sweep
        // π: cpt = (100, 10), radiusVec goes from (0, −10) to (0, 10), and the arc ends at local
        // (100, 20), a U-turn two radii to the side.
        for (var i = 0; i < minNumOfPts; i++)
        {
            radiusVec = REXGeometry.RotateXYAntiClockwise(radiusVec, stepAng);
            end = new[] { beg[0], beg[1], beg[2] };
            beg = REXGeometry.Add(radiusVec, cpt);
            beg = REXGeometry.TransformSinglePt2Global(beg, trans);
            LineTo(beg[0], beg[1]);
        }
        double[] pvec;
        // Tail direction: a quarter turn takes basisY, and a half turn takes −basisX, running back
        // along the leg. Any other sweep, such as 3π/4, takes the direction of the last chord from
        // end to beg.
        if (Math.Abs(sweep - (Math.PI / 2)) < REXGeometry.EpsilonRadian)
            pvec = basisY;
        else if (Math.Abs(sweep - Math.PI) < REXGeometry.EpsilonRadian)
            pvec = new[] { -basisX[0], -basisX[1], 0 };
        else
        {
            pvec = REXGeometry.Subtract(beg, end);
            pvec = REXGeometry.GetUnitVector(pvec);
        }

        // pvec may be the basisY array itself, so this scales it in place to the tail length l.
        // Nothing reads basisY or trans afterwards.
        pvec[0] *= l;
        pvec[1] *= l;
        // The tail ends l past the last arc point. With l = 10 in the half-turn example it runs
        // from local (100, 20) to (90, 20).
        double[] tailEnd = REXGeometry.Add(beg, pvec);
        LineTo(tailEnd[0], tailEnd[1]);
    }
}

/*
 * Reads a steel material, the IPE200 profile and the B500B 12 bar type through the library
 * converter, then builds an L-shaped bar with no hooks from those families. A host converter on a
 * new document turns each family into a document element. Each element is then read back into a
 * family, so the printed values come from the document and not from the library objects. The
 * section element hosts the placed bar, whose centre line is read back as points. Both converters
 * are closed at the end, host first.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

// Looks up catalogue entries in the sample databases and recognises a bar's shape, then makes
// their elements in a (stand-in) host document and places the bar there.
class Program
{
    static void Main()
    {
        REXFamilyConverter converter = new REXFamilyConverter();

        REXFamilyType_Material steel = converter.GetFamilyMaterial("Steel 355");
        Console.WriteLine("Material 'Steel 355': {0}, E = {1} Pa", steel.Parameters.NAME, steel.Parameters.Characteristics.E);

        REXFamilyType_DBSection ipe = converter.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE200");
        Console.WriteLine("Profile 'IPE200': {0}, area = {1} m2", ipe.Parameters.Description.NAME, ipe.Parameters.Description.DIM1);

        // The bar type is searched in the rebar bar type database directory that the converter
        // itself reports.
        REXFamilyType_RebarBarType bar = converter.GetFamilyRebarType("B500B", "12", "EC2", converter.GetDatabaseDirectory(ECategoryType.REBAR_BARTYPE));
        Console.WriteLine("Bar type B500B-12: diameter {0} m, bend diameter {1} m", bar.Parameters.BarDiameter, bar.Parameters.StandardBendDiameter);

        // Two legs meet at a right angle: 0.8 m along x from the origin, then 0.4 m up z.
        List<REXxyz> contour = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(0.8, 0, 0), new REXxyz(0.8, 0, 0.4) };
        // The same hook family is passed for both bar ends.
        REXFamilyType_RebarHook none = converter.GetFamilyRebarHook(EHookAngles.none, false, false);
        REXFamilyType_Rebar rebar = converter.GetRebar(contour, bar, false, none, none, "barlib7_iso");
        Console.WriteLine("L-shaped bar: code {0}, A = {1} m, B = {2} m", rebar.Shape.Parameters.Code, rebar.Shape.Parameters.Dimensions.A, rebar.Shape.Parameters.Dimensions.B);

        Document document = new Document();
        RVTFamilyConverter host = new RVTFamilyConverter(document, true);

        // GetElement gives the document element for the library family, and GetFamily turns that
        // element back into a family of the same category.
        Element material = host.GetElement(steel, ECategoryType.MATERIAL);
        Console.WriteLine("Document material: {0}, E = {1} Pa", material.Name, ((REXFamilyType_Material)host.GetFamily(material)).Parameters.Characteristics.E);

        Element section = host.GetElement(ipe, ECategoryType.SECTION_DB);
        Console.WriteLine("Section type: {0}, area = {1:0.#####} m2", section.Name, ((REXFamilyType_DBSection)host.GetFamily(section)).Parameters.Description.DIM1);

        Element barType = host.GetElement(bar, ECategoryType.REBAR_BARTYPE);
        Console.WriteLine("Bar type: {0}, diameter {1:0.###} m", barType.Name, ((REXFamilyType_RebarBarType)host.GetFamily(barType)).Parameters.BarDiameter);

        // The section element must be a FamilySymbol or the cast throws; a new instance of it
        // becomes the bar's host.
        Rebar placed = host.CreateRebar(rebar, new FamilyInstance((FamilySymbol)section));
        REXxyz normal, distribution;
        double spacing;
        int count;
        // The normal, spacing, count and distribution come back through out parameters and are not
        // printed.
        List<REXxyz> line = host.GetRebarContour(placed, out normal, out spacing, out count, out distribution).GetPointList(true);
        // The shape is named by looking up the placed bar's shape id in the document.
        Console.WriteLine("Placed bar: shape {0}, centre line {1}", document.GetElement(placed.GetShapeId()).Name,
            string.Join(" ", line.ConvertAll(p => string.Format("({0:0.###} {1:0.###} {2:0.###})", p.x, p.y, p.z))));

        // The host converter is closed before the library converter.
        host.Close();
        converter.Close();
    }
}

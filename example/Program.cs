using System;
using System.Collections.Generic;
using REX.Common.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

// Looks up catalogue entries in the sample databases and recognises a bar's shape.
class Program
{
    static void Main()
    {
        REXFamilyConverter converter = new REXFamilyConverter();

        REXFamilyType_Material steel = converter.GetFamilyMaterial("Steel 355");
        Console.WriteLine("Material 'Steel 355': {0}, E = {1} Pa", steel.Parameters.NAME, steel.Parameters.Characteristics.E);

        REXFamilyType_DBSection ipe = converter.GetFamilyDBSection(EElementType.UNKNOWN, EMaterial.STEEL, "IPE200");
        Console.WriteLine("Profile 'IPE200': {0}, area = {1} m2", ipe.Parameters.Description.NAME, ipe.Parameters.Description.DIM1);

        REXFamilyType_RebarBarType bar = converter.GetFamilyRebarType("B500B", "12", "EC2", converter.GetDatabaseDirectory(ECategoryType.REBAR_BARTYPE));
        Console.WriteLine("Bar type B500B-12: diameter {0} m, bend diameter {1} m", bar.Parameters.BarDiameter, bar.Parameters.StandardBendDiameter);

        List<REXxyz> contour = new List<REXxyz>() { new REXxyz(0, 0, 0), new REXxyz(0.8, 0, 0), new REXxyz(0.8, 0, 0.4) };
        REXFamilyType_RebarHook none = converter.GetFamilyRebarHook(EHookAngles.none, false, false);
        REXFamilyType_Rebar rebar = converter.GetRebar(contour, bar, false, none, none, "barlib7_iso");
        Console.WriteLine("L-shaped bar: code {0}, A = {1} m, B = {2} m", rebar.Shape.Parameters.Code, rebar.Shape.Parameters.Dimensions.A, rebar.Shape.Parameters.Dimensions.B);

        converter.Close();
    }
}

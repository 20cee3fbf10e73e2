using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using Xunit;

namespace REX.ContentGenerator.Tests
{
    /// <summary>
    /// The rules the host-side rebar-type factories rest on, on a stand-in document: hook types,
    /// bar types and rebar shapes made for library families, found again and read back.
    /// </summary>
    public class HostFactoryTests
    {
        private readonly Document _Doc = new Document();
        private readonly REXFamilyConverter _Library = new REXFamilyConverter();
        private RVTRebarHookFactory _Hooks;
        private RVTRebarShapeFactory _Shapes;
        private RVTRebarBarTypeFactory _Bars;

        public HostFactoryTests()
        {
            Open();
        }

        /// <summary>
        /// The factories on the document, as RVTFamilyConverter joins them.
        /// </summary>
        private void Open()
        {
            RvtConversionSettings settings = new RvtConversionSettings(_Doc);
            _Hooks = new RVTRebarHookFactory(settings);
            _Shapes = new RVTRebarShapeFactory(settings, _Hooks);
            _Bars = new RVTRebarBarTypeFactory(settings, _Hooks, new RVTMaterialFactory(settings, new RVTMaterialPropertySetFactory(settings)), _Library);
            _Hooks.InitList();
            _Shapes.InitList();
            _Bars.InitList();
        }

        private REXFamilyType_RebarBarType BarType()
        {
            return _Library.GetFamilyRebarType("B500B", "12", "EC2", _Library.GetDatabaseDirectory(ECategoryType.REBAR_BARTYPE));
        }

        [Fact]
        public void AHookTypeIsFoundAgainForTheSameHookAndNotForAnotherAngle()
        {
            REXFamilyType_RebarHook hook = _Library.GetFamilyRebarHook(EHookAngles.angle135, true, false);
            Element made = _Hooks.GetElement(hook, ECategoryType.REBAR_HOOK, true, true);

            Assert.Same(made, _Hooks.GetElement(hook, ECategoryType.REBAR_HOOK, true, true));
            Assert.NotSame(made, _Hooks.GetElement(_Library.GetFamilyRebarHook(EHookAngles.angle90, true, false), ECategoryType.REBAR_HOOK, true, true));
            REXRebarHookDescription read = (REXRebarHookDescription)_Hooks.GetFamily(made, ECategoryType.REBAR_HOOK, true).Description;
            Assert.Equal(EHookAngles.angle135, read.Angle);
            Assert.True(read.Stirrup);
        }

        [Fact]
        public void ABarTypeReadsBackItsDiametersInBaseUnits()
        {
            Element made = _Bars.GetElement(BarType(), ECategoryType.REBAR_BARTYPE, true, true);

            Assert.Equal(0.012 / 0.3048, made.get_Parameter(BuiltInParameter.REBAR_BAR_DIAMETER).AsDouble(), 9);
            REXRebarBarTypeDescription read = (REXRebarBarTypeDescription)_Bars.GetFamily(made, ECategoryType.REBAR_BARTYPE, true).Description;
            Assert.Equal(0.012, read.BarDiameter, 9);
            Assert.Equal(0.048, read.StandardBendDiameter, 9);
            // Its material is made for the steel, and hook types for every angle and kind.
            Assert.Equal("B500B_Rebar", _Doc.GetElement(made.get_Parameter(BuiltInParameter.REBAR_MATERIAL_PARAM).AsElementId()).Name);
            Assert.Equal(12, new FilteredElementCollector(_Doc).OfClass(typeof(RebarHookType)).Count());
        }

        [Fact]
        public void ARebarShapeReadsBackItsHooksAndLetters()
        {
            ReinforcementSettings.GetReinforcementSettings(_Doc).RebarShapeDefinesHooks = true;
            REXFamilyType_RebarShape shape = _Library.GetFamilyRebarShape("11", false, "barlib7_iso");
            shape.Parameters.HookStart = EHookAngles.angle90;
            shape.Parameters.HookOrientStart = EHookOrient.left;
            Element made = _Shapes.GetElement(shape, ECategoryType.REBAR_SHAPE, false, true);

            REXRebarShapeDescription read = (REXRebarShapeDescription)_Shapes.GetFamily(made, ECategoryType.REBAR_SHAPE, true).Description;
            Assert.Equal("11", read.Code);
            Assert.Equal(EHookAngles.angle90, read.HookStart);
            Assert.Equal(EHookOrient.left, read.HookOrientStart);
            Assert.Equal(EHookAngles.none, read.HookEnd);
            Assert.Equal(0.5, read.Dimensions.A, 9);
            Assert.Equal(0.3, read.Dimensions.B, 9);
            Assert.Same(made, _Shapes.GetElement(shape, ECategoryType.REBAR_SHAPE, false, true));
        }

        [Fact]
        public void MadeElementsAreReadBackCertifiedOnTheSameDocumentAfterClose()
        {
            Element bar = _Bars.GetElement(BarType(), ECategoryType.REBAR_BARTYPE, true, true);
            Element shape = _Shapes.GetElement(_Library.GetFamilyRebarShape("21", false, "barlib7_iso"), ECategoryType.REBAR_SHAPE, false, true);
            _Hooks.OnClose();
            _Shapes.OnClose();
            _Bars.OnClose();

            Open();
            REXFamilyType_RebarBarType barRead = (REXFamilyType_RebarBarType)_Bars.GetFamily(bar, ECategoryType.REBAR_BARTYPE, true);
            Assert.True(barRead.Certified);
            Assert.Equal("EC2", barRead.Parameters.DBName);
            Assert.Equal("B500B", barRead.Parameters.Steel);
            Assert.Equal("12", barRead.Parameters.BarSize);
            REXFamilyType_RebarShape shapeRead = (REXFamilyType_RebarShape)_Shapes.GetFamily(shape, ECategoryType.REBAR_SHAPE, true);
            Assert.True(shapeRead.Certified);
            Assert.Equal("21", shapeRead.Parameters.Code);
            Assert.Same(bar, _Bars.GetElement(BarType(), ECategoryType.REBAR_BARTYPE, true, true));
        }
    }
}

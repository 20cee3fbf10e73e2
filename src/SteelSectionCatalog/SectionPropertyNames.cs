using System;

namespace SteelSectionCatalog
{
    /// <summary>
    /// Only constants live here, and the string values are the keys that get matched. Several
    /// values appear under two member names ("P1_L" to "P4_T", "NAME", "angle", "Symbol"), so
    /// either member yields the same key. Others differ only in letter case and stay apart only
    /// where keys are compared case-sensitively.
    /// </summary>
    internal class SectionPropertyNames
    {
        /// <summary>
        /// Both Unknown and Name hold upper-case text, but the two values differ, so they never
        /// match each other.
        /// </summary>
        public const string Unknown = "UNKNOWN";

        #region service

        /// <summary>
        /// подпись выгрузки для работы скрипта
        /// </summary>
        public const string Signature = "signature";
        /// <summary>
        /// имя базы из подзаголовка
        /// </summary>
        public const string Database = "db";
        /// <summary>
        /// язык выгрузки
        /// </summary>
        public const string Language = "lang";
        /// <summary>
        /// версия выгрузки (необходима для старых скриптов, новым же игнорируется)
        /// </summary>
        public const string Version = "ver";

        #endregion

        #region database domains

        /// <summary>
        /// The three rebar domains below are this prefix plus a dot and a suffix. For example,
        /// IdentityNamespace + ".RebarTypes" gives exactly RebarTypesNamespace. Changing the prefix
        /// here does not update them.
        /// </summary>
        public const string IdentityNamespace = "REX.Content.Identity";

        /// <summary>
        /// домен типоразмеров арматурных стержней
        /// </summary>
        public const string RebarTypesNamespace = "REX.Content.Identity.RebarTypes";
        /// <summary>
        /// домен форм стержней
        /// </summary>
        public const string RebarShapesNamespace = "REX.Content.Identity.RebarShapes";
        /// <summary>
        /// домен крюков каркаса
        /// </summary>
        public const string RebarHooksNamespace = "REX.Content.Identity.RebarHooks";

        #endregion

        #region Вид типоразмеров арматуры

        public const string Uid = "UID"; // string
        /// <summary>
        /// "Material" differs from MaterialLower ("material") only in case, so a case-insensitive
        /// lookup treats them as one key.
        /// </summary>
        public const string Material = "Material"; // string

        #region характеристики сечения
        public const string Id = "ID";  // string
        /// <summary>
        /// ShortName holds the same "NAME" value, so both members address one key.
        /// </summary>
        public const string Name = "NAME";  // string "D10", определяет класс арматуры
        public const string Dim1 = "DIM1";  // double
        public const string Dim2 = "DIM2";  // double
        public const string Dim3 = "DIM3"; // double
        public const string ShapeType = "SHAPE_TYPE";  // double
        public const string Mass = "MASS";  // double
        public const string SurfaceArea = "SURF";  // double
        public const string H = "H";  // double   высота
        public const string B = "B";  // double   ширина
        public const string ReducedAxisElevation = "EA";  // double   относительная приведенная отметка оси прикрепления рабочей арматуры
        public const string ElasticModulus = "ES";  // double   относительная фактическая отметка оси прикрепления рабочей арматуры
        public const string AxialRadius = "RA";  // double
        public const string PlasticModulusS = "RS";  // double   area of reinforcement bar
        public const string Gap = "GAP";  // double
        public const string SectionModulusX = "SX"; // double  - static moments
        public const string SectionModulusY = "SY";  // double
        public const string SectionModulusZ = "SZ"; // double
        public const string MomentOfInertiaX = "IX"; // double         - moments of inertia
        public const string MomentOfInertiaY = "IY"; // double   
        public const string MomentOfInertiaZ = "IZ"; // double  - relative to principal axes
        public const string WarpingConstant = "IOMEGA"; // double  - normal-circular inertia moment
        public const string ShearAreaY = "VY"; //double   -   central axes inertia radiuses
        public const string PlasticShearY = "VPY"; // double 
        public const string ShearAreaZ = "VZ";  // double
        public const string PlasticShearZ = "VPZ";  // double
        public const string PlasticModulusY = "MSY";  // double   - coordinates of gravity center
        public const string PlasticModulusZ = "MSZ";  // double
        public const string TorsionalConstant = "TORS";  // double    - torsion const
        public const string ShearFactorY = "SHEAR_QY";  // double  - shear flow
        public const string ShearFactorZ = "SHEAR_QZ";  // double
        public const string Gamma = "GAMMA";  // double    - shear area coef.

        #endregion

        #region дополнительные характеристики формы 
        /// <summary>
        /// "SYMBOL" differs from ShapeSymbol and TableSymbol ("Symbol") only in case.
        /// </summary>
        public const string Symbol = "SYMBOL";  // string  lowercase string codename
        public const string A1 = "A_1"; // double   главный размер  - высота стержней сложного сечения   
        public const string A2 = "A_2"; // double   дополнительный размер (длинна ЗАОСТРЕГО конца - форма ШЕВРОН)

        public const string HasMaterials = "HAS_MATS";

        public const string Materials = "MATERIALS";

        public const string Points = "POINTS";
        public const string IsThin = "IS_THIN"; // bool (0/1)

        public const string B2Dim = "B_2";  // double   ширина второй стенки для швеллера и двутавра
        public const string ElasticModulus2 = "ES_2";  // double   эксцентриситет приложения активного усилия в сечении – для двутавра. Отсчет осей симметрии идет как в любом другом случае


        #region расширенные данные для чтения в форму пользователем

        #region очертания внешнего контура сечения

        /// <summary>
        /// PlateOneLength to PlateFourThickness repeat these eight values. Editing one set without
        /// the other turns one key into two.
        /// </summary>
        public const string Plate1Length = "P1_L";  // double  точка сечения стержня №1, ось Х
        public const string Plate1Thickness = "P1_T";  // double  точка сечения стержня №1, ось Y
        public const string Plate2Length = "P2_L"; // double  точка сечения стержня №2, ось Х
        public const string Plate2Thickness = "P2_T"; // double  точка сечения стержня №2, ось Y
        public const string Plate3Length = "P3_L";  // double  точка сечения стержня №3, ось Х
        public const string Plate3Thickness = "P3_T";  // double  точка сечения стержня №3, ось Y
        public const string Plate4Length = "P4_L";  // double  точка сечения стержня №4, ось Х
        public const string Plate4Thickness = "P4_T";  // double  точка сечения стержня №4, ось Y

        #endregion

        /// <summary>
        /// текст описания по умолчанию
        /// </summary>
        public const string Name1 = "NAME1";  // string REBAR_30

        /// <summary>
        /// имя типа Revit
        /// </summary>
        public const string RevitName = "NAME_REVIT";  // string         код в формате типа Revit - "R12-1_d-19_D_183_H_143_Fint_rev4.ifc"

        /// <summary>
        /// угол поперечного сечения ?  double
        /// </summary>
        public const string MomentOfInertiaYn = "IYn";

        /// <summary>
        /// угол поперечного сечения ?  double
        /// </summary>
        public const string MomentOfInertiaYb = "IYb";
        #endregion

        #endregion

        #endregion

        #region Вид арматуры в модели

        /// <summary>
        /// This is the lower-case twin of Material.
        /// </summary>
        public const string MaterialLower = "material";

        #endregion

        #region Вид форм арматурных стержней

        /// <summary>
        /// This domain sits under "REX.Content" beside the identity domain, not inside it, so it
        /// does not start with IdentityNamespace.
        /// </summary>
        public const string ContourNamespace = "REX.Content.Contour";

        #region Основные Типы Геометрич. Контурова/сечений
        /// <summary>
        /// The two contour names differ in case style, "Tapered" against "turned". Keep the exact
        /// case when comparing or adding values.
        /// </summary>
        public const string Tapered = "Tapered";  // .ifc     - арматура длиной от одного конца до другого контур конической кривой, с заостренным концом формы
        public const string Turned = "turned";  // .ifc
        #endregion

        /// <summary>
        /// BarAngle holds the same "angle" value.
        /// </summary>
        public const string Angle = "angle";

        #region обозначения в телах сечения букв обозначения контуров

        /// <summary>
        /// CodeLabel ("Code") differs from this key only in case.
        /// </summary>
        public const string CodeKey = "code";  // string    символьное обозначение формы в строчном регистре
        /// <summary>
        /// Width "b" and Height "h" differ from B "B" and H "H" only in case. The lower-case pair
        /// belongs to contour data and the upper-case pair to section data.
        /// </summary>
        public const string Width = "b";  // double    ширина сечения (относится к контуру)
        public const string FlangeWidth = "bf";  // double    ширина полки двутавра или швеллера
        public const string Height = "h";  // double    высота сечения (относится к контуру)   
        public const string FlangeHeight = "hf";  // double    высота двутавра или швеллера 
        public const string Height1 = "h1";  // double    
        public const string Height2 = "h2";  // double    высота второй полки заостренного уголка
        public const string FlangeHeight1 = "hf1"; // double    
        public const string FlangeHeight2 = "hf2";  // double    
        public const string Thickness = "t";  // double    
        public const string Depth = "d";  // double    
        public const string WebThickness = "tw";  // double    
        public const string FlangeThickness = "tf";  // double    

        public const string Width1 = "b1";
        // ширина двутавра верха

        public const string Width2 = "b2";
        // ширина двутавра низа

        public const string FlangeThickness2 = "tf2";
        // толщина полки двутавра низа

        public const string FlangeThickness1 = "tf1";
        // толщина полки двутавра верх

        #region очертания внешнего контура сечения

        public const string PlateOneLength = "P1_L"; // double  точка сечения стержня №1, ось Х
        /// <summary>
        /// These repeat the values of Plate1Thickness and the rest of that set. A key read through
        /// either name is the same key.
        /// </summary>
        public const string PlateOneThickness = "P1_T"; // double  точка сечения стержня №1, ось Y
        public const string PlateTwoLength = "P2_L";  // double  точка сечения стержня №2, ось Х
        public const string PlateTwoThickness = "P2_T";  // double  точка сечения стержня №2, ось Y
        public const string PlateThreeLength = "P3_L"; // double  точка сечения стержня №3, ось Х
        public const string PlateThreeThickness = "P3_T";  // double  точка сечения стержня №3, ось Y
        public const string PlateFourLength = "P4_L"; // double  точка сечения стержня №4, ось Х
        public const string PlateFourThickness = "P4_T";  // double  точка сечения стержня №4, ось Y

        #endregion

        public const string Length1 = "l1";  // double    
        public const string Length2 = "l2";  // double    
        public const string EdgeDistance = "de";  // double    
        /// <summary>
        /// This equals Name ("NAME"), so it is not a separate key.
        /// </summary>
        public const string ShortName = "NAME";  // string ('z-образного профиля?')

        #region описание материала

        public const string YoungsModulus = "E";  // модуль Юнга
        public const string PoissonsRatio = "NU";  // коэффициент Пуассона
        public const string ThermalExpansion = "LX";  // тепловое расширение при 20град

        public const string UnitWeight = "RO";  // ?плотность
        public const string YieldStrength = "RE";
        public const string ReinforcementAxialCompression = "RE_AXCOMP";
        public const string CompressiveStrength = "CS";  // скорость распространения волн
        public const string TensileStrength = "RT";  // ?
        public const string ReinforcementBending = "RE_BENDING";
        public const string ReinforcementAxialTension = "RE_AXTENS";  // предел прочности на сжатие/растяжение (axial compression)
        public const string ReinforcementTransverseTension = "RE_TRTENS";  // предел прочности на изгиб в плоскости
        public const string ReinforcementTransverseCompression = "RE_TRCOMPR";  // предел прочности на изгиб из плоскости (тангенциальное направление)
        public const string ReinforcementShear = "RE_SHEAR";  // предел прочности на сдвиг
        public const string DampingCoefficient = "DAMPCOEF";  // коэффициент демпфирования
        public const string GeometricMean = "GMEAN";  // сдвиговый модуль
        public const string KirchhoffModulus = "KIRCHOFF";  // Kirchoff modulus

        #endregion

        public const string ReinforcementCode = "RE_CODE";  //  строка обозначения в формате ~rebar_code<нормативный документ>&<код в нормативном документе>~
        public const string SecondName = "SECOND_NAME";  // string "−30x180*PL*H" (не путать с символьным обозначением формы)
        public const string Description = "DESCRIPTION";  // string      текстовое описание типоразмера стержня
        public const string ElementType = "TYPE";  // string      PERMANENT_FORMWORK
        public const string ThermalProperty = "THERM";  // string      KINETIC

        #endregion

        #region нелинейные характеристики Steel класса арматуры

        /// <summary>
        /// "Code" differs from CodeKey ("code") only in case.
        /// </summary>
        public const string CodeLabel = "Code";
        public const string SteelMaterialName = "Steel";

        /// <summary>
        /// Класс арматуры
        /// string 
        /// </summary>
        public const string RebarSize = "Rebar_size";

        public const string StandardBendDiameter = "stand_bend_diam";
        public const string StirrupBendDiameter = "stirr_bend_diam";
        public const string BarDiameter = "bar_diam";
        public const string Seismic = "seis";

        /// <summary>
        /// This equals Angle ("angle"), so the two names cannot be told apart once written.
        /// </summary>
        public const string BarAngle = "angle";  // string можно заменить на символьное обозначение радиуса гиба, зарезервированное под сжатие/растяжение

        #endregion

        #region AISC нормативный документ (материалы металлопрофиля)

        /// <summary>
        /// TableSymbol holds the same "Symbol" value, so shape and table data share this key text.
        /// </summary>
        public const string ShapeSymbol = "Symbol";  // 
        public const string Diameter = "Diameter";  // variant
        public const string HeadDiagonal = "HeadDiag";  // variant
        public const string HeadHeight = "HeadHeight";  // variant
        public const string Key = "Key";  // variant
        public const string ThreadPitch = "ThreadPitch";  // variant
        public const string EffectiveSection = "SectionEff";  // variant
        public const string IsPreStressed = "IsPreStressed";  // variant

        #endregion


        #region нелинейные характеристики Concrete класса бетона

        public const string FieldName = "Field"; // string                 Column
        public const string TableName = "Table";  // string                 name in linear table
        public const string Unit = "Unit";  // string           unit
        /// <summary>
        /// This is the same value as ShapeSymbol.
        /// </summary>
        public const string TableSymbol = "Symbol";  // string           symbol of unit

        public const string TensileResistance = "TensRes";  // double  нормативное  сопротивление  бетона  осевому сжатию
        public const string ElasticLimit = "ElastLim";  // double

        public const string PlasticLimit = "PlastLim";  // double   устанавливается ТОЛЬКО для сжатия; тоже напряжение что и SigmaBc, но для тяжелого бетона в случае, если коэффициент условия работы бетона Kb=0.9

        #endregion

        #endregion

        // Константы, обслуживающие чтение схемы сведений общего файла выгрузки (которые в голове файла выгрузки)
        public const string IsHotRolled = "IsHR";

    }
}

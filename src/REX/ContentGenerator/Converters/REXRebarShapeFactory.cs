/*
 * Builds the list of rebar shape family types from a bar-shape database reached through a lazily
 * created ROBarShapeDbAccess. GetAllFamilies selects the database file, walks every shape name in
 * it, reads each shape's dimensions with GetDimensions, and makes a stirrup and a non-stirrup
 * family type for it. SetHooks then fills in hook angles and orientations from a table keyed by
 * database name and shape code. An optional content filter decides which of the two variants reach
 * the result. The database access object is created on first use and shared by all methods, and
 * Close releases it. Of the remaining overrides only the single-object GetDBList does any work;
 * the rest throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using ROBarShapeDbLib;
using REX.Common;
using REX.Common.DbShape.InvokeProxy;
using Autodesk.Revit.DB.Structure;
using REX.ContentGenerator.Families;
using SysPoint = REX.Geometry.Point;
using SysVector = REX.Geometry.Vector;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Factory registered with the base class for the REBAR_SHAPE category, so the base class
    /// creates its empty family objects through CreateNewREXFamily.
    /// </summary>
    class REXRebarShapeFactory : REXFamilyFactory
    {

        /// <summary>
        /// Backing field for ShapeDBAccess; it stays null until the property is first read, and
        /// Close checks it so that it releases only an instance that was actually created.
        /// </summary>
        ROBarShapeDbAccess? _ShapeDBAccess;
        public ROBarShapeDbAccess ShapeDBAccess
        {
            get
            {
                // Created only once: every later read returns the same instance, so the database
                // chosen by SetShapeDatabase stays selected for GetDimensions calls made
                // afterwards.
                if (_ShapeDBAccess == null)
                {
                    _ShapeDBAccess = new ROBarShapeDbAccess();
                    // When the underlying object could not be made, the failure is passed to the
                    // conversion settings through Error, but the wrapper is still stored and
                    // returned, so no later read tries to create it again.
                    if (_ShapeDBAccess.Object == null)
                    {
                        _Settings.Error("IROBarShapeDBAccess instance not created.");
                    }
                }
                return _ShapeDBAccess;
            }
        }

        public REXRebarShapeFactory(RexConversionSettings Settings)
            : base(Settings, ECategoryType.REBAR_SHAPE)
        {
        }

        /// <summary>
        /// Must be called after the factory's last database read; the wrapper is released only if
        /// ShapeDBAccess was read at least once.
        /// </summary>
        public override void Close()
        {
            if (_ShapeDBAccess != null)
                _ShapeDBAccess.Release();
        }

        /// <summary>
        /// Gives the base class an empty rebar-shape family type whenever it needs a new instance
        /// of this category.
        /// </summary>
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_RebarShape();
        }

        /// <summary>
        /// Rebar shapes are not looked up from a single database description here; any call throws.
        /// </summary>
        public override REXFamilyType GetFamily(REXDBDescription DBdesc, EElementType el, EMaterial mat)
        {
            throw new NotImplementedException();// not used
        }

        /// <summary>
        /// found is set to false, but the method always throws before it returns.
        /// </summary>
        public override REXFamilyType GetFamilyOfAlias(EElementType el, string alias, out bool found)
        {
            found = false;
            throw new NotImplementedException();// not used
        }

        /// <summary>
        /// found is set to false, but the method always throws before it returns.
        /// </summary>
        public override List<REXFamilyType> GetFamiliesOfAlias(EElementType el, string alias, out bool found)
        {
            found = false;
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns up to two family types per shape in the database, stirrup first, in the
        /// database's own shape order. The dir and forMapping arguments are not read here. A
        /// database with no shapes gives an empty list.
        /// </summary>
        public override List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter? filter, bool forMapping)
        {
            var rst = new List<REXFamilyType>();

            // The file name is dbname plus the extension from GetExt, while the bare dbname is
            // kept for the name comparisons below and in SetHooks.
            ShapeDBAccess.SetShapeDatabase(dbname + GetExt());

            int shapeCount = ShapeDBAccess.GetShapeSize();
            for (int i = 0; i < shapeCount; ++i)
            {
                // Shapes are addressed by index from 0 to GetShapeSize minus one, and each index
                // yields the shape's code string that the rest of the loop is keyed by.
                string code = ShapeDBAccess.GetShapeName(i);

                // This one shape code gets no entries at all, neither a stirrup nor a non-stirrup
                // variant.
                if (code == "99-7") //tenhle krivy kus se nesouda s BarAr, BarAr nedela kopie casti, tak ani Rex to nebude hyndat.
                    continue;

                // If reading the shape fails, GetDimensions still returns a dimensions object
                // holding whatever values it set before the failure.
                REXRebarShapeDimensions shapeDims = GetDimensions(code);

                // For this one code in this one database, C and E are swapped so that C ends up as
                // the larger value. For example, C = 300 and E = 500 become C = 500 and E = 300.
                // If E is already not greater than C, nothing changes.
                if (code == "25" && dbname == "barlib7_nf" && shapeDims.E > shapeDims.C)
                {
                    double DIMC = shapeDims.C;
                    shapeDims.C = shapeDims.E;
                    shapeDims.E = DIMC;
                }

                // Stirrup variant of the shape. It is built and filtered on its own, so a filter
                // may keep it and drop the non-stirrup variant, or the reverse.
                REXFamilyType_RebarShape shapeStirrup = new REXFamilyType_RebarShape();                
                shapeStirrup.Parameters.DBName = dbname;
                shapeStirrup.Parameters.Code = code;
                shapeStirrup.Parameters.Stirrup = true;
                // The stirrup variant gets its own dimensions object built from shapeDims, while
                // the non-stirrup variant below takes shapeDims itself.
                shapeStirrup.Parameters.Dimensions = new REXRebarShapeDimensions(shapeDims);
                // Hooks depend only on the database and the code, so both variants of a shape get
                // the same hook settings.
                SetHooks(shapeStirrup, dbname, code);
                // With no filter every variant is added; otherwise a variant is added only when
                // ValidateDescription accepts its parameters.
                if (filter != null)
                {
                    if (filter.ValidateDescription(shapeStirrup.Parameters))
                        rst.Add(shapeStirrup);
                }
                else
                    rst.Add(shapeStirrup);

                // Non-stirrup variant: same code, database and hooks, with Stirrup set to false.
                REXFamilyType_RebarShape shapeNot = new REXFamilyType_RebarShape();
                shapeNot.Parameters.DBName = dbname;
                shapeNot.Parameters.Code = code;
                shapeNot.Parameters.Stirrup = false;
                // This variant holds the same dimensions instance that GetDimensions returned, and
                // any swap made above is already applied to it.
                shapeNot.Parameters.Dimensions = shapeDims;
                SetHooks(shapeNot, dbname, code);
                if (filter != null)
                {
                    if (filter.ValidateDescription(shapeNot.Parameters))
                        rst.Add(shapeNot);
                }
                else
                    rst.Add(shapeNot);
            }
            // For example, a database of ten shapes with no filter gives twenty entries, or
            // eighteen if one of the ten is the skipped code.
            return rst;
        }

        /// <summary>
        /// Sets hook angles and orientations on rs from a fixed table. For the four databases in
        /// the first branch, both hook angles become none and the orientations are left untouched.
        /// For the two databases with a switch, a listed code sets all four values. Any other code
        /// or database leaves the parameters as the new family type had them.
        /// </summary>
        void SetHooks(REXFamilyType_RebarShape rs, string dbName, string code)
        {
            // Database names are compared exactly, so a name that differs in case or spelling
            // falls through every branch and no hook is set.
            if (dbName == "barlib7_bs" || dbName == "barlib7_iso" || dbName == "barlib7_nf" || dbName == "barlib7_ns")
            {
                rs.Parameters.HookStart = EHookAngles.none;
                rs.Parameters.HookEnd = EHookAngles.none;
            }
            else if (dbName == "barlib7_aci")
            {
                // Table for this database. The arguments are start angle, end angle, start
                // orientation and end orientation, and the orientations are set even when an angle
                // is none.
                switch (code)
                {
                    case ("1"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("2"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("3"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("4"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("5"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("6"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("7"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("8"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.left, EHookOrient.right);
                        break;
                    case ("9"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("12"):
                        // Example of a one-sided hook: code "12" gets a 180 degree hook at the
                        // start and none at the end, with start orientation right and end
                        // orientation left.
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("14"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("16"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("17"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("18"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("19"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("20"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("22"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("23"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("24"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("S1"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("S2"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.left, EHookOrient.right);
                        break;
                    case ("S3"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("S4"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("S5"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.left, EHookOrient.right);
                        break;
                    case ("S6"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("S9"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("S8"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.left, EHookOrient.right);
                        break;
                    case ("S7"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("S10"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("S11"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("T1"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T2"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("41"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("43"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T6"):
                        // The start and end angles may differ: "T6" gets 135 degrees at the start
                        // and 90 degrees at the end, both oriented right.
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T7"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T8"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T9"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("T17"):
                        SetHooksParams(rs, EHookAngles.angle135, EHookAngles.angle135, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("T5"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle90, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("5A"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("6A"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("27"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("33"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("7A"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("42"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("17A"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;
                    case ("21"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.none, EHookOrient.right, EHookOrient.left);
                        break;

                }
            }
            else if (dbName == "barlib7_sabs")
            {
                // Table for this database. The same code string can mean a different shape here:
                // "42" gets none at the start and 90 degrees at the end, oriented left then right,
                // while in the table above "42" gets no hooks with orientations right then left.
                switch (code)
                {
                    case ("20"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("32"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;

                    case ("33"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("34"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("35"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("36"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("37"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;


                    case ("38"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("39"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;


                    case ("41"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("42"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.angle90, EHookOrient.left, EHookOrient.right);
                        break;
                    case ("43"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;


                    case ("45"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;


                    case ("48"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("49"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("51"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("52"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("53"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("54"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("55"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;

                    case ("60"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("62"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                    case ("65"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;

                    case ("72"):
                        SetHooksParams(rs, EHookAngles.angle180, EHookAngles.angle180, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("73"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("74"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.angle90, EHookOrient.right, EHookOrient.right);
                        break;
                    case ("75"):
                        SetHooksParams(rs, EHookAngles.angle90, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;


                    case ("81"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.right, EHookOrient.right);
                        break;

                    case ("85"):
                        SetHooksParams(rs, EHookAngles.none, EHookAngles.none, EHookOrient.left, EHookOrient.left);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes all four hook fields at once, so a table entry can never leave a shape with its
        /// angles set and its orientations unset.
        /// </summary>
        void SetHooksParams(REXFamilyType_RebarShape rs, EHookAngles hookStart, EHookAngles hookEnd, EHookOrient hookStartOrient, EHookOrient hookEndOrient)
        {
            rs.Parameters.HookStart = hookStart;
            rs.Parameters.HookEnd = hookEnd;
            rs.Parameters.HookOrientStart = hookStartOrient;
            rs.Parameters.HookOrientEnd = hookEndOrient;
        }

        /// <summary>
        /// Reads the named template parameters of one shape and stores each through SetValue under
        /// the name the database gives it. Any exception inside the try is swallowed, so the caller
        /// gets a partly or wholly unfilled dimensions object and not an error.
        /// </summary>
        REXRebarShapeDimensions GetDimensions(string shape)
        {
            var rst = new REXRebarShapeDimensions();

            // Declared outside the try so the finally block can close the editor only if
            // CreateBarEditor got as far as returning one.
            ROBarEditor barEditor = null;
            try
            {
                // The bar is created from the shape code, and the returned handle is what the
                // editor opens next.
                int tmHandle = ShapeDBAccess.CreateShapeBar(shape);
                barEditor = ShapeDBAccess.CreateBarEditor();
                barEditor.Open(tmHandle, 0);
                // Working units of the database decide the conversion factor for every value read
                // below.
                var workingUnits = ShapeDBAccess.GetWorkingUnits();
                // coeff is the reciprocal of the settings' unit factor, so dividing by it below
                // multiplies by that factor. For example, a factor of 0.001 gives coeff = 1000,
                // and a stored value of 250 becomes 0.25.
                double coeff = 1.0 / _Settings.GetUnitCoeff(workingUnits);
                var data = barEditor.GetData();

                // The number of template-parameter attributes sets the loop bound; with none, the
                // loop does not run and rst keeps its defaults.
                var DATT_RBC_nAttBarTemplateParamNum = data.GetAttributeNumber("RBCR_ATT_BAR_TEMPLATE_PARAM");
                for (short nAtt = 0; nAtt < DATT_RBC_nAttBarTemplateParamNum; nAtt++)
                {
                    // Each parameter attribute carries a name and a numeric value, both read with
                    // index -1.
                    var par = data.GetAttribute("RBCR_ATT_BAR_TEMPLATE_PARAM", nAtt);
                    string sName = par.GetStringValue("RBCR_PAR_NAME", -1);
                    // Stored value converted into the settings' units by dividing by coeff.
                    double value = (par.GetDoubleValue("RBCR_PAR_SHAPEPARAM", -1)) / coeff;
                    // Values go into rst by name, in attribute order, so if two attributes share a
                    // name the value read last is what rst holds.
                    rst.SetValue(sName, value);
                }
            }
            catch { }
            finally
            {
                // The editor is closed whether or not an attribute read threw.
                if (barEditor != null)
                {
                    barEditor.Close();
                }
            }

            // Returned both after a full read and after a swallowed failure, so callers cannot
            // tell the two apart from the result.
            return rst;
        }


        /// <summary>
        /// No template family exists for rebar shapes here; any call throws.
        /// </summary>
        public override REXFamilyType GetFamilyTemplate(EElementType el, EMaterial mat)
        {
            throw new NotImplementedException();// not used
        }

        /// <summary>
        /// No default family exists for rebar shapes here; any call throws.
        /// </summary>
        public override REXFamilyType GetFamilyDefault(EElementType el, EMaterial mat, string type)
        {
            throw new NotImplementedException();// not used
        }

        /// <summary>
        /// Returns a list holding the object's own description, or an empty list. The dir argument
        /// is not read.
        /// </summary>
        public override List<REXDBDescription> GetDBList(REXFamilyType obj, string dbname, string dir)
        {
            var ret = new List<REXDBDescription>();
            REXRebarShapeDescription? desc = obj.Description as REXRebarShapeDescription;
            // The description is included only when it is a rebar shape description whose DBName
            // is not empty and equals dbname exactly; any other description type gives an empty
            // list.
            if (desc != null && desc.DBName != "" && desc.DBName == dbname)
            {
                ret.Add(desc);
            }
            return ret;
        }

        /// <summary>
        /// The list variant is not supported for rebar shapes; any call throws.
        /// </summary>
        public override List<REXDBDescription> GetDBList(List<REXFamilyType> obj, string dbname, string dir)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Alias names are not supported for rebar shapes; any call throws, so the out values are
        /// never set.
        /// </summary>
        public override bool GetAliasName(REXDBDescription DBdesc, out string type, out List<string> alias)
        {
            throw new NotImplementedException();
        }
    }
}

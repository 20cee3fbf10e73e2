/*
 * Provides an abstract base for user-defined database descriptions, plus the logic that decides
 * whether two descriptions share a template or an identity. Both comparisons walk the first
 * object's properties as reflected PropertyInfo items. They descend into properties that hold
 * nested REXDescription objects on both sides and build a dotted path such as Outer.Inner, which
 * is looked up in ConversionSettings for the given category. Only fields that the settings flag as
 * template, or as identity, are compared, and the first difference stops the walk.
 * GetTemplateIdentites walks the same tree to turn template fields into name-to-text pairs.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;
using System.Data;
using System.Reflection;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public abstract class REXCustomDescription : REXDBDescription
    {
        public abstract string GetTypeName();
        public abstract override Object Clone();

        public REXCustomDescription()
        {
        }

        protected REXCustomDescription(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXCustomDescription(REXCustomDescription pattern)
            : base(pattern)
        { }

        /// <summary>
        /// Always starts from a new REXDBParams, so no entries from earlier calls carry over.
        /// </summary>
        internal override REXDBParams GetDBParams(bool identity, bool characteristic)
        {
            REXDBParams res = new REXDBParams();
            FillDBParams(res, identity, characteristic);

            return res;
        }

        /// <summary>
        /// Writes the name only when identity is requested, and consults the base only when
        /// characteristic is requested, passing both flags on. With identity true and
        /// characteristic false, the base is not called at all.
        /// </summary>
        internal override void FillDBParams(REXDBParams dbdesc, bool identity, bool characteristic)
        {
            if (identity)
            {
                // The key here is DBName, whereas the material and rebar shape descriptions in
                // this set write the database name under db.
                dbdesc.SetParam("DBName", DBName);
            }
            if (characteristic)
            {
                base.FillDBParams(dbdesc, identity, characteristic);
            }
        }

        /// <summary>
        /// Starts the walk at the top level with an empty root, so the paths looked up are bare
        /// property names.
        /// </summary>
        internal virtual bool IsOfSameTemplate(REXCustomDescription obj, ConversionSettings settings, string category)
        {
            return IsOfSameTemplate(this, obj, settings, "", category);
        }

        /// <summary>
        /// Returns true when every template-flagged field in the tree matches, and also when obj1
        /// yields no PropertyInfo items. Properties are enumerated from obj1 only and read from
        /// obj2 by the same name.
        /// </summary>
        internal static bool IsOfSameTemplate(REXDescription obj1, REXDescription obj2, ConversionSettings settings, string root, string category)
        {
            bool res = true;
            // Items from the enumeration that are not PropertyInfo are skipped.
            foreach (Object prop in obj1)
            {
                PropertyInfo pi = (prop as PropertyInfo);
                if (pi != null)
                {
                    string path = pi.Name;
                    if (!string.IsNullOrEmpty(root))
                    {
                        path = root + "." + pi.Name;
                    }

                    Object val1 = obj1.GetValue(pi.Name);
                    Object val2 = obj2.GetValue(pi.Name);

                    REXDescription desc1 = (val1 as REXDescription);
                    REXDescription desc2 = (val2 as REXDescription);
                    string newRoot;

                    // Recursion happens only when both values are descriptions. The nested result
                    // then decides this property and skips its own settings lookup. If just one
                    // side is a description, or either is null, the property falls through to the
                    // field check below under its own path.
                    if (desc1 != null && desc2 != null)
                    {
                        // newRoot ends up equal to path; with root Outer and property Inner, both
                        // are Outer.Inner.
                        newRoot = root;
                        if (!string.IsNullOrEmpty(root))
                        {
                            newRoot += '.';
                        }
                        newRoot += pi.Name;
                        if (IsOfSameTemplate(desc1, desc2, settings, newRoot, category))
                        {
                            continue;
                        }
                        else
                        {
                            res = false;
                            break;
                        }
                    }


                    // A field with no settings entry, or one not flagged template, is ignored
                    // whatever its values; a flagged field must give 0 from CompareProperty.
                    FieldParams fp = settings.GetParamsForField(path, category);
                    if (fp != null)
                    {
                        if (fp.template)
                        {
                            if (obj1.CompareProperty(pi.Name, obj2) != 0)
                            {
                                res = false;
                                break;
                            }
                        }
                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Same walk as the template check from the top level, but the flag tested is identity.
        /// </summary>
        internal virtual bool IsOfSameIdentity(REXCustomDescription obj, ConversionSettings settings, string category)
        {
            return IsOfSameIdentity(this, obj, settings, "", category);
        }

        /// <summary>
        /// Mirrors the static template walk step for step, including recursion into nested
        /// descriptions on both sides and early exit on the first mismatch; only the identity flag
        /// differs.
        /// </summary>
        internal static bool IsOfSameIdentity(REXDescription obj1, REXDescription obj2, ConversionSettings settings, string root, string category)
        {
            bool res = true;
            foreach (Object prop in obj1)
            {
                PropertyInfo pi = (prop as PropertyInfo);
                if (pi != null)
                {
                    string path = pi.Name;
                    if (!string.IsNullOrEmpty(root))
                    {
                        path = root + "." + pi.Name;
                    }

                    Object val1 = obj1.GetValue(pi.Name);
                    Object val2 = obj2.GetValue(pi.Name);

                    REXDescription desc1 = (val1 as REXDescription);
                    REXDescription desc2 = (val2 as REXDescription);
                    string newRoot;

                    if (desc1 != null && desc2 != null)
                    {
                        newRoot = root;
                        if (!string.IsNullOrEmpty(root))
                        {
                            newRoot += '.';
                        }
                        newRoot += pi.Name;
                        if (IsOfSameIdentity(desc1, desc2, settings, newRoot, category))
                        {
                            continue;
                        }
                        else
                        {
                            res = false;
                            break;
                        }
                    }


                    FieldParams fp = settings.GetParamsForField(path, category);
                    if (fp != null)
                    {
                        if (fp.identity)
                        {
                            if (obj1.CompareProperty(pi.Name, obj2) != 0)
                            {
                                res = false;
                                break;
                            }
                        }
                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Returns a new dictionary filled from the whole tree below this description; it stays
        /// empty when no field is flagged template.
        /// </summary>
        internal Dictionary<string, string> GetTemplateIdentites(ConversionSettings settings, string category)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            GetTemplateIdentites(res, this, settings, "", category);
            return res;
        }

        /// <summary>
        /// Collects name-to-text pairs for template fields, recursing into nested descriptions. The
        /// settings lookup uses the dotted path built for recursion, as the comparisons do.
        /// </summary>
        internal static void GetTemplateIdentites(Dictionary<string, string> dict, REXDescription desc, ConversionSettings settings, string root, string category)
        {
            foreach (Object prop in desc)
            {
                PropertyInfo pi = (prop as PropertyInfo);
                if (pi != null)
                {
                    // Reads the value by reflection on desc rather than through GetValue.
                    Object val = pi.GetValue(desc, null);

                    REXDescription d1 = (val as REXDescription);
                    // Unlike the comparisons, a nested description is always descended into here,
                    // and the property holding it is never looked up in the settings itself.
                    if (d1 != null)
                    {
                        string newRoot = root;
                        if (!string.IsNullOrEmpty(root))
                        {
                            newRoot += ".";
                        }
                        newRoot += pi.Name;
                        GetTemplateIdentites(dict, d1, settings, newRoot, category);
                        continue;
                    }

                    FieldParams fp = settings.GetParamsForField(string.IsNullOrEmpty(root) ? pi.Name : root + "." + pi.Name, category);
                    if (fp != null)
                    {
                        if (fp.template)
                        {
                            string str = "";
                            if (GeneralFunctions.GetDataType(fp.unitName) == EnumDataTypes.eDbl)
                            {
                                str = val != null ? GeneralFunctions.GetDouble(Convert.ToDouble(val)) : "";
                            }
                            else
                            {
                                str = val != null ? val.ToString() : "";
                            }
                            // Keys are the settings names, not paths, and Dictionary.Add throws on
                            // a repeated key, so two fields anywhere in the tree that resolve to
                            // the same name make the whole call fail.
                            dict.Add(fp.name, str);
                        }
                    }

                }
            }
        }
    }
}

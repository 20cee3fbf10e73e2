/*
 * Keeps a tree of rebar family entries split into certified and uncertified branches, plus a map
 * from element unique id to stored parameter sets, and persists certified entries as one string in
 * a project information parameter. InitList rebuilds the tree and reloads the map from that
 * parameter before the base list is initialised. FillParamsFromIdentityData falls back to the map
 * when an element carries no identity string. OnClose writes the certified branch back and clears
 * the tree, and subclasses supply the parameter name and the node-to-family mapping through two
 * virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.ContentGenerator.Families;
using REX.Common;

namespace REX.ContentGenerator.Converters
{
    abstract class RVTRebarFactoryCommon : RVTFamilyFactory
    {
        /// <summary>
        /// After InitList this root has two children, named Certify and Uncertify; the constructor
        /// leaves it without children.
        /// </summary>
        protected CompositeLevel Rebars;
        /// <summary>
        /// Keyed by element UniqueId; filled from project info on load and by
        /// RegisterCertifiedInIdentityData.
        /// </summary>
        protected Dictionary<string, REXDBParams> IdentityDict;

        public RVTRebarFactoryCommon(RvtConversionSettings Settings)
            : base(Settings)
        {
            Rebars = new CompositeLevel(null, "", "");
            IdentityDict = new Dictionary<string, REXDBParams>();
        }

        public RVTRebarFactoryCommon()
            : this(null)
        {
        }



        public override void InitList()
        {
            // The tree and map are rebuilt before base.InitList runs, so earlier contents never
            // carry over between initialisations.
            Rebars = new CompositeLevel(null, "", "");

            CompositeLevel certifiedLevel = new CompositeLevel(Rebars, "", "Certify");
            Rebars.AddChild(certifiedLevel);

            CompositeLevel uncertifiedLevel = new CompositeLevel(Rebars, "", "Uncertify");
            Rebars.AddChild(uncertifiedLevel);

            IdentityDict = new Dictionary<string, REXDBParams>();
            LoadElementsFromProjectInfo();

            base.InitList();
        }

        protected override void FillParamsFromIdentityData(Element el, REXDBParams dbpar)
        {
            Element elementWithParameters = GetElement4ParamIdentity(el);
            string identStr = GetIdentityDataStringFromEntity(elementWithParameters);

            // With no identity string on the element, its parameters are copied from the entry
            // loaded from project info with the same UniqueId; an unknown id adds nothing.
            if (string.IsNullOrEmpty(identStr))
            {
                REXDBParams rxdb;
                if (IdentityDict.TryGetValue(elementWithParameters.UniqueId, out rxdb))
                {
                    foreach (Common.ADO.DTableDataObject par in rxdb.ParamsCollection.DataList)
                    {
                        dbpar.AddParam(par);
                    }
                }
            }
            else if (identStr != "")
            {
                FillParamsFromString(identStr, dbpar, ";");
            }
        }

        protected void RegisterCertifiedInIdentityData(Element el, REXFamilyType fam)
        {
            // Only certified families are recorded, and only the first time for each UniqueId, so
            // later calls never replace a stored set.
            if (fam.Certified && !IdentityDict.ContainsKey(el.UniqueId))
            {
                REXDBParams rdbp = fam.Description.GetDBParams(true, false);
                rdbp.SetParam("UID", el.UniqueId);
                rdbp.SetParam("signature", GeneralFunctions.GetDescType(GetCategory(), true).ToString());
                IdentityDict.Add(el.UniqueId, rdbp);
            }
        }

        #region Mandatory Methods

        public override bool OnClose()
        {
            SaveElements2ProjectInfo();
            Rebars.Clear();
            base.OnClose();

            return true;
        }

        #endregion 
        protected CompositeLevel GetCompositeLevel(bool certified)
        {
            string name = certified ? "Certify" : "Uncertify";
            return Rebars.GetChildOfName(name);
        }

        protected void SaveElements2ProjectInfo()
        {
            BindParameters(false);
            IList<Parameter> pl = _Settings.RevitDocument.ProjectInformation.GetParameters(GetProjectParamName());
            Parameter par = null;
            // Only the first parameter with the configured name is used; if none exists, nothing
            // is saved.
            if (pl.Count > 0)
            {
                par = pl[0];

            }
            if (par != null)
            {
                // Entries are built from the certified branch of the tree, not from IdentityDict,
                // each followed by '@'; the parameter is overwritten even when the resulting
                // string is empty.
                StringBuilder sb = new StringBuilder();
                CompositeLevel cl = GetCompositeLevel(true);
                if (cl != null)
                {
                    foreach (CompositeLevel chil in cl)
                    {
                        // The base GetFTfromCL returns null, so unless a subclass overrides it
                        // every node is skipped.
                        REXFamilyRvtFamily<Element> rxfam = GetFTfromCL(chil);
                        if (rxfam != null)
                        {
                            REXDBParams rxdb = rxfam.FamilyREX.Description.GetDBParams(true, false);
                            rxdb.SetParam("UID", rxfam.RvtElement.UniqueId);
                            sb.Append(GetIdentityDataString(rxdb, rxfam.FamilyREX, true));
                            sb.Append("@");
                        }
                    }
                    par.Set(sb.ToString());
                }
            }
        }

        protected void LoadElementsFromProjectInfo()
        {
            IList<Parameter> pl = _Settings.RevitDocument.ProjectInformation.GetParameters(GetProjectParamName());
            Parameter par = null;
            if (pl.Count > 0)
            {
                par = pl[0];

            }
            IdentityDict = new Dictionary<string, REXDBParams>();
            if (par != null)
            {
                string data = par.AsString();
                if (data != null)
                {
                    // For example, "x;y@z;w@" splits into "x;y", "z;w" and an empty piece; blank
                    // pieces are skipped and each remaining one is parsed with ';' as the
                    // separator.
                    string[] elements = data.Split("@".ToCharArray());
                    foreach (string elementData in elements)
                    {
                        if (elementData.Trim() != "")
                        {
                            REXDBParams rdbp = new REXDBParams();
                            FillParamsFromString(elementData, rdbp, ";");
                            string id = rdbp.GetString("UID");
                            if (id != "")
                            {
                                // Dictionary.Add throws if two stored entries share a UID; entries
                                // whose UID reads as empty are dropped.
                                IdentityDict.Add(id, rdbp);
                            }
                        }
                    }
                }
                else
                {
                    // A parameter with no string value is set to "REX", and the map stays empty.
                    par.Set("REX");
                }
            }
        }

        protected bool RebarShapeDefinesHooks
        {
            get
            {
                // Read from the document's reinforcement settings on every access rather than
                // cached.
                return ReinforcementSettings.GetReinforcementSettings(_Settings.RevitDocument).RebarShapeDefinesHooks;
            }

        }

        #region Virtual Methods

        protected virtual REXFamilyRvtFamily<Element> GetFTfromCL(CompositeLevel cl)
        {
            return null;
        }

        protected virtual string GetProjectParamName()
        {
            // Empty by default; subclasses supply the project parameter name used for both loading
            // and saving.
            return "";
        }

        #endregion


    }
}

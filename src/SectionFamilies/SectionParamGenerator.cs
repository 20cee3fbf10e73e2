/*
 * Turns Revit structural elements into parametric section family types and back.
 * GetCertifiedDescription and GetUnCertifiedDescription build a REXSectionParamDescription from an
 * element. The uncertified path tries, in order, tapered profiles, element analysis, a single
 * profile and finally a database section lookup. CreateElementInProject takes such a type and
 * first tries a parametric section symbol, then an existing matching symbol, then a new family
 * built from the section contour. Recalculate converts descriptions between units. The element
 * analyser and profile builder are created lazily and kept for the life of the generator.
 */
using System;
using Autodesk.Revit.DB;
using REX.Common.Geometry;
using REX.Common.Revit.Geometry;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;

namespace SectionFamilies
{
	internal class SectionParamGenerator : FamilyGeneratorBase
	{
		/// <summary>
		/// Created on first use of AnalyseElement and reused by both description paths.
		/// </summary>
		private REXAnalyseElement analyseElement;

		/// <summary>
		/// Created on first use of ProfileBuilder; used only in GetUnCertifiedDescription.
		/// </summary>
		private SectionProfileBuilder profileBuilder;

		/// <summary>
		/// Used only by DescriptionFromDbSection, as the last source of a description when geometry
		/// analysis gives no known section type.
		/// </summary>
		private FamilyDatabase familyDatabase;

		/// <summary>
		/// The database passed here is kept for later lookups of database section families;
		/// Settings and Families go to the base class.
		/// </summary>
		public SectionParamGenerator(GeneratorSettings Settings, CertificationNode Families, FamilyDatabase factoryDB) : base(Settings, Families)
		{
			this.familyDatabase = factoryDB;
		}

		private REXAnalyseElement AnalyseElement
		{
			get
			{
				if (this.analyseElement == null)
				{
					// The document is read once, at first access; the same analyser is reused
					// afterwards.
					this.analyseElement = new REXAnalyseElement(RebarUtilities.GetActiveDocument());
				}
				return this.analyseElement;
			}
		}

		private SectionProfileBuilder ProfileBuilder
		{
			get
			{
				if (this.profileBuilder == null)
				{
					this.profileBuilder = new SectionProfileBuilder();
				}
				return this.profileBuilder;
			}
		}

		/// <summary>
		/// A type is valid only when it is a parametric section and RebarUtilities can derive
		/// family keys from its element type, material, section type, taper and turned flags; the
		/// keys themselves are discarded.
		/// </summary>
		public override bool IsValidFamilyType(REXFamilyType fam, ECategoryType category)
		{
			REXFamilyType_ParamSection rexfamilyType_ParamSection = fam as REXFamilyType_ParamSection;
			if (rexfamilyType_ParamSection == null)
			{
				return false;
			}
			string materialKey;
			string applicationID;
			string additionalID;
			return RebarUtilities.TryGetFamilyKeys(fam.ElementType, fam.Material, rexfamilyType_ParamSection.Parameters.SectionType, rexfamilyType_ParamSection.Parameters.Tapered, rexfamilyType_ParamSection.Parameters.IsTurned, out materialKey, out applicationID, out additionalID);
		}

		/// <summary>
		/// Requires at least two instances, so a type with zero or one instance is skipped as a
		/// template in FindTemplateInProject.
		/// </summary>
		protected override bool HasValidInstanceCount(REXFamilyType fam)
		{
			return fam.InstanceCount > 1;
		}

		public override void ApplyParameters(Element el, Element el2, REXFamilyType fam)
		{
			FamilyInstance familyInstance = el as FamilyInstance;
			// Parameters are applied to family instances, or to any element when the family type
			// is certified; otherwise the call does nothing.
			if (familyInstance != null || fam.Certified)
			{
				base.ApplyParameters(el, el2, fam);
			}
		}

		/// <summary>
		/// Builds the name as section name, material name in parentheses, then "_T" when tapered;
		/// for example section name "X" and material name "Y" on a tapered type give "X(Y)_T".
		/// Other types give an empty string.
		/// </summary>
		protected override string BuildTypeName(REXFamilyType obj)
		{
			REXFamilyType_ParamSection rexfamilyType_ParamSection = obj as REXFamilyType_ParamSection;
			if (rexfamilyType_ParamSection == null)
			{
				return "";
			}
			string text = RebarUtilities.GetSectionTypeName(rexfamilyType_ParamSection.Parameters.SectionType);
			text = text + "(" + RebarUtilities.GetMaterialName(rexfamilyType_ParamSection.Material) + ")";
			if (rexfamilyType_ParamSection.Parameters.Tapered)
			{
				text += "_T";
			}
			return text;
		}

		protected override REXFamilyType CreateNewREXFamily()
		{
			return new REXFamilyType_ParamSection();
		}

		protected override REXDescription GetCertifiedDescription(DbParameters source, Element el)
		{
			// A missing signature means the stored data is not a certified description, and null
			// is returned.
			object obj = source.GetValue("signature");
			if (obj != null)
			{
				int num = Convert.ToInt32(obj);
				ECategoryType typeCategory = CategoryService.ProjectFiles.GetCategoryFromSignature(num);
				// Only signatures that map to the section parameter category produce a
				// description; any other category returns null.
				if (typeCategory == ECategoryType.SECTION_PARAM)
				{
					REXSectionParamDescription rexsectionParamDescription = REXSectionParamDescription.FromDbParameters(source);
					// A known section type is fully described by its parameters; an unknown one
					// needs a contour, taken from the stored string or from the element geometry.
					if (rexsectionParamDescription.SectionType == ESectionType.UNKNOWN)
					{
						string text = source.GetString("REX.Content.Contour");
						if (string.IsNullOrEmpty(text))
						{
							REXAnalizeType type = REXAnalizeType.DEFAULT;
							// With no stored contour the contour is rebuilt by analysing the
							// element; if analysis returns null, the description keeps whatever
							// contour FromDbParameters gave it.
							REXElement rexelement = this.AnalyseElement.GetElem(el, type);
							if (rexelement != null)
							{
								rexsectionParamDescription.Contour = new Contour_Compound2D(((REXSectionParams)rexelement.sectionBase).Contour);
							}
						}
						else
						{
							try
							{
								rexsectionParamDescription.Contour = new Contour_Compound2D();
								rexsectionParamDescription.Contour.LoadFromString(text);
							}
							catch
							{
								// A contour string that fails to load leaves the description with
								// no contour rather than a partial one.
								rexsectionParamDescription.Contour = null;
							}
						}
					}
					return rexsectionParamDescription;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null for a null element and for any element that is not a family instance;
		/// otherwise the first description with a known section type wins, and the result may still
		/// have an unknown section type.
		/// </summary>
		protected override REXDescription GetUnCertifiedDescription(Element el)
		{
			if (el != null)
			{
				EMaterial material = base.GetMaterial(el);
				Element element = el;
				FamilyInstance familyInstance = el as FamilyInstance;
				REXSectionParamDescription rexsectionParamDescription = null;
				if (familyInstance != null)
				{
					// Exactly two profiles are treated as start and end of a tapered member; if
					// the builder cannot make a tapered description the method falls through to
					// the other sources.
					REXCompoundSectionProfile[] profiles = this.AnalyseElement.GetProfiles(familyInstance);
					if (profiles != null)
					{
						if (profiles.Length == 2)
						{
							rexsectionParamDescription = this.ProfileBuilder.CreateTaperedDescription(profiles[0], profiles[1]);
							if (rexsectionParamDescription != null)
							{
								return rexsectionParamDescription;
							}
						}
					}
					// Steel elements are analysed with IFACE, all other materials with DEFAULT.
					REXAnalizeType type = ((material != EMaterial.STEEL) ? REXAnalizeType.DEFAULT : REXAnalizeType.IFACE);
					REXElement rexelement = this.AnalyseElement.GetElem(element, type, true);
					if (rexelement != null)
					{
						rexsectionParamDescription = new REXSectionParamDescription((REXSectionParams)rexelement.sectionBase, base.GetMaterial(el), CategoryService.ProjectFiles.GetElementType(el.Category));
						if (rexsectionParamDescription.SectionType != ESectionType.UNKNOWN)
						{
							return rexsectionParamDescription;
						}
					}
					// Reached when analysis failed or gave an unknown section type; the first
					// profile is used, and when no standard description fits it, a simplified
					// profile is wrapped as a contour description.
					if (profiles != null)
					{
						if (profiles.Length > 0)
						{
							rexsectionParamDescription = this.ProfileBuilder.CreateDescription(profiles[0]);
							if (rexsectionParamDescription == null)
							{
								REXCompoundSectionProfile rexcompoundSectionProfile = this.ProfileBuilder.SimplifyProfile(profiles[0]);
								rexsectionParamDescription = new REXSectionParamDescription(rexcompoundSectionProfile, base.GetMaterial(el), CategoryService.ProjectFiles.GetElementType(el.Category));
							}
						}
					}
					// The database lookup is the last fallback and replaces a null or unknown
					// description only if the database returns one.
					if (rexsectionParamDescription == null || rexsectionParamDescription.SectionType == ESectionType.UNKNOWN)
					{
						REXSectionParamDescription rexsectionParamDescription2 = this.DescriptionFromDbSection(familyInstance);
						if (rexsectionParamDescription2 != null)
						{
							// Database values come in internal units, so they are converted from
							// units in place (create_new false) before returning.
							this.Recalculate(rexsectionParamDescription2, false, ECategoryType.SECTION_PARAM, false);
							return rexsectionParamDescription2;
						}
					}
					return rexsectionParamDescription;
				}
			}
			return null;
		}

		/// <summary>
		/// Tries a parametric section symbol first when the section type is known; otherwise, or if
		/// that fails, clears the family name and uses the default type name before searching
		/// existing symbols and finally creating a family from the contour.
		/// </summary>
		protected override Element CreateElementInProject(REXFamilyType obj, Element pattern)
		{
			REXFamilyType_ParamSection rexfamilyType_ParamSection = obj as REXFamilyType_ParamSection;
			Element element = null;
			if (rexfamilyType_ParamSection.Parameters.SectionType != ESectionType.UNKNOWN)
			{
				element = this.CreateSectionSymbol(rexfamilyType_ParamSection, pattern);
			}
			if (element == null)
			{
				// The empty family name lets FindElementInProject accept a symbol from any family.
				obj.FamilyName = "";
				obj.TypeName = obj.DefaultTypeName;
				element = this.FindElementInProject(obj);
				if (element == null)
				{
					element = this.CreateFamilySymbol(obj);
				}
			}
			// Whichever path produced the element, its material is set and the type is marked
			// updated.
			if (element != null)
			{
				FamilySymbol familySymbol = element as FamilySymbol;
				this.SetSymbolMaterial(familySymbol, obj.Material);
				obj.IsUpdated = true;
			}
			return element;
		}

		/// <summary>
		/// Searches the section families for a symbol whose description matches in section type,
		/// taper, turned flag, family name, material, language and key; returns null when obj has
		/// no section description or nothing matches.
		/// </summary>
		protected override Element FindElementInProject(REXFamilyType obj)
		{
			CertificationNode familyNodes = this.GetFamilyNodes(obj.ElementType, ECategoryType.SECTION_PARAM);
			REXSectionParamDescription rexsectionParamDescription = obj.Description as REXSectionParamDescription;
			FamilySymbol familySymbol = null;
			if (rexsectionParamDescription != null)
			{
				foreach (CertificationNode familyNode in familyNodes)
				{
					foreach (CertificationNode childNode in familyNode)
					{
						RVTFamilyCompositeLevel<FamilySymbol> rvtfamilyCompositeLevel = childNode as RVTFamilyCompositeLevel<FamilySymbol>;
						if (rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Description != null)
						{
							REXSectionParamDescription rexsectionParamDescription2 = rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Description as REXSectionParamDescription;
							// Every stored description in these nodes must be a section
							// description; any other kind raises an exception and stops the
							// search.
							if (rexsectionParamDescription2 == null)
							{
								throw new ExceptionContentGenerator(typeof(REXSectionParamDescription));
							}
							if (rexsectionParamDescription2.SectionType == rexsectionParamDescription.SectionType && rexsectionParamDescription2.Tapered == rexsectionParamDescription.Tapered && rexsectionParamDescription2.IsTurned == rexsectionParamDescription.IsTurned && (obj.FamilyName == "" || obj.GetFamilyName() == rvtfamilyCompositeLevel.FamilyRvtREX.RvtElement.Family.Name))
							{
								if (rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Material == obj.Material)
								{
									// Language is checked only when
									// RebarUtilities.IgnoreFamilyNameLanguage is false; on a match
									// obj takes the symbol's language.
									if (RebarUtilities.IgnoreFamilyNameLanguage || obj.Language == rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Language)
									{
										if (rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.GetKey() == obj.GetKey())
										{
											Element rvtElement = rvtfamilyCompositeLevel.FamilyRvtREX.RvtElement;
											obj.Language = rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Language;
											familySymbol = (FamilySymbol)rvtElement;
											// When RebarUtilities.Update is on and the stored type
											// is not yet updated, the symbol's parameters are
											// overwritten from obj's description and the stored
											// description replaced, so later matches skip the
											// rewrite.
											if (!RebarUtilities.Update || rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.IsUpdated)
											{
												// This break leaves the inner loop; the outer loop
												// stops on the found symbol below.
												break;
											}
											DbParameters dbparams = rexsectionParamDescription.GetDBParams(false, true);
											this.SetSymbolParameters(familySymbol, dbparams);
											rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.IsUpdated = true;
											rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Description = rexsectionParamDescription;
											break;
										}
									}
								}
							}
						}
					}
					if (familySymbol != null)
					{
						break;
					}
				}
			}
			return familySymbol;
		}

		/// <summary>
		/// Returns the first loaded section symbol that matches family name, section type,
		/// material, taper and current language and has more than one instance; returns null for
		/// non-section types or when none match.
		/// </summary>
		protected override Element FindTemplateInProject(REXFamilyType obj)
		{
			REXFamilyType_ParamSection rexfamilyType_ParamSection = obj as REXFamilyType_ParamSection;
			Element result;
			if (rexfamilyType_ParamSection == null)
			{
				result = null;
			}
			else
			{
				CertificationNode familyNodes = this.GetFamilyNodes(obj.ElementType, ECategoryType.SECTION_PARAM);
				foreach (CertificationNode familyNode in familyNodes)
				{
					foreach (CertificationNode childNode in familyNode)
					{
						RVTFamilyCompositeLevel<FamilySymbol> rvtfamilyCompositeLevel = childNode as RVTFamilyCompositeLevel<FamilySymbol>;
						// Nodes that are not composite levels, not loaded or lacking a description
						// are skipped.
						if (rvtfamilyCompositeLevel != null && rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.IsLoaded && rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Description != null)
						{
							REXSectionParamDescription rexsectionParamDescription = rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Description as REXSectionParamDescription;
							// An empty family name on obj accepts any family.
							if (obj.GetFamilyName() != "" && rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.GetFamilyName() != obj.GetFamilyName())
							{
								continue;
							}
							if (rexsectionParamDescription.SectionType != rexfamilyType_ParamSection.Parameters.SectionType)
							{
								continue;
							}
							if (rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Material != obj.Material)
							{
								continue;
							}
							if (rexsectionParamDescription.Tapered != rexfamilyType_ParamSection.Parameters.Tapered)
							{
								continue;
							}
							// Compares with the current family language, not obj's language as
							// FindElementInProject does.
							if (!(RebarUtilities.IgnoreFamilyNameLanguage || FamilyLanguage.Current == rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX.Language))
							{
								continue;
							}
							if (!this.HasValidInstanceCount(rvtfamilyCompositeLevel.FamilyRvtREX.FamilyREX))
							{
								continue;
							}
							return rvtfamilyCompositeLevel.FamilyRvtREX.RvtElement;
						}
					}
				}
				result = null;
			}
			return result;
		}

		protected override ECategoryType GetCategory()
		{
			return ECategoryType.SECTION_PARAM;
		}

		/// <summary>
		/// Converts a description between internal and display units. fromInterface true converts to
		/// units, false from units. create_new true works on a copy so desc stays unchanged;
		/// otherwise desc is changed in place.
		/// </summary>
		public override REXDescription Recalculate(REXDescription desc, bool fromInterface, ECategoryType category, bool create_new)
		{
			REXSectionParamDescription rexsectionParamDescription;
			if (create_new)
			{
				rexsectionParamDescription = new REXSectionParamDescription(desc as REXSectionParamDescription);
			}
			else
			{
				rexsectionParamDescription = (desc as REXSectionParamDescription);
			}
			if (rexsectionParamDescription != null)
			{
				// The values are always read from desc, so the conversion is correct whether the
				// target is a copy or desc itself.
				REXSectionParamDescription rexsectionParamDescription2 = desc as REXSectionParamDescription;
				Contour_Compound2D contour_Compound2D = null;
				double num;
				if (fromInterface)
				{
					// num is the converted size of one section dimension unit; if converting 1.0
					// gives 1000, every length and contour coordinate is multiplied by 1000 below.
					num = RebarUtilities.ConvertToUnits(1.0, 1.0, "UC_SectionDim");
					// Angle and areas are converted directly with their own unit kinds instead of
					// the length factor.
					rexsectionParamDescription.Angle = RebarUtilities.ConvertToUnits(rexsectionParamDescription2.Angle, 1.0, "UC_Angle");
					rexsectionParamDescription.Characteristics.A = RebarUtilities.ConvertToUnits(rexsectionParamDescription2.Characteristics.A, 1.0, "UC_Surface");
					rexsectionParamDescription.CharacteristicsEnd.A = RebarUtilities.ConvertToUnits(rexsectionParamDescription2.CharacteristicsEnd.A, 1.0, "UC_Surface");
				}
				else
				{
					num = RebarUtilities.ConvertFromUnits(1.0, 1.0, "UC_SectionDim");
					rexsectionParamDescription.Angle = RebarUtilities.ConvertFromUnits(rexsectionParamDescription2.Angle, 1.0, "UC_Angle");
					rexsectionParamDescription.Characteristics.A = RebarUtilities.ConvertFromUnits(rexsectionParamDescription2.Characteristics.A, 1.0, "UC_Surface");
					rexsectionParamDescription.CharacteristicsEnd.A = RebarUtilities.ConvertFromUnits(rexsectionParamDescription2.CharacteristicsEnd.A, 1.0, "UC_Surface");
				}
				// The contour is always rebuilt as a scaled copy of desc's contour, or set to null
				// when desc has none.
				if (rexsectionParamDescription2.Contour != null)
				{
					contour_Compound2D = new Contour_Compound2D(rexsectionParamDescription2.Contour);
					contour_Compound2D.MultiplyLengthDim(num);
				}
				rexsectionParamDescription.Dimensions.RecalculateParameters(num);
				// End dimensions are scaled only for tapered sections.
				if (rexsectionParamDescription.Tapered)
				{
					rexsectionParamDescription.DimensionsEnd.RecalculateParameters(num);
				}
				rexsectionParamDescription.Contour = contour_Compound2D;
			}
			return rexsectionParamDescription;
		}

		/// <summary>
		/// The names "angle" and "GAMMA" are angles; every other name, including null, is a length.
		/// </summary>
		protected override ParameterType GetParameterType(string name)
		{
			ParameterType result;
			if (name != null && (name == "angle" || name == "GAMMA"))
			{
				result = ParameterType.Angle;
			}
			else
			{
				result = ParameterType.Length;
			}
			return result;
		}

		/// <summary>
		/// Maps a certified database section of the instance to a parametric description in the
		/// database's units; uncertified families and section types not handled in the switch
		/// return null.
		/// </summary>
		private REXSectionParamDescription DescriptionFromDbSection(FamilyInstance instance)
		{
			REXFamilyType_DBSection rexfamilyType_DBSection = this.familyDatabase.GetFamily(instance, ECategoryType.SECTION_DB) as REXFamilyType_DBSection;
			if (rexfamilyType_DBSection != null)
			{
				if (rexfamilyType_DBSection.Certified)
				{
					REXSectionParamDescription rexsectionParamDescription = new REXSectionParamDescription();
					EDBSectionType sectionType = rexfamilyType_DBSection.Parameters.GetSectionType();
					switch (sectionType)
					{
					case EDBSectionType.ANGLE_EQ_LEG:
					case EDBSectionType.ANGLE_UNEQ_LEG:
					// Angle sections keep the full height H, with ES as flange and EA as web
					// thickness.
					case EDBSectionType.ANGLE_EQ_LEG_MAIN:
					case EDBSectionType.ANGLE_UNEQ_LEG_MAIN:
						rexsectionParamDescription.SectionType = ESectionType.L;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H;
						rexsectionParamDescription.Dimensions.tf = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.I_WIDE:
					case EDBSectionType.I_WIDE_WELDED:
					case EDBSectionType.I_PAR:
					case EDBSectionType.I_NORM:
						rexsectionParamDescription.SectionType = ESectionType.I;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H - 2.0 * rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.I_ASYM:
						rexsectionParamDescription.SectionType = ESectionType.IASYM;
						rexsectionParamDescription.Dimensions.b1 = rexfamilyType_DBSection.Parameters.Dimensions.B;
						rexsectionParamDescription.Dimensions.b2 = rexfamilyType_DBSection.Parameters.Dimensions.B_2;
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H - 2.0 * rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf1 = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf2 = rexfamilyType_DBSection.Parameters.Dimensions.ES_2;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.T_WIDE:
					case EDBSectionType.T_PAR:
					case EDBSectionType.T_NORM:
						rexsectionParamDescription.SectionType = ESectionType.T;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						// A T section has one flange, so only one ES is subtracted; H 200 and ES
						// 12 give h 188.
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H - rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.C_PAR:
					case EDBSectionType.C_NORM:
					case EDBSectionType.C_COLD:
						rexsectionParamDescription.SectionType = ESectionType.C;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H - 2.0 * rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.HEX_PIPE:
						rexsectionParamDescription.SectionType = ESectionType.POLYG_HOLLOW;
						// Polygonal hollow sections and tubes take their diameter from H and wall
						// thickness from EA.
						rexsectionParamDescription.Dimensions.d = rexfamilyType_DBSection.Parameters.Dimensions.H;
						rexsectionParamDescription.Dimensions.t = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.RECT_PIPE:
					case EDBSectionType.RECT_PIPE_ROUND:
						rexsectionParamDescription.SectionType = ESectionType.BOX1;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						// Rectangular hollow sections also subtract two wall thicknesses ES from
						// the height.
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H - 2.0 * rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tf = rexfamilyType_DBSection.Parameters.Dimensions.ES;
						rexsectionParamDescription.Dimensions.tw = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					case EDBSectionType.RECT:
						rexsectionParamDescription.SectionType = ESectionType.RECT;
						rexsectionParamDescription.Dimensions.b = rexfamilyType_DBSection.Parameters.Dimensions.B;
						rexsectionParamDescription.Dimensions.h = rexfamilyType_DBSection.Parameters.Dimensions.H;
						return rexsectionParamDescription;
					case EDBSectionType.ROUND:
						rexsectionParamDescription.SectionType = ESectionType.ROUND;
						rexsectionParamDescription.Dimensions.d = rexfamilyType_DBSection.Parameters.Dimensions.H;
						return rexsectionParamDescription;
					case EDBSectionType.ROUND_PIPE:
						rexsectionParamDescription.SectionType = ESectionType.TUBE;
						rexsectionParamDescription.Dimensions.d = rexfamilyType_DBSection.Parameters.Dimensions.H;
						rexsectionParamDescription.Dimensions.t = rexfamilyType_DBSection.Parameters.Dimensions.EA;
						return rexsectionParamDescription;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Reads section type, taper and turned flag from the parameters and passes the section
		/// type as an integer; isThisTypeInFamily is set by FindFamilySymbol.
		/// </summary>
		protected FamilySymbol FindSymbolForSection(REXFamilyType_ParamSection fam, out bool isThisTypeInFamily, Element pattern)
		{
			isThisTypeInFamily = false;
			bool tapered = false;
			bool isTurned = false;
			int sectionType = (int)fam.Parameters.SectionType;
			tapered = fam.Parameters.Tapered;
			isTurned = fam.Parameters.IsTurned;
			return this.FindFamilySymbol(fam, out isThisTypeInFamily, tapered, isTurned, sectionType, pattern);
		}

		/// <summary>
		/// Returns null when no base symbol is found; throws when the type has no section
		/// description.
		/// </summary>
		protected Element CreateSectionSymbol(REXFamilyType_ParamSection fam, Element pattern)
		{
			bool isThisTypeInFamily = false;
			REXSectionParamDescription rexsectionParamDescription = fam.Description as REXSectionParamDescription;
			if (rexsectionParamDescription == null)
			{
				throw new ExceptionContentGenerator(typeof(REXSectionParamDescription));
			}
			// One parameter set is written to the symbol, the other is stored with the registered
			// type.
			DbParameters dbparams = rexsectionParamDescription.GetDBParams(false, true);
			DbParameters dbparams2 = rexsectionParamDescription.GetDBParams(true, false);
			FamilySymbol familySymbol = this.FindSymbolForSection(fam, out isThisTypeInFamily, pattern);
			if (familySymbol == null)
			{
				return null;
			}
			fam.IsLoaded = true;
			string symbolName = this.BuildSymbolName(fam.TypeName, fam.FamilyName, fam.ElementType);
			FamilySymbol familySymbol2;
			// When the found symbol already stands for this type it is renamed in place; otherwise
			// it is duplicated under the new name so the original stays unchanged.
			if (isThisTypeInFamily)
			{
				familySymbol2 = familySymbol;
				familySymbol2.Name = symbolName;
			}
			else
			{
				familySymbol2 = (FamilySymbol)familySymbol.Duplicate(symbolName);
			}
			this.SetSymbolParameters(familySymbol2, dbparams);
			// The final argument true marks registration from a parametric section symbol;
			// CreateFamilySymbol passes false.
			this.RegisterFamilyType(familySymbol2, fam, dbparams2, true);
			familySymbol = familySymbol2;
			return familySymbol2;
		}

		/// <summary>
		/// Builds a new family from the section contour; throws without a section description and
		/// returns null when an unknown section has no contour shapes, no template is found or
		/// symbol creation fails.
		/// </summary>
		protected Element CreateFamilySymbol(REXFamilyType fam)
		{
			REXFamilyType_ParamSection rexfamilyType_ParamSection = fam as REXFamilyType_ParamSection;
			REXSectionParamDescription rexsectionParamDescription = fam.Description as REXSectionParamDescription;
			if (rexsectionParamDescription == null)
			{
				throw new ExceptionContentGenerator(typeof(REXSectionParamDescription));
			}
			// A known section type can be drawn from its dimensions; an unknown one needs a
			// contour with at least one shape.
			if (rexsectionParamDescription.SectionType == ESectionType.UNKNOWN)
			{
				if (rexsectionParamDescription.Contour == null)
				{
					return null;
				}
				if (rexsectionParamDescription.Contour.Shape.Count < 1)
				{
					return null;
				}
			}
			DbParameters dbparams = rexsectionParamDescription.GetDBParams(false, true);
			DbParameters dbparams2 = rexsectionParamDescription.GetDBParams(true, false);
			string familyName = fam.TypeName;
			// Slashes are replaced with dots in the family name; for example "A/B\C" becomes
			// "A.B.C".
			familyName = familyName.Replace("\\", ".");
			familyName = familyName.Replace("/", ".");
			Contour_Compound2D contour = new Contour_Section(rexsectionParamDescription, true);
			string templatePath = this.GetTemplatePath(rexfamilyType_ParamSection, familyName, false);
			if (templatePath == "")
			{
				return null;
			}
			// The last argument tells CreateSymbolFromContour that the section type is unknown.
			FamilySymbol familySymbol = this.CreateSymbolFromContour(contour, dbparams, fam.ElementType, fam.Material, templatePath, familyName, rexsectionParamDescription.SectionType == ESectionType.UNKNOWN);
			if (familySymbol == null)
			{
				return null;
			}
			this.SetSymbolParameters(familySymbol, dbparams);
			this.RegisterFamilyType(familySymbol, fam, dbparams2, false);
			return familySymbol;
		}
	}
}

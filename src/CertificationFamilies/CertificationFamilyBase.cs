/*
 * Keeps certification records for project elements and stores them as a string in a parameter of
 * the project information. A tree with "Certify" and "Uncertify" children under rootNode holds the
 * entries; certifiedRecords maps each element UniqueId to its parameter set. ReloadCertification
 * rebuilds the tree and parses the stored string into certifiedRecords. SaveCertification
 * serialises every convertible child of the Certify node back into that parameter and then clears
 * the tree. CopyRecordsTo copies a stored record into content parameters, and
 * RegisterCertifiedElement adds a record for a certified family. Subclasses supply the parameter
 * name and the conversion from tree node to family.
 */
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using REX.Common;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

namespace CertificationFamilies
{
  abstract class 
    CertificationFamilyBase 
    : ElementFamilyBase
  {
    /// <summary>
    /// The constructor creates an empty root. The "Certify" and "Uncertify" children exist only
    /// after ReloadCertification.
    /// </summary>
    protected CertificationNode
      rootNode;
    /// <summary>
    /// Keyed by element UniqueId, with one record per key.
    /// </summary>
    protected Dictionary<string, DbParameters>
      certifiedRecords;

    public CertificationFamilyBase(GeneratorSettings Settings)
      : base(Settings)
    {
      rootNode =
        new
        CertificationNode(null, "", "");

      certifiedRecords =
        new
        Dictionary<string, DbParameters>(); 
    }//CertificationFamilyBase

    /// <summary>
    /// Passes null settings to the base constructor.
    /// </summary>
    public CertificationFamilyBase()
      : this(null)
    {
    }

    static CertificationFamilyBase()
    {
    }//static CertificationFamilyBase

    public override void ReloadCertification()
    {
      rootNode =
        new
        CertificationNode(null, "", "");

      CertificationNode oCertificateMenu =
        new
        CertificationNode(rootNode, "", "Certify");

      rootNode.AddChild(oCertificateMenu);

      CertificationNode oUnCertificateMenu =
        new
        CertificationNode(rootNode, "", "Uncertify");

      rootNode.AddChild(oUnCertificateMenu);

      certifiedRecords =
        new
        Dictionary<string, DbParameters>();

      // Stored records are parsed before the base reload runs, and the rebuilt tree starts with
      // empty Certify and Uncertify nodes.
      ReadCertificationData();

      base.ReloadCertification();
    }//override  

    protected override void CopyRecordsTo(
      Element oElem,
      DbParameters oContentParams
      )
    {
      // The lookup uses the primary element's UniqueId, not the given element's. When no record
      // exists, nothing is added to oContentParams.
      Element oPrimaryElem =
        GetPrimaryElement(oElem);

      DbParameters oCertificateParams;

      if (certifiedRecords.TryGetValue(oPrimaryElem.UniqueId,
                         out oCertificateParams)
                         )
      {
        foreach (DTableDataObject it in
          oCertificateParams.GetTable().DataList
          )
        {
          oContentParams.Add(it);
        }
      }
    }//protected override

    public override bool
      SaveCertification()
    {
      // Writing must come before rootNode.Clear, because WriteCertificationData walks the Certify
      // node. After clearing, that node is gone until ReloadCertification rebuilds it.
      WriteCertificationData();

      rootNode.Clear();

      base.SaveCertification();

      return true;
    }//SaveCertification


    protected void
      RegisterCertifiedElement(
        Element oElemInProject,
        REXFamilyType oFam
      )
    {
      // Only certified families are recorded, and the first registration for a UniqueId wins;
      // later calls for the same element are ignored.
      if (oFam.Certified &&
        !certifiedRecords.ContainsKey(oElemInProject.UniqueId)
        )
      {
        DbParameters oCertifiedParams =
          oFam.Description.GetDBParams(true, false);

        oCertifiedParams.SetValue("UID",
          oElemInProject.UniqueId);

        oCertifiedParams.SetValue("signature",
                                    CategoryService.ProjectFiles.GetSignature(GetCategory(), true).ToString()
                                    );

        certifiedRecords.Add(oElemInProject.UniqueId,
                             oCertifiedParams
                             );
      }
    } // void RegisterCertifiedElement


    protected CertificationNode
      GetCertificationNode(bool bCertify)
    {
      string strMenu =
        bCertify ? "Certify" : "Uncertify";

      return
        rootNode.FindChild(strMenu);

    } // CertificationNode GetCertificationNode

    protected void WriteCertificationData()
    {
      PurgeElements(false); 

      Parameter oParam =
        RebarUtilities.GetDocument().ProjectInformation.get_Parameter(
          GetParameterName()
          );

      if (oParam != null)
      {
        StringBuilder str =
          new
          StringBuilder();

        CertificationNode oCertifyMenu =
          GetCertificationNode(true);

        if (oCertifyMenu != null)
        {
          // Each child of the Certify node becomes one record followed by '@'. Children for which
          // ConvertToFamily returns null are skipped, so with the default ConvertToFamily an empty
          // string is written.
          foreach (CertificationNode 
            oSubmenu in oCertifyMenu
            )
          {
            REXFamilyRvtFamily<Element> oFamConv =
              ConvertToFamily(oSubmenu);

            if (oFamConv != null)
            {
              DbParameters oFamCertDBParams =
                oFamConv.FamilyREX.Description.GetDBParams(true, false);

              oFamCertDBParams.SetValue("UID",
                oFamConv.RvtElement.UniqueId);

              str.Append(FormatParameters(
                oFamCertDBParams,
                oFamConv.FamilyREX, true)
                );

              str.Append("@");
            } // if (oFamConv != null)
          } // foreach (CertificationNode oSubmenu

          // The parameter is overwritten only when the Certify node exists. Otherwise, for example
          // after SaveCertification has cleared the tree, the stored text is left unchanged.
          oParam.Set(str.ToString());
        } // if (oCertifyMenu != null)
      } // if (oParam != null)
    } // void WriteCertificationData


    protected void ReadCertificationData()
    {
      Parameter oParam =
        RebarUtilities.GetDocument().ProjectInformation.get_Parameter(
          GetParameterName()
          );

      // Existing records are discarded, so the result reflects only the stored string.
      certifiedRecords =
        new
        Dictionary<string, DbParameters>();

      if (oParam != null)
      {
        string str =
          oParam.AsString();

        if (str != null)
        {
          // Records are separated by '@' and fields within a record by ';'. Blank pieces, such as
          // the one after the trailing '@', are skipped below.
          string[] arr =
            str.Split("@".ToCharArray());

          foreach (string it in arr)
          {
            if (it.Trim() == "")
              continue;

            DbParameters oCertDBParams =
              new
              DbParameters();

            ParseParameters(it, oCertDBParams, ";");

            string strUID =
              oCertDBParams.GetValue("UID");

            // Records without a UID are dropped. A UID that appears twice in the stored text makes
            // Dictionary.Add throw ArgumentException.
            if (strUID != "")
            {
              certifiedRecords.Add(strUID,
                     oCertDBParams
                     );
            }
          } // foreach (string it in arr)
        }
        else
        {
          // When the parameter holds no string, it is initialised to "REX" and no records are
          // loaded.
          oParam.Set("REX");
        }
      } // if (oParam != null)
    } // void ReadCertificationData


    /// <summary>
    /// Returns null by default, which makes WriteCertificationData skip every node; subclasses
    /// override this to map a node to a family and its element.
    /// </summary>
    protected virtual
      REXFamilyRvtFamily<Element>
      ConvertToFamily(
        CertificationNode oCertMenu
        )
    {
      return null;
    }//REXFamilyRvtFamily


    /// <summary>
    /// An empty name by default; subclasses override this to choose the project-information
    /// parameter used for storage.
    /// </summary>
    protected virtual string GetParameterName()
    {
        
      return "";
    }//string

  } // class CertificationFamilyBase
} // namespace CertificationFamilies

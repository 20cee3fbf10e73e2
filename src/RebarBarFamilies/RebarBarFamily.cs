/*
 * Supplies rebar bar types by reading a bar-norm database file through a COM interface that is
 * created on first use. Each steel and diameter entry in the file becomes a
 * REXRebarBarTypeDescription in CreateDescription. It reads diameters, mass, stress, bend
 * diameters and hook lengths under different seismic and stirrup flags, converting metric or
 * imperial values. GetFamily, GetAllFamilies and GetDBList load a file named directory plus name
 * plus extension and walk its steels and diameters. GetFamily returns one match, GetAllFamilies
 * returns every filtered entry and GetDBList returns descriptions. SelectFamily picks a close bar
 * type by steel and diameter when no exact match exists. Close releases the COM proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using REX.Common;
using REX.Common.DbNorm;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

namespace RebarBarFamilies
{
  class RebarBarFamily
    : RebarFamilyBase
  {
    private RebarShape2
      rebarShape;

    private BarNormDbAccessClass
      barNormDbProxy;
      
    public RebarBarFamily(
      RebarSettings Settings,
      RebarShape2 shape
      )
      : base(
        Settings,
        ECategoryType.REBAR_BARTYPE
        )
    {
      rebarShape =
        shape;
    }


    static RebarBarFamily()
    {
    }

    /// <summary>
    /// The proxy is created once and reused by every later access. Close releases it.
    /// </summary>
    private ROBarNormDbLib.IBarNormDbAccess BarNormDb
    {
      get
      {
        if (barNormDbProxy == null)
        {
          barNormDbProxy =
            new
            BarNormDbAccessClass();

          if (barNormDbProxy.Interface == null)
          {
            // If instance of COM object can not be created an error is thrown.
            GeneratorUtils.ThrowError("IBarNormDbAccess instance not created.");
          }
        }
        return
          barNormDbProxy.Interface;
      }//get
    }//ROBarNormDbLib

    protected override
      REXFamilyType
      CreateNewREXFamily()
    {
      return
        new
        REXFamilyType_RebarBarType();
    }//REXFamilyType

    public override
      REXFamilyType
      SelectFamily(
        REXFamilyType oBasic,
        List<REXFamilyType> oFamTypesList,
        bool bGetSimilar
        )
    {
      // The base is asked for an exact match with similarity search off; the diameter-based search
      // below runs only when that fails and bGetSimilar is true.
      REXFamilyType oSimilarFamType =
        base.SelectFamily(
          oBasic,
          oFamTypesList,
          false
          );

      // If similar family is already found, or bGetSimilar parameter is not allowed,
      if (oSimilarFamType != null ||
        !bGetSimilar)
      {
        return
          oSimilarFamType;
      }

      if (oFamTypesList != null &&
        oFamTypesList.Count > 0)
      {
        // oBasic and every list entry are treated as REXFamilyType_RebarBarType. Another type
        // yields null here and a null reference below.
        REXFamilyType_RebarBarType oRebarType =
          oBasic as
          REXFamilyType_RebarBarType
          ;

        // Filter families using steel
        List<REXFamilyType> oFamTypesFiltered =
          FilterBySteel(
            oFamTypesList,
            oRebarType.Parameters.Steel
            );

        // If none filtered families with same steel is found, try to search
        // in all family types
        if (oFamTypesFiltered.Count == 0)
        {
          // The fallback copies every entry into the filtered list, so the sort below reorders
          // that copy and never the caller's list.
          oFamTypesFiltered.AddRange(oFamTypesList);
        }

        // Sort family types by bar diameter
        oFamTypesFiltered.Sort(
          CompareByDiameter
          );


        // Select family type with the closest diameter not larger than requested
        REXFamilyType oFamType =
          oFamTypesFiltered[0];

        // The list is sorted by ascending diameter, and the loop keeps the last type below the
        // request or stops at an equal one. Example: diameters 10, 12, 16 with a request of 14
        // select 12. A request of 8 breaks at once and returns the smallest, 10.
        for (int i = 0;
          i < oFamTypesFiltered.Count;
          i++
          )
        {
          REXFamilyType_RebarBarType oCurrType =
            oFamTypesFiltered[i]
            as
            REXFamilyType_RebarBarType
            ;

          // If diameters of family type and requested bar diameter are equal,
          // return this family
          const double dTol = 0.0001;
          if (Math.Abs(
            oCurrType.Parameters.BarDiameter -
            oRebarType.Parameters.BarDiameter
            ) < dTol
            )
          {
            oFamType =
              oCurrType;

            break;
          }
            // If bar diameter of found family type is larger than
            // requested bar diameter return family type with the smaller diameter
          else if (oCurrType.Parameters.BarDiameter >
            oRebarType.Parameters.BarDiameter
            )
          {
            break;
          }
            // Otherwise remember this type as the closest smaller one
          else
          {
            oFamType =
              oCurrType;
          }
        }

        return
          oFamType;
      }//if

      return
        null;
    }//REXFamilyType

    /// <summary>
    /// Returns list of family types with specific steel
    /// </summary>
    /// <param name="oFamTypesList">List of all bar types</param>
    /// <param name="sSteel">Steel class</param>
    /// <returns>List of bar types with the parameter 'Steel' that matches with parameter 'sSteel'</returns>
    private
      List<REXFamilyType>
      FilterBySteel(
        List<REXFamilyType> oFamTypesList,
        string sSteel
        )
    {
      // The match on steel ignores case and accepts a substring either way, so a request for
      // "B500" matches a steel named "b500b". A type whose steel is empty matches any request,
      // since every string contains the empty string.
      List<REXFamilyType> oFamTypesFiltered =
        new
        List<REXFamilyType>();

      // If wanted steel is not valid, return empty list of family types
      if (string.IsNullOrEmpty(sSteel))
      {
        return
          oFamTypesFiltered;
      }

      string strSteel =
        sSteel.ToLower();

      foreach (REXFamilyType oFam in
        oFamTypesList)
      {
        REXFamilyType_RebarBarType
          oBarType
          =
          oFam as
          REXFamilyType_RebarBarType;

        string sCurrSteel =
          oBarType.Parameters.Steel.ToLower();

        if (sCurrSteel == strSteel ||
          sCurrSteel.Contains(strSteel) ||
          strSteel.Contains(sCurrSteel))
        {
          oFamTypesFiltered.Add(oBarType);
        }
      }//foreach

      return
        oFamTypesFiltered;
    }//List<REXFamilyType>
    
    
    public override void Close()
    {
      if (barNormDbProxy != null)
      { 
        barNormDbProxy.Release();
      }
    }//override void Close

    public override
      REXFamilyType
      GetFamily(
        REXDBDescription iDesc,
        EElementType ElemType,
        EMaterial EMaterial
      )
    {
      // The new type is returned only when a matching steel and bar size are found in the file.
      // Otherwise the method returns null.
      REXFamilyType_RebarBarType
        oFamType = new
        REXFamilyType_RebarBarType();

      oFamType.ElementType =
        ElemType;

      // The database file is the description's directory joined with DBName plus
      // GetFileExtension(). A missing file gives null.
      string strFileName =
        Path.Combine(iDesc.Directory,
                     iDesc.DBName +
                     GetFileExtension()
                     );

      REXRebarBarTypeDescription oBarDesc =
        iDesc as
        REXRebarBarTypeDescription;

      if (oBarDesc != null &&
        oBarDesc.BarSize != "" &&
        oBarDesc.Steel != "" &&
        File.Exists(strFileName)
        )
      {
        ROBarNormDbLib.IBarNormDbAccess oExtDB =
          BarNormDb;

        oExtDB.Load(strFileName);

        int nSteels =
          oExtDB.SteelSize();

        for (int iSteel = 0;
          iSteel < nSteels;
          iSteel++
          )
        {
          int iSteel_DiamSize =
            oExtDB.Steel_DiamSize(iSteel);

          // Steel and bar size are compared exactly, including case, unlike the looser matching in
          // FilterBySteel.
          if (oExtDB.GetSteel(iSteel)
            != oBarDesc.Steel)
          {
            continue;
          }

          for (int iDiam = 0;
            iDiam < iSteel_DiamSize;
            iDiam++
            )
          {
            string sBarSize =
              oExtDB.GetSteelDiam_Name(iSteel, iDiam);

            if (sBarSize != oBarDesc.BarSize)
            {
              continue;
            }

            oFamType.Description =
              CreateDescription(iSteel, iDiam);

            oFamType.Parameters.DBName =
              iDesc.DBName;

            // The first matching diameter wins, and no further entries are read.
            return oFamType;
          }//for DbNorm diameters
        }//for DbNorm steels
      }//if oBarDesc not null


      return
        null;
    }//REXFamilyType

    public override
      List<REXFamilyType>
      GetAllFamilies(
        string sDir,
        string sName,
        REXContentFilter rFilter,
        bool bSelectedOnly
      )
    {
      List<REXFamilyType>
        oList = new List<REXFamilyType>();

      // A missing file returns an empty list.
      string strFileName =
        Path.Combine(sDir, sName + GetFileExtension());

      if (File.Exists(strFileName))
      {
        ROBarNormDbLib.IBarNormDbAccess oExtDB =
          BarNormDb;

        oExtDB.Load(strFileName);

        int nSteels =
          oExtDB.SteelSize();

        for (int iSteel = 0;
          iSteel < nSteels;
          iSteel++
          )
        {
          int iSteel_DiamSize =
            oExtDB.Steel_DiamSize(iSteel
            );

          for (int iDiam = 0;
            iDiam < iSteel_DiamSize;
            iDiam++
            )
          {
            REXFamilyType_RebarBarType
              oRebarType =
              new
              REXFamilyType_RebarBarType();

            // Entries listed this way have no element type, unlike GetFamily, which copies the
            // requested one.
            oRebarType.ElementType =
              EElementType.UNKNOWN;

            oRebarType.Description =
              CreateDescription(iSteel, iDiam);

            oRebarType.
              Parameters.DBName =
              sName;
            
            // Get family which satisfies filter
            if (rFilter != null)
            {
              if(rFilter.IsMatching(
                oRebarType.Description
                )
                )
                oList.Add(oRebarType);
              // Else, save the family to the result list
            }
            else
              oList.Add(oRebarType);
          }//for DbNorm diameters
        }//for DbNorm steels
      }//if strFileName exists




      return oList;
    }//List<REXFamilyType>

    public override
      List<REXDBDescription>
      GetDBList(
        REXFamilyType oType,
        string sName,
        string sDir
      )

    {
      REXFamilyType_RebarBarType
        oBarType =
        oType as
        REXFamilyType_RebarBarType
        ;

      List<REXDBDescription>
        oDescr =
        new
        List<REXDBDescription>();

      // A non-bar type throws, and so does a description of the wrong type. A null description
      // returns an empty list.
      if (oBarType != null)
      {
        if (oBarType.Description != null)
        {
          REXRebarBarTypeDescription
            oSearchDesc =
            oType.Description as
            REXRebarBarTypeDescription;

          if (oSearchDesc != null)
          {
            string strFileName =
              Path.Combine(sDir, sName +
                           GetFileExtension());

            if (File.Exists
              (strFileName))
            {
              ROBarNormDbLib.IBarNormDbAccess oExtDB =
                BarNormDb;

              oExtDB.Load(strFileName);

              int nSteels =
                oExtDB.SteelSize();

              for (int iSteel = 0;
                iSteel < nSteels;
                iSteel++
                )
              {
                int iSteel_DiamSize =
                  oExtDB.Steel_DiamSize(iSteel
                  );

                string strSteel =
                  oExtDB.GetSteel(iSteel
                  );

                if (strSteel != oSearchDesc.Steel)
                {
                  continue;
                }

                for (int iDiam = 0;
                  iDiam <
                  iSteel_DiamSize;
                  iDiam++
                  )
                {
                  string strDiamSize =
                    oExtDB.
                    GetSteelDiam_Name(
                      iSteel,
                      iDiam
                      );

                  if (strDiamSize != oSearchDesc.BarSize)
                  {
                    continue;
                  }

                  // Finding diameters
                  REXRebarBarTypeDescription
                    oBarDesc =
                    CreateDescription(iSteel,
                                          iDiam
                                          );

                  // Each description records the database name and directory it came from, so
                  // GetFamily can later rebuild the same file path.
                  oBarDesc.DBName =
                    sName;

                  oBarDesc.Directory =
                    sDir;

                  oDescr.Add(oBarDesc);

                  // Return the first found description unless multi search is on
                  if (!GeneratorUtils.MultiSearch)
                  {
                    return
                      oDescr;
                  }
                }//for diameters
              }//for steels
            }//if 
          }//if
          else
          {
            throw
              new
              ExceptionContentGenerator(
                typeof
                (REXRebarBarTypeDescription)
                );
          }
        }
      }//if
      else
      {
        throw
          new
          ExceptionContentGenerator(
            typeof
            (REXFamilyType_RebarBarType)
            );
      }

      return oDescr;
    }//List<REXDBDescription>

    /// <summary>
    /// The offset of half the bend diameter plus one bar diameter is subtracted for 90, 135 and 180
    /// degree hooks; any other angle subtracts nothing. Example: bend diameter 100, bar diameter 20
    /// and a hook length of 300 give 230.
    /// </summary>
    private
      double
      ComputeRelativeHookLength(
        double dRebarDiam,
        double dBendDiam,
        double dAngle,
        double dRealHookLength
        )
    {
      EHookAngles eAng =
        CategoryService.ProjectFiles.ToHookAngle(dAngle);

      double dBendOffset =
        0;

      if (eAng == EHookAngles.angle90)
      {
        dBendOffset =
          dBendDiam / 2 + dRebarDiam;
      }
      else if (eAng == EHookAngles.angle135)
      {
        dBendOffset =
          dBendDiam / 2 + dRebarDiam;
      }
      else if (eAng == EHookAngles.angle180)
      {
        dBendOffset =
          dBendDiam / 2 + dRebarDiam;
      }

      return
        dRealHookLength - dBendOffset;
    }//double

    /// <summary>
    /// Sorts by ascending bar diameter; both arguments must be REXFamilyType_RebarBarType.
    /// </summary>
    private
      static
      int
      CompareByDiameter(
        REXFamilyType oFam1,
        REXFamilyType oFam2
      )
    {
      return
        (oFam1 as
        REXFamilyType_RebarBarType).
        Parameters.BarDiameter.CompareTo(
          (oFam2 as
          REXFamilyType_RebarBarType).
          Parameters.BarDiameter);
    }

    private
      REXRebarBarTypeDescription
      CreateDescription(
        int iSteel,
        int iDiam
      )
    {
      ROBarNormDbLib.IBarNormDbAccess
        oExtDB = BarNormDb;

      // nUnit is 1 for metric data. It selects the unit used by ConvertLength, ConvertMass and
      // ConvertStress for every value read below.
      int nUnit =
        oExtDB.IsMetric();

      string strSteel =
        oExtDB.GetSteel(iSteel);

      REXRebarBarTypeDescription
        oBarDesc =
        new
        REXRebarBarTypeDescription();

      oBarDesc.Steel =
        strSteel;

      oBarDesc.BarSize =
        oExtDB.GetSteelDiam_Name(
          iSteel,
          iDiam);

      oBarDesc.Mass =
        ConvertMass(oExtDB.
                                  GetSteelDiam_Mass(iSteel,
                                                    iDiam),
                  nUnit
          );

      oBarDesc.CharacteristicYieldStress =
        ConvertStress(oExtDB.
                                  GetSteelDiam_Stress(iSteel,
                                                      iDiam),
                  nUnit
          );

      //// Seismic false, Stirup false
      oExtDB.SetIsSeismic(0);
      // The flag calls in this method switch which values the database getters return. Changing
      // their order changes which bend diameters and hook lengths land in each field.
      oExtDB.SetIsStirrup(0);

      oBarDesc.BarDiameter =
        ConvertLength(oExtDB.
                     GetSteelDiam(iSteel,
                                  iDiam),
                  nUnit
          );

      oBarDesc.StandardBendDiamHook =
        ConvertLength(oExtDB.
                     GetSteelDiam_HookBendDiam(iSteel,
                                               iDiam),
                  nUnit
          );

      oBarDesc.StandardBendDiamBar =
        ConvertLength(oExtDB.
                     GetSteelDiam_BendDiam(iSteel,
                                               iDiam),
                  nUnit
          );

      // The standard bend diameter is the smaller of the hook and bar bend diameters. The stirrup
      // values follow the same rule under the stirrup flag.
      oBarDesc.StandardBendDiameter =
        System.Math.Min(oBarDesc.StandardBendDiamHook,
          oBarDesc.StandardBendDiamBar);

      this.SetHookLengths(iSteel,
                 iDiam,
                 oBarDesc,
                 false,
                 false,
                 nUnit,
                 oBarDesc.StandardBendDiamHook,
                 oBarDesc.BarDiameter
                 );

      //// Stirup true

      oExtDB.SetIsStirrup(1);

      oBarDesc.StirrupBendDiamHook =
        ConvertLength(oExtDB.
                     GetSteelDiam_HookBendDiam(iSteel,
                                               iDiam),
                  nUnit
          );

      oBarDesc.StirrupBendDiamBar =
        ConvertLength(oExtDB.
                     GetSteelDiam_BendDiam(iSteel,
                                               iDiam),
                  nUnit
          );

      oBarDesc.StirrupBendDiameter =
        System.Math.Min(oBarDesc.StirrupBendDiamHook,
          oBarDesc.StirrupBendDiamBar);

      this.SetHookLengths(iSteel,
                 iDiam,
                 oBarDesc,
                 false,
                 true,
                 nUnit,
                 oBarDesc.StirrupBendDiamHook,
                 oBarDesc.BarDiameter
                 );

      // Seismic = true, Stirup true; the hook bend diameter is read again under the seismic flag.
      oExtDB.SetIsSeismic(1);

      // For the seismic cases, the hook bend diameter is used only to compute hook lengths and is
      // never stored in a field.
      this.SetHookLengths(iSteel,
                 iDiam,
                 oBarDesc,
                 true,
                 true,
                 nUnit,
                 ConvertLength(oExtDB.GetSteelDiam_HookBendDiam(iSteel, iDiam), nUnit),
                 oBarDesc.BarDiameter
                 );

      // Seismic = true, Stirup = false
      oExtDB.SetIsStirrup(0);

      // After this call the database is left with seismic on and stirrup off.
      this.SetHookLengths(iSteel,
                 iDiam,
                 oBarDesc,
                 true,
                 false,
                 nUnit,
                 ConvertLength(oExtDB.GetSteelDiam_HookBendDiam(iSteel, iDiam), nUnit),
                 oBarDesc.BarDiameter
                 );


      // Get Max Length
      oBarDesc.MaxLength =
       ConvertLength(oExtDB.GetSteelDiam_MaxLength(iSteel, iDiam), nUnit);

      return oBarDesc;
    }//REXRebarBarTypeDescription


    private
      void
      SetHookLengths(
        int iSteel,
        int iDiam,
        REXRebarBarTypeDescription
          oBarDesc,
        bool bSeismic,
        bool bStirrup,
        int nUnit,
        double dBendDiam,
        double dRebarDiam
      )
    {
      ROBarNormDbLib.IBarNormDbAccess
        oExtDB = BarNormDb;

      // Each hook angle in the database is visited, and user-defined angles are skipped.
      double nHookAngles =
        oExtDB.HookAngleSize();

      int nHookLenMode =
        oExtDB.GetHookLenMode();

      // Mode 1 means hook lengths are stored as relative. The length read is then reduced by the
      // bend offset from ComputeRelativeHookLength before it is stored.
      bool bHLTypeRelative =
        nHookLenMode == 1;

      for (int iAng = 0;
        iAng < nHookAngles;
        iAng++
        )
      {
        double dAngle =
          oExtDB.GetHookAngle(iAng);

        EHookAngles eConvertedAngle =
          CategoryService.ProjectFiles.ToHookAngle(dAngle);

        if (eConvertedAngle ==
          EHookAngles.angleUser)
        {
          continue;
        }


        double dHL =
          ConvertLength(oExtDB.
                       GetSteelDiam_HookLength(iSteel,
                                               iDiam,
                                               iAng),
                    nUnit
            );
        if (nHookLenMode == 1)
        {
          dHL =
            ComputeRelativeHookLength(dRebarDiam,
               dBendDiam,
               dAngle,
               dHL
               );
        }

        // One hook length is stored for each angle under the given stirrup and seismic flags, so
        // the four SetHookLengths calls fill four separate sets.
        oBarDesc.SetHookLength(bStirrup,
                               bSeismic,
                               eConvertedAngle,
                               dHL,
                               bHLTypeRelative
          );
      }//for angles
    }//void 


    private
      double
      ConvertLength(
        double dValue,
        int nUnit
      )
    {
      // Metric data (nUnit 1) is read as millimetres and anything else as inches.
      if (nUnit == 1)
      {
        dValue =
          GeneratorUtils.ConvertUnit(
            "mm",
            dValue,
            1.0);
      }
      else
      {
        dValue =
          GeneratorUtils.ConvertUnit(
            "in",
            dValue,
            1.0);
      }

      return dValue;
    }//double ConvertLength

    private
      double
      ConvertMass(
        double dValue,
        int nUnit
      )
    {
      // Metric mass is returned unchanged, while imperial mass is converted from lb/ft.
      if (nUnit == 1)
        return dValue;

      dValue =
        GeneratorUtils.ConvertUnit(
          "lb/ft",
          dValue, 1.0);

      return dValue;
    }//double ConvertMass

    private
      double
      ConvertStress(
        double dValue,
        int nUnit
      )
    {
      // Metric stress is returned unchanged, while imperial stress is converted from psi.
      if (nUnit == 1)
        return dValue;

      dValue =
        GeneratorUtils.ConvertUnit(
          "psi",
          dValue,
          1.0);

      return dValue;
    }//double
  }//class RebarBarFamily
}//namespace

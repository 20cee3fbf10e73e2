using System;
using System.Collections.Generic;
using System.Linq;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Map;
using REX.Common.Geometry;
using System.IO;
using REX.ContentGenerator.Geometry;


namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// CLASS: REXFamilyConverter        
    /// </summary>
    public class REXFamilyConverter : IMapConverter
    {
        #region VARIABLES
        //Kolekce továren
        private REXDBSectionFactory SectionFactory;
        private REXParamSectionFactory ParamSectionFactory;
        private REXMaterialFactory MaterialFactory;
        
        private REXRebarBarTypeFactory RebarBarTypeFactory;
        private REXRebarShapeFactory RebarShapeFactory;

        private REXRebarFactory RebarFactory;

        private REXBoltClassFactory BoltClassFactory;
        private REXBoltFactory BoltFactory;

        /// <summary>
        /// This converter owns the settings shared by all factories. Both the settings and the
        /// mapper are exposed read-only through the properties.
        /// </summary>
        private RexConversionSettings _Settings;        
        #region INCOPLETE

        /// <summary>
        /// Custom factories are keyed by category name. A name is added only once, and never if it
        /// is a built-in category.
        /// </summary>
        private Dictionary<string, REXFamilyFactory> CustomFactories;

        #endregion
        private REXContentMapper _Mapper;

        #endregion
               
        #region PROPERTIES
        public IRexContentSettings Settings
        {
            get { return _Settings; }            
        }

        public REXContentMapper ContentMapper
        {
            get { return _Mapper; }            
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor
        /// </summary>
        public REXFamilyConverter()
        {
            // The settings object is created first, and every factory is given the same instance.
            // Changes such as MultiSearch or temporary DB access are therefore seen by all of
            // them.
            _Settings = new RexConversionSettings();            
            SectionFactory = new REXDBSectionFactory(_Settings);
            ParamSectionFactory = new REXParamSectionFactory(_Settings);
            MaterialFactory = new REXMaterialFactory(_Settings);
            RebarShapeFactory = new REXRebarShapeFactory(_Settings);
            // The bar type factory receives the shape factory, so the shape factory must be
            // created before it.
            RebarBarTypeFactory = new REXRebarBarTypeFactory(_Settings, RebarShapeFactory);
            RebarFactory = new REXRebarFactory(_Settings);
            BoltClassFactory = new REXBoltClassFactory(_Settings);
            BoltFactory = new REXBoltFactory(_Settings);

            CustomFactories = new Dictionary<string, REXFamilyFactory>();

            // The mapper is built last and receives this converter, so every factory already
            // exists when it starts calling back through IMapConverter.
            _Mapper = new REXContentMapper(this);
        }
        #endregion

        #region Methods        
        #region Interface For DLLExport
        #region GetDBList
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="dbname">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, string dbName, string dir, ECategoryType type)
        {
            try
            {
                // A null family returns null before a factory is chosen, so an unsupported
                // category is not reported in that case.
                if (obj == null) return null;
                                
                // Any exception, including an unsupported category from GetFactory, becomes null
                // for the caller.
                return GetFactory(type).GetDBList(obj, dbName, dir);                
            }            
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina typu A. Bez jakýkoliv parametrů.</param>
        /// <param name="dbname">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>        
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType_Custom obj, string dbName, string dir, string customCategory)
        {
            try
            {
                // An unregistered custom category gives null instead of an exception, the same as
                // a failed lookup.
                if (obj == null || !CustomFactories.ContainsKey(customCategory)) return null;
                return CustomFactories[customCategory].GetDBList(obj, dbName, dir);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="dbname">Seznam nazewů rexrodiny, která se nachází v jazyce D</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, List<string> dbNames, string dir, ECategoryType type)
        {
            try
            {
                if (obj == null ) return null;

                return GetFactory(type).GetDBList(obj, dbNames, dir);
                
            }
            
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina typu A. Bez jakýkoliv parametrů.</param>
        /// <param name="dbname">Seznam nazewů rexrodiny, která se nachází v jazyce D</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>        
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType_Custom obj, List<string> dbNames, string dir, string customCategory)
        {
            try
            {
                if (obj == null || !CustomFactories.ContainsKey(customCategory)) return null;
                return CustomFactories[customCategory].GetDBList(obj, dbNames, dir);
            }
            catch
            {
                return null;
            }
        }
                
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>        
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType obj,  string dir, ECategoryType type)
        {
            try
            {
                if (obj == null ) return null;
                return GetFactory(type).GetDBList(obj, dir);

            }

            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Získá seznam rexdb.
        /// Umožňuje prohledat více adresářů podle nastavení.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <param name="directory1">První cesta k adresáři s RFA soubory</param>
        /// <param name="directory2">Druhý cesta k adresáři s RFA soubory</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, ECategoryType type, string directory1, string directory2)
        {
            try
            {
                // directory1 is searched before directory2. See the MultiSearch rule in the
                // overload below.
                return GetDBList(obj, type, new List<string>() { directory1, directory2 });
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Získá seznam rexdb.
        /// Umožňuje prohledat více adresářů podle nastavení.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <param name="directories">Seznam adresářů kde bude hledáno</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, ECategoryType type, List<string> directories)
        {
            try
            {
                // A null family returns null before any directory is touched.
                if (obj == null) return null;
                REXFamilyFactory factory = GetFactory(type);
                List<REXDBDescription> DBList = new List<REXDBDescription>(); 
                // GetFactory either returns a factory or throws, so the loop always runs unless
                // the catch below is reached.
                if (factory != null)                
                {                    
                    foreach (var directory in directories)
                    {
                        var result = factory.GetDBList(obj, directory);
                        if (result != null)
                        {                            
                            DBList.AddRange(result);
                            // When MultiSearch is off, the search stops at the first directory
                            // that returns a non-empty result, so the order of directories decides
                            // the winner. A directory that returns an empty list does not stop the
                            // search.
                            if (!Settings.MultiSearch && DBList.Count > 0)
                            {
                                return DBList;
                            }
                        }                        
                    }                                     
                    // If no directory returns anything, the result is an empty list, not null.
                    // Null is returned only on an exception or a null obj.
                    return DBList;
                }
                
            }
            catch
            {
            }
            return null;
        }
        
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>        
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>        
        public List<REXDBDescription> GetDBList(REXFamilyType obj, ECategoryType type)
        {
            try
            {

                // The user directory is passed first, so with MultiSearch off, user databases
                // shadow the configured library of the same category.
                if (Settings.SupportUserDatabases) return GetDBList(obj, type, GetUserDatabaseDirectory(type), GetDatabaseDirectory(type));
                else return GetDBList(obj, GetDatabaseDirectory(type), type);

            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina</param>        
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(REXFamilyType_Custom obj, string dir, string customCategory)
        {
            try
            {
                if (obj == null || !CustomFactories.ContainsKey(customCategory)) return null;
                return CustomFactories[customCategory].GetDBList(obj, dir);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(List<REXFamilyType> list, string dir, ECategoryType type)
        {
            try
            {
                if (list == null) return null;
                return GetFactory(type).GetDBList(list, dir);

            }

            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Získá seznam rexdb.
        /// </summary>
        /// <param name="obj">Požadovaná rexrodina. Bez jakýkoliv parametrů</param>
        /// <param name="dir">Adresář. Pokud je prázdný, použije se nastavená knihovna</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Seznam rexdb. Pokud rexrodina nenalezena, vráci null</returns>
        public List<REXDBDescription> GetDBList(List<REXFamilyType> list, List<string> dbList, string dir, ECategoryType type)
        {
            try
            {
                if (list == null) return null;
                return GetFactory(type).GetDBList(list, dbList, dir);

            }

            catch
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Získá rexrodinu
        /// </summary>
        /// <param name="dbDesc">Popis rexrodiny poskytuje například GetDBList</param>
        /// <param name="el">Prvkový typ</param>
        /// <param name="mat">Materiálové omezení</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Rexrodina. Pokud nebyla nalezena, vráci null</returns>
        public REXFamilyType GetFamily(REXDBDescription dbDesc, EElementType el, EMaterial mat, ECategoryType type)
        {
            try
            {
                return GetFactory(type).GetFamily(dbDesc, el, mat);
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Získá rexrodinu
        /// </summary>
        /// <param name="dbDesc">Popis rexrodiny poskytuje například GetDBList</param>
        /// <param name="el">Prvkový typ</param>
        /// <param name="mat">Materiálové omezení</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Rexrodina. Pokud nebyla nalezena, vráci null</returns>
        public REXFamilyType GetFamily(REXDBDescription dbDesc, EElementType el, EMaterial mat, string customCategory)
        {
            try
            {
                if (!CustomFactories.ContainsKey(customCategory)) return null;

                return CustomFactories[customCategory].GetFamily( dbDesc, el, mat);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Získá rexrodinu. 
        /// Předpokládá se, že rexrodina obsahuje veškeré potřebné parametry a informace o nazvu a knihovně
        /// </summary>
        /// <param name="dbDesc">Popis rexrodiny poskytuje například GetDBList</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Rexrodina. Pokud nebyla nalezena, vráci null</returns>
        public REXFamilyType GetFamily(REXDBDescription dbDesc,  ECategoryType type)
        {
            try
            {
                // With element type and material UNKNOWN, the family is resolved from the
                // description alone, so the description must carry name and database.
                return GetFactory(type).GetFamily(dbDesc, EElementType.UNKNOWN, EMaterial.UNKNOWN);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Získá rexrodinu. 
        /// Předpokládá se, že rexrodina obsahuje veškeré potřebné parametry a informace o nazvu a knihovně
        /// </summary>
        /// <param name="dbDesc">Popis rexrodiny poskytuje například GetDBList</param>
        /// <param name="type">Kategorie. Pokud uživatel zadá nesprávnou kategorii, hledání bude provedeno ve všeh kategoriích</param>
        /// <returns>Rexrodina. Pokud nebyla nalezena, vráci null</returns>
        public REXFamilyType GetFamily(REXDBDescription dbDesc, string customCategory)
        {
            try
            {
                if (!CustomFactories.ContainsKey(customCategory)) return null;

                // An unregistered custom category gives null, the same as a not-found family.
                return CustomFactories[customCategory].GetFamily(dbDesc, EElementType.UNKNOWN, EMaterial.UNKNOWN);
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Vrací všechny rexrodiny dané kategorie, nacházející se v daném umístění
        /// </summary>
        /// <param name="dir">Adresář, kde jsou rexrodiny umístěny</param>
        /// <param name="dbName">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="filter">Filter</param>
        /// <param name="type">Kategorie rexrodiny</param>
        /// <returns>Seznam rexrodin. Pokud žádná rexrodina nebyla nalezena, vráci prázdný seznam</returns>
        public List<REXFamilyType> GetFilteredFamilies(string dir, string dbName, REXContentFilter filter, ECategoryType type)
        {
            try
            {
                // The filter is passed through as given. The overloads without a filter pass null.
                return GetFactory(type).GetAllFamilies(dir,dbName, filter);

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací všechny rexrodiny dané kategorie, nacházející se v daném umístění
        /// </summary>
        /// <param name="dir">Adresář, kde jsou rexrodiny umístěny</param>
        /// <param name="dbName">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="filter">Filter</param>
        /// <param name="customCategory">Kategorie rexrodiny</param>
        /// <returns>Seznam rexrodin. Pokud žádná rexrodina nebyla nalezena, vráci prázdný seznam</returns>
        public List<REXFamilyType> GetFilteredFamilies(string dir, string dbName, REXContentFilter filter, string customCategory)
        {
            try
            {
                if (!CustomFactories.ContainsKey(customCategory)) return null;

                return CustomFactories[customCategory].GetAllFamilies(dir, dbName, filter);

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací všechny rexrodiny dané kategorie, nacházející se v daném umístění
        /// </summary>
        /// <param name="dir">Adresář, kde jsou rexrodiny umístěny</param>
        /// <param name="dbName">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="type">Kategorie rexrodiny</param>
        /// <returns>Seznam rexrodin. Pokud žádná rexrodina nebyla nalezena, vráci prázdný seznam</returns>
        public List<REXFamilyType> GetFamilies(string dir, string dbName, ECategoryType type)
        {
            try
            {
                return GetFactory(type).GetAllFamilies(dir, dbName, null);

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací všechny rexrodiny dané kategorie, nacházející se v daném umístění
        /// </summary>
        /// <param name="dir">Adresář, kde jsou rexrodiny umístěny</param>
        /// <param name="dbName">Nazev rexrodiny, která se nachází v jazyce D</param>
        /// <param name="customCategory">Kategorie rexrodiny</param>
        /// <returns>Seznam rexrodin. Pokud žádná rexrodina nebyla nalezena, vráci prázdný seznam</returns>
        public List<REXFamilyType> GetFamilies(string dir, string dbName, string customCategory)
        {
            try
            {
                if (!CustomFactories.ContainsKey(customCategory)) return null;

                return CustomFactories[customCategory].GetAllFamilies(dir, dbName, null);
            }
            catch
            {
                return null;
            }
        }
        

        /// <summary>
        /// Vrací všechny rexrodiny cesty, vyhovující danému filtru.
        /// Uvažuje fyzický soubor, nikoliv kategorii
        /// </summary>
        /// <param name="path">Cesta k databázi</param>
        /// <param name="filter">Omezení na rexrodiny hledané v adresáři</param>
        /// <param name="type">Kategorie</param>
        /// <returns>Seznam rexrodin</returns>
        public List<REXFamilyType> GetFilteredFamilies(string path, REXContentFilter filter, ECategoryType type)
        {
            try
            {
                // The path's own database access replaces the configured one only for this query,
                // and the finally block swaps it back whatever happens.
                _Settings.SetTempDBAccess(GeneralFunctions.GetDBAccess(path));
                string dbName, dir;
                // The path is split into its directory and database name, because factories look
                // databases up by that pair.
                GeneralFunctions.GetDBNameAndDir(path, out dir, out dbName);


                return GetFactory(type).GetAllFamilies(dir, dbName, filter);

            }
            catch
            {
                return null;
            }
            finally
            {
                _Settings.ReturnToSavedDBAccess();
            }
        }

        /// <summary>
        /// Vrací všechny rexrodiny cesty, vyhovující danému filtru.
        /// Uvažuje fyzický soubor, nikoliv kategorii
        /// </summary>
        /// <param name="path">Cesta k databázi</param>
        /// <param name="filter">Omezení na rexrodiny hledané v adresáři</param>
        /// <param name="customCategory">Kategorie</param>
        /// <returns>Seznam rexrodin</returns>
        public List<REXFamilyType> GetFilteredFamilies(string path, REXContentFilter filter, string customCategory)
        {
            try
            {
                if (!CustomFactories.ContainsKey(customCategory)) return null;
                // This is the same temporary access swap as in the category overload. An unknown
                // custom category returns before the swap, so nothing needs restoring in that
                // case.
                _Settings.SetTempDBAccess(GeneralFunctions.GetDBAccess(path));
                string dbName, dir;
                GeneralFunctions.GetDBNameAndDir(path, out dir, out dbName);

                return CustomFactories[customCategory].GetAllFamilies(dir, dbName, filter);

            }
            catch
            {
                return null;
            }
            finally
            {
                _Settings.ReturnToSavedDBAccess();
            }
        }



        /// <summary>
        /// Vrací všechny rexrodiny cesty.
        /// Uvažuje fyzický soubor, nikoliv kategorii
        /// </summary>
        /// <param name="path">Cesta k databázi</param>
        /// <param name="type">Kategorie</param>
        /// <returns>Seznam rexrodin</returns>
        public List<REXFamilyType> GetFamilies(string path, ECategoryType type)
        {
            try
            {
                // The path form is shared with the filtered overload, so the temporary DB access
                // swap happens there.
                return GetFilteredFamilies(path, null, type);

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací všechny rexrodiny cesty.
        /// Uvažuje fyzický soubor, nikoliv kategorii
        /// </summary>
        /// <param name="path">Cesta k databázi</param>
        /// <param name="customCategory">Kategorie</param>
        /// <returns>Seznam rexrodin</returns>
        public List<REXFamilyType> GetFamilies(string path,  string customCategory)
        {
            try
            {
                return GetFilteredFamilies(path, null, customCategory);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Získá instanci rexfamilytype s nastavenými parametry pro třídu prvku.
        /// </summary>
        /// <param name="el">EEelementType</param>
        /// <param name="mat">EMaterial</param>
        /// <param name="type">Kategorie</param>
        /// <returns>Instance REXFamilyType nebo null</returns>
        public REXFamilyType GetFamilyTemplate(EElementType el, EMaterial mat, ECategoryType type)
        {
            try
            {
                return GetFactory(type).GetFamilyTemplate(el, mat);
            }
            catch
            {
                return null;
            }
        }
                
        /// <summary>
        /// Vrací REXFamiletyType příslušející danému aliasu.
        /// </summary>
        /// <param name="alias">Název rodiny v popisu rexdb a nikoliv rexrodiny!</param>
        public REXFamilyType GetEmptyFamilyOfAlias(EElementType el, string alias, ECategoryType type)
        {
            try
            {
                bool found;
                // found is discarded, so the factory's family is returned even when the alias was
                // not matched.
                return GetFactory(type).GetFamilyOfAlias(el, alias, out found);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací REXFamiletyType odpovídající typu element a materiálu.
        /// </summary>
        /// <param name="el">EElementType</param>
        /// <param name="mat">EMaterial</param>
        public REXFamilyType GetFamilyDefault(EElementType el, EMaterial mat, ECategoryType type, string typeName)
        {
            try
            {                
                return GetFactory(type).GetFamilyDefault(el, mat, typeName);
            }
            catch
            {
                return null;
            }   
        }        
        
        /// <summary>
        /// Vrací název typu pro nastavený alias.
        /// </summary>
        /// <param name="alias">Alias v AEC databázi</param>
        public string GetNameForAlias(string alias, ECategoryType type)
        {
            // This reads from the settings only, with no factory call, so an unknown category
            // cannot throw here the way GetFactory does.
            return _Settings.GetTypeForAlias(alias, type);            
        }
        
        /// <summary>
        /// Zkopiruje data z databazove rodiny do parametrove a vrati ji
        /// </summary>
        /// <param name="pattern">Parametrova rodina</param>
        /// <param name="assignDefault">Pokud neprubehne korektne parovani, zda pouzit default element a v radu vrati defaultni rodinu</param>
        /// <returns>SectionFamiletyType s nastavenymi hodnotami</returns>
        public REXFamilyType FindFamily(REXFamilyType pattern, List<REXFamilyType> families, bool assignDefault)
        {
            try
            {
                // The factory is chosen from the pattern's own category, so a null pattern returns
                // null through the catch.
                return GetFactory(pattern.CategoryType).FindFamily(pattern, families, assignDefault);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Vráti požadovanú vlastnosť databázy.
        /// </summary>
        /// <param name="type">Kategorie produktu</param>
        /// <param name="dir">Adresář</param>
        /// <param name="dbName">Nazev databaze</param>
        /// <param name="name">Nazev parametru na pozaduje seznam</param>
        public virtual object GetDbProperty(ECategoryType type, string dir, string dbName, string name)
        {
            try
            {
                return GetFactory(type).GetProperty(dir, dbName, name);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adresář z nastavení
        /// </summary>
        /// <param name="category">Enum kategorie profilu</param>
        /// <returns>Cesta do adresáře s nastavenou kategorii</returns>
        public string GetDatabaseDirectory(ECategoryType category)
        {
            // The enum is converted to the settings' category key before the directory is looked
            // up.
            return  _Settings.GetDatabaseDirectory(GeneralFunctions.GetCategory(category));
        }

        public string GetUserDatabaseDirectory(ECategoryType category)
        {
            // The same user directory is returned for every category. The category argument does
            // not affect the result.
            return _Settings.GetUserDatabaseDirectory();
        }

        /// <summary>
        /// Databázová cesta  z nastavení
        /// </summary>
        /// <param name="category">Enum kategorie profilu</param>
        /// <returns>Databázová cesta</returns>
        public string GetDatabasePath(ECategoryType category, string dbname)
        {                        
            // The database path is built from the category's configured directory and the given
            // database name.
            return  _Settings.GetDatabasePath(GeneralFunctions.GetCategory(category), dbname);
        }        
                
        /// <summary>
        /// Ukončí přístup k databázím 
        /// </summary>
        public void Close()
        {
            try
            {
                // Only the built-in factories are closed. Any exception from these calls is
                // swallowed.
                SectionFactory.Close();
                ParamSectionFactory.Close();
                MaterialFactory.Close();

                RebarBarTypeFactory.Close();
                RebarShapeFactory.Close();

                RebarFactory.Close();

                BoltClassFactory.Close();
                BoltFactory.Close();                                
            }
            catch
            {
            }
        }
        #endregion
        #region Family Definition
        /// <summary>
        /// Vrací profilový profil během rozpoznání požadovaného profilu
        /// </summary>
        /// <param name="elementType">Požadovaný prvek</param>
        /// <param name="mat">Požadovaný materiál</param>
        /// <param name="name">ALIAS DATABÁZE</param>
        /// <param name="dbName">Jméno DATABÁZE, pokud je prázdný je nutne prohledat vše</param>
        /// <param name="directory">Adresář DATABÁZE</param>
        /// <returns>REXFamilyType_DBSection</returns>
        public REXFamilyType_DBSection GetFamilyDBSection(EElementType elementType, EMaterial mat, string name, string dbName, string directory)
        {
            bool found;
            var fam = GetFamily<REXFamilyType_DBSection>(elementType, mat, name, dbName, directory, ECategoryType.SECTION_DB, out found);
            // A family returned without found set is discarded, so callers see null, never a
            // half-resolved family.
            if (found) return fam;
            return null;
        }

        /// <summary>
        /// Vrací profilový profil během rozpoznání požadovaného profilu
        /// </summary>
        /// <param name="elementType">Požadovaný prvek</param>
        /// <param name="mat">Požadovaný materiál</param>
        /// <param name="name">ALIAS DATABÁZE</param>
        /// <param name="directory">Adresář DATABÁZE</param>
        /// <returns>REXFamilyType_DBSection</returns>
        public REXFamilyType_DBSection GetFamilyDBSection(EElementType elementType, EMaterial mat, string name, string directory)
        {
            // An empty database name makes GetFamily<T> search by alias across all databases in
            // the directory.
            return GetFamilyDBSection(elementType, mat, name, "", directory);
        }

        /// <summary>
        /// Vrací profilový profil během rozpoznání požadovaného profilu
        /// </summary>
        /// <param name="elementType">Požadovaný prvek</param>
        /// <param name="mat">Požadovaný materiál</param>
        /// <param name="name">ALIAS DATABÁZE</param>
        /// <returns>REXFamilyType_DBSection</returns>
        public REXFamilyType_DBSection GetFamilyDBSection(EElementType elementType, EMaterial mat, string name)
        {
            // User databases are tried first when they are supported. Their result wins whenever
            // it is non-null, and only otherwise is the configured library searched.
            if (Settings.SupportUserDatabases)
            {
                var res = GetFamilyDBSection(elementType, mat, name, GetUserDatabaseDirectory(ECategoryType.SECTION_DB));
                if (res != null) return res;
            }

            return GetFamilyDBSection(elementType, mat, name, GetDatabaseDirectory(ECategoryType.SECTION_DB));
        }

        /// <summary>
        /// Vrací profilový profil na základě požadované parametrů
        /// </summary>
        /// <param name="elementType">Požadovaný prvek</param>        
        /// <param name="mat">Požadovaný materiál</param>
        /// <param name="name">Název profilu</param>
        /// <param name="dim1">K dimenzi 1; ekvivalent v prglamu R plocha profilu v cm2</param>
        /// <param name="dim2">K dimenzi 2; ekvivalent v prglamu R moment setrvačnosti X v cm4</param>
        /// <param name="dim3">K dimenzi 3; ekvivalent v prglamu R moment setrvačnosti Y v cm4</param>        
        /// <param name="dbName">Jméno DATABÁZE, pokud je prázdný je nutne prohledat vše</param>
        /// <param name="directory">Adresář DATABÁZE</param>
        /// <returns>REXFamilyType_DBSection</returns>
        public REXFamilyType_DBSection GetFamilyDBSection(EElementType elementType, EMaterial mat, string name, double dim1, double dim2, double dim3, string dbName, string directory)
        {
            // This builds a description from name and the three dimensions. The factory matches on
            // these values instead of resolving an alias.
            REXSectionDBDescription desc = new REXSectionDBDescription();
            desc.Directory = directory;
            desc.Description.DIM1 = dim1;
            desc.Description.DIM2 = dim2;
            desc.Description.DIM3 = dim3;
            desc.Description.NAME = name;
            desc.DBName = dbName;
            // A result of a different family type comes back as null because of the as cast.
            return GetFamily(desc, elementType, mat, ECategoryType.SECTION_DB) as REXFamilyType_DBSection;
        }
                        
        /// <summary>
        /// Vrací materiál odpovídající požadovanému
        /// </summary>        
        /// <param name="name">Název materiálu</param>
        /// <param name="dbName">Jméno db. Pokud je prázdné nebude se filtrovat v db</param>
        /// <param name="directory">Adresář</param>
        /// <returns>REXFamilyType_Material</returns>
        public REXFamilyType_Material GetFamilyMaterial(string name, string dbName, string directory)
        {
            REXMaterialDBDescription desc = new REXMaterialDBDescription();
            desc.Directory = directory;
            desc.Description.NAME = name;
            desc.DBName = dbName;
            REXFamilyType obj = null;
            // A direct name lookup is tried only when a database name is given. Without one, the
            // search falls straight to the alias search below.
            if (!string.IsNullOrEmpty(dbName))
            {
                obj = GetFamily(desc, EElementType.UNKNOWN, EMaterial.UNKNOWN, ECategoryType.MATERIAL);
            }
            // If the direct lookup finds nothing, the alias search is the fallback, using the same
            // name, database and directory.
            if (obj != null)
            {
                return obj as REXFamilyType_Material;
            }
            else
            {
                bool found;
                var fam = GetFamily<REXFamilyType_Material>(EElementType.UNKNOWN, EMaterial.UNKNOWN, name, dbName, directory, ECategoryType.MATERIAL, out found);
                if (found)
                    return fam;
                return null;
            }
        }

        /// <summary>
        /// Vrací materiál odpovídající požadovanému
        /// </summary>        
        /// <param name="name">Název materiálu</param>        
        /// <param name="directory">Adresář</param>
        /// <returns>REXFamilyType_Material</returns>
        public REXFamilyType_Material GetFamilyMaterial(string name, string directory)
        {
            return GetFamilyMaterial(name, "", directory);
        }

        /// <summary>
        /// Vrací materiál odpovídající požadovanému
        /// </summary>        
        /// <param name="name">Název materiálu</param>        
        /// <returns>REXFamilyType_Material</returns>
        public REXFamilyType_Material GetFamilyMaterial(string name)
        {
            // The user directory is searched first, then the configured library, the same order as
            // for sections.
            if (Settings.SupportUserDatabases)
            {
                var res = GetFamilyMaterial(name, GetUserDatabaseDirectory(ECategoryType.MATERIAL));
                if (res != null) return res;
            }

            return GetFamilyMaterial(name, GetDatabaseDirectory(ECategoryType.MATERIAL));
        }      
        
        /// <summary>
        /// Vrací typy sortamentu
        /// </summary>
        /// <param name="steel">Ocel</param>
        /// <param name="barsize">BarSize v databázi</param>
        /// <param name="dbName">Jméno DATABÁZE, pokud je prázdný je nutne prohledat vše</param>
        /// <param name="directory">Adresář</param>
        /// <returns>REXFamilyType_RebarBarType</returns>
        public REXFamilyType_RebarBarType GetFamilyRebarType(string steel, string barsize, string dbName, string directory)
        {
            REXRebarBarTypeDescription desc = new REXRebarBarTypeDescription();
            desc.BarSize = barsize;
            desc.Steel = steel;
            desc.Directory = directory;
            desc.DBName = dbName;
            // A lookup failure or a non-bar-type result both come back as null.
            var dbs = GetFamily(desc, EElementType.UNKNOWN, EMaterial.UNKNOWN, ECategoryType.REBAR_BARTYPE) as REXFamilyType_RebarBarType;

            if (dbs != null)
                return dbs;            
            return null;
        }

        /// <summary>
        /// Vrací typy rebarshape
        /// </summary>
        /// <param name="code">Code v databázi</param>
        /// <param name="dbName">Jméno DATABÁZE, pokud je prázdný je nutne prohledat vše</param>
        /// <returns>REXFamilyType_RebarShape</returns>
        public REXFamilyType_RebarShape GetFamilyRebarShape(string code, bool stirrup, string dbName)
        {

            // Only a description is built here: no database is read and no shape is checked for
            // existence. The shape is resolved later from Code in the database named here.
            return new REXFamilyType_RebarShape() { Parameters = { Code = code, DBName = dbName, Stirrup = stirrup } };

        }

        /// <summary>
        /// Vraci rebarhook
        /// </summary>
        /// <param name="angle">Úhel (EHookAngles)</param>
        /// <param name="stirrup">První parametr - HOOK (stream)</param>
        /// <param name="seismic">Druhá parametr - SEISMIC (stream)</param>
        /// <returns>REXFamilyType_RebarHook</returns>
        public REXFamilyType_RebarHook GetFamilyRebarHook(EHookAngles angle, bool stirrup, bool seismic)
        {

            // Only a description is built. The hook is identified purely by angle, stirrup and
            // seismic flags.
            return new REXFamilyType_RebarHook() { Parameters = { Angle = angle, Stirrup = stirrup, Seismic = seismic } };

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName)
        {
            // Overloads without a shape name pass an empty shape and true as the last argument.
            // Overloads without closedShape pass false, meaning an open bar.
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName,"", false, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName)
        {
            // A null normal is passed when the caller gives none. The factory then works without
            // an explicit plane normal.
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", false, true);

        }
        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName)
        {
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", false, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", false, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", closedShape, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", closedShape, true);

        }
        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName,"", closedShape, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, "", closedShape, true);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="insertPt">Bod vložení výztuže</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="diameter">Průměr kruhové výztuže</param>
        /// <param name="lapSplice">Velikost přesahu</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRoundRebar(REXxyz insertPt,  REXxyz normal, double diameter, double lapSplice, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
        {
            // Round and spiral bars skip the contour and shape lookup. Their geometry comes only
            // from the insertion point, normal and dimensions.
            return RebarFactory.GetRoundRebar(insertPt, normal, diameter, lapSplice, barType, stirrup, hookStart, hookEnd);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="insertPt">Bod vložení výztuže</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="diameter">Průměr spirály</param>
        /// <param name="height">Výška spirály</param>
        /// <param name="pitch">Roztečeč závitů</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetSpiralRebar(REXxyz insertPt, REXxyz normal, double diameter, double height, double pitch, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd)
        {
            return RebarFactory.GetSpiralRebar(insertPt, normal, diameter, height, pitch, barType, stirrup, hookStart, hookEnd);

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape)
        {
            // The last argument is true only when a shape name is given, so an empty or null shape
            // behaves differently from the shape-less overloads, which always pass true.
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape,false, !string.IsNullOrEmpty(shape));
        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>        
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape, false, !string.IsNullOrEmpty(shape));
        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape)
        {
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape, false, !string.IsNullOrEmpty(shape));
        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape, false, !string.IsNullOrEmpty(shape));
        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape, bool closedShape)
        {
            // This is the full form for a point list. Every shorter List<REXxyz> overload forwards
            // here with a default for one or more of normal, shape or closedShape.
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape, closedShape, !string.IsNullOrEmpty(shape));

        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>        
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(List<REXxyz> contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape, closedShape, !string.IsNullOrEmpty(shape));
        }
        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="normal">Normálový vektor výztuže</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXxyz normal, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape, bool closedShape)
        {
            // This is the full form for Contour_3D, with the same defaults rule as the point-list
            // overloads.
            return RebarFactory.GetRebar(contour3D, normal, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape,closedShape, !string.IsNullOrEmpty(shape));
            
        }

        /// <summary>
        /// Vraci rebar na základě vstupních parametrů
        /// </summary>
        /// <param name="contour">Triviální kontur výztuže v lokálním 2D souřadném systému</param>
        /// <param name="barType">Typ výztuže (průměr, stav, apod.)</param>
        /// <param name="stirrup">Vlastnost BOOL streamu FamilyParameters definující typ výztuže (oblouková/třmínková)</param>
        /// <param name="hookStart">Typ háku na počátku výztuže</param>
        /// <param name="hookEnd">Typ háku na konci výztuže</param>
        /// <param name="dbShapeName">Název rexdb tvaru, v nemž se bude hledat tvar se zadaným kódem (Code)</param>
        /// <param name="shape">Tvar z rexdb</param>
        /// <param name="closedShape">Identifikace zda se jedná o uzavřenou výztuž, tj. spojitou, a to od prvního bodu po bod poslední</param>
        /// <returns>REXFamilyType_Rebar</returns>
        public REXFamilyType_Rebar GetRebar(Contour_3D contour3D, REXFamilyType_RebarBarType barType, bool stirrup, REXFamilyType_RebarHook hookStart, REXFamilyType_RebarHook hookEnd, string dbShapeName, string shape, bool closedShape)
        {
            return RebarFactory.GetRebar(contour3D, null, null, barType, stirrup, hookStart, hookEnd, dbShapeName, shape,closedShape, !string.IsNullOrEmpty(shape));
            
        }
        #endregion
        #region Custom Implementation
        #region INCOMPLETE
        /// <summary>
        /// Registruje custom factory, které se odkazuji na odpovídající rexrodiny
        /// </summary>
        /// <param name="name">Jméno použité kategorie</param>
        /// <param name="parametersFilePath">Cesta k souboru s definici parametrů a prvků</param>
        public bool RegisterCustomFactory<T_REXFamilyType, T_REXDescription>(string name, string parametersFilePath)
            where T_REXFamilyType : new()
            where T_REXDescription : new()
        {            
            bool res = false;
            // Registration needs three things: a name unknown to the settings as a built-in
            // category, a name not already registered, and an existing parameters file. Otherwise
            // nothing is loaded or added.
            if (_Settings.GetCategory(name) == ECategoryType.UNKNOWN && !CustomFactories.ContainsKey(name) && File.Exists(parametersFilePath))
            {
                // The custom parameter definitions are loaded into the shared settings before the
                // factory is created, because the factory is built from those settings under the
                // same name.
                _Settings.LoadCustomParametersFile(name, parametersFilePath);
                REXCustomFactory<T_REXFamilyType, T_REXDescription> factory = new REXCustomFactory<T_REXFamilyType, T_REXDescription>(name, _Settings);
                CustomFactories.Add(name, factory);                
                res = true;
            }
            // True only when the category was registered by this call.
            return res;
        }
        #endregion
        #endregion
        #region Methods from MapConverter
        
        /// <summary>
        /// This maps each built-in category to its single factory instance. Any other value,
        /// including custom categories, throws ExceptionContentGenerator. The public wrappers catch
        /// that and return null.
        /// </summary>
        private REXFamilyFactory GetFactory(ECategoryType type)
        {
            switch (type)
            {
                case ECategoryType.SECTION_PARAM:                    
                    return this.ParamSectionFactory;                    
                case ECategoryType.SECTION_DB:
                    return this.SectionFactory;                    
                case ECategoryType.MATERIAL:
                    return MaterialFactory;                    
                case ECategoryType.REBAR_BARTYPE:
                    return RebarBarTypeFactory;                    
                case ECategoryType.REBAR_SHAPE:
                    return RebarShapeFactory;                    
                case ECategoryType.BOLT:
                    return BoltFactory;                    
                case ECategoryType.BOLT_CLASS:
                    return BoltClassFactory;                    
                default:
                    // Custom categories never reach this switch. Their factories live in
                    // CustomFactories and are selected by name.
                    throw new ExceptionContentGenerator(@"Selected category isn't supported by current version of ContentGenerator");                    
            }            
        }
        
        private T GetFamily<T>(EElementType elementType, EMaterial mat, string name, string dbname, string directory, ECategoryType category, out bool found)
        {            
            // An empty or null database name selects the alias-only branch. Callers pass "" to
            // mean "search every database in the directory".
            bool namepartNull = string.IsNullOrEmpty(dbname);
            List<REXFamilyType> fams = new List<REXFamilyType>();

            //Uložení MultiSearch, protože v některých metodách není možné zjistit, o které rexrodiny se jedná (zda je to právě hledaná)
            found = false;
            bool mSearchCopy;

            List<REXDBDescription> descFamily;
            try
            {
                if (namepartNull)
                {
                    var tempFam = GetFactory(category).GetFamilyOfAlias(elementType, name, out found);
                    // An empty database name means the search goes by alias alone. If the alias is
                    // unknown, the method returns default(T), and found carries the factory's
                    // answer.
                    if (tempFam == null || !found) return default(T);
                    fams.Add(tempFam);
                }
                else
                {
                    // Exceptions from the alias lookup are swallowed. In that case fams stays
                    // empty and the next check returns default(T).
                    fams = GetFactory(category).GetFamiliesOfAlias(elementType, name, out found);                                                            
                }
            }
            catch { }

            // found can be true at this point even when nothing follows from it. It is set
            // definitively only at the end of the method.
            if (fams.Count == 0) return default(T);                                                      
                       
            // MultiSearch is switched off for this lookup so that each directory search stops at
            // the first database that yields a description. The caller's setting is put back right
            // after the search.
            mSearchCopy = _Settings.MultiSearch;
            // With MultiSearch off, GetDBList(obj, type, directories) returns as soon as one
            // directory gives results. Only the first description is used below, so searching on
            // would not change the outcome.
            _Settings.MultiSearch = false;
            descFamily = null;
            if (!namepartNull)
            {
                foreach (var f in fams)
                {
                    // With a database name given, the alias can match several families. They are
                    // tried in the order the factory returned them, and the first one described in
                    // that database wins.
                    descFamily = GetDBList(f, new List<string>() { dbname }, directory, category);
                    if (descFamily != null && descFamily.Count > 0)
                        break;
                }
            }
            else
            {
                // With no database name, the alias resolved to exactly one family, so only that
                // family is searched in the directory.
                descFamily = GetDBList(fams[0], directory, category);
            }
            // The saved MultiSearch value is restored before the family is fetched. No path
            // between the save and this restore returns early, so the setting is always put back.
            _Settings.MultiSearch = mSearchCopy;            
            if (descFamily != null && descFamily.Count > 0)
            {
                // Only the first matching description is turned into a family. If the factory
                // returns some other family type, the cast to T throws here, because this part is
                // outside the try block.
                T fam = (T)(object)GetFamily(descFamily[0], elementType, mat, category);
                found = true;                
                return fam;
            }            
            found = false;           
            return default(T);
        }
        
        #region IMapConverter Members

        REXFamilyType IMapConverter.GetMapElement(object elem, ECategoryType type)
        {
                        
            try
            {
                // Null or non-family elements give null, not an exception.
                if (elem == null) return null;
                REXFamilyType fam = elem as REXFamilyType;
                if (fam != null)
                {
                    // Map lookups are delegated to the factory of the given category. An
                    // unsupported category ends as null through the catch.
                    return GetFactory(type).GetMapElement(fam);
                    
                }                
            }            
            catch 
            { 
            }
            return null;
        }
        
        /// <summary>
        /// Nastaví element do mapovací
        /// </summary>
        void IMapConverter.SetMapElement(bool user, object elem, REXFamilyType fam, ECategoryType type)
        {
            try
            {
                // Null or non-family elements are ignored without error.
                if (elem == null) return;
                REXFamilyType in_fam = elem as REXFamilyType;
                if (in_fam != null)
                {
                    // user selects whether the pairing is stored in the user mapping or in the
                    // global mapping.
                    GetFactory(type).SetMapElement(user, in_fam, fam);

                }
                else
                {
                    return;                    
                }

            }
            catch
            {                
            }
        }

        REXFamilyType IMapConverter.GetFamilyForMap(object elem, ECategoryType type)
        {            
            // The element itself is the family. Anything that is not a REXFamilyType yields null.
            return elem as REXFamilyType;
        }

        /// <summary>
        /// Načte uživatelský soubor, pokud ještě nebyla načtena
        /// </summary>
        void IMapConverter.LoadUserMap(string path)
        {
            // Loading from path is handled by the settings, which also hold the user map state.
            _Settings.LoadUser(path);
        }
               
        /// <summary>
        /// Ignoruje mapy a provede reinicializaci parsovacích souborů
        /// </summary>
        void IMapConverter.ReloadGlobalMap()
        {
            // This only resets the global map in the settings. Nothing is written to disk here.
            _Settings.ResetGlobalMap();
        }

        /// <summary>
        /// Nastaví uživatelský soubor na nenačtený stav
        /// </summary>
        void IMapConverter.ResetUserMap()
        {
            _Settings.ResetUserMap();
        }

        /// <summary>
        /// Uloží mapovací soubor od uživatele.
        /// </summary>
        /// <param name="path"></param>
        void IMapConverter.SaveUserMap(string path)
        {
            // The user mapping is written to the given path. The global mapping is saved
            // separately through SaveGlobalMap.
            _Settings.SaveUser(path);
        }

        /// <summary>
        /// Uloží aktuální databázový mapovací soubor
        /// </summary>
        void IMapConverter.SaveGlobalMap()
        {
            _Settings.SaveGlobal();
        }

        /// <summary>
        /// Vrací označení pro labely (místo, tloušťku, ...
        /// </summary>
        /// <param name="cat"></param>
        /// <returns></returns>
        List<REXFamilyType_Label> IMapConverter.GetLabels(ECategoryType cat)
        {
            // Unlike the other map members, this has no try block, so an unsupported category
            // throws to the caller.
            REXFamilyFactory fac = GetFactory(cat);
            return (fac != null ? fac.Labels : null);
        }
        #endregion
        #endregion

    }
    #endregion
}

using System.Collections.Generic;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Map
{
    /// <summary>
    /// The alias map operations a converter offers its content mapper: the family mapped to an
    /// element, storing a mapping in the user or global map, and the map files.
    /// </summary>
    public interface IMapConverter
    {
        REXFamilyType GetMapElement(object elem, ECategoryType type);
        void SetMapElement(bool user, object elem, REXFamilyType fam, ECategoryType type);
        REXFamilyType GetFamilyForMap(object elem, ECategoryType type);
        void LoadUserMap(string path);
        void ReloadGlobalMap();
        void ResetUserMap();
        void SaveUserMap(string path);
        void SaveGlobalMap();
        List<REXFamilyType_Label> GetLabels(ECategoryType type);
    }
}

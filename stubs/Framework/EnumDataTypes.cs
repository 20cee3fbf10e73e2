// Framework replacement (stubs/): stands in for the maker's REX.Common.ADO data type list.
namespace REX.Common.ADO
{
    public enum EnumDataTypes
    {
        eString,
        eInt,
        eDbl
    }
}

// Framework replacement (stubs/): the maker's REX.Foundation.GlobalResources namespace, which the
// rebar-shape factory imports. The library calls nothing of it, so it holds no members; the
// localized words come from the settings (RvtConversionSettings.GetGeneralResource).
namespace REX.Foundation.GlobalResources
{
    public static class GlobalResource
    {
    }
}

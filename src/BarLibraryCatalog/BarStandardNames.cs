/*
 * Defines string constants: six bar library standard identifiers that share one prefix, and two
 * profile names.
 */
namespace BarLibraryCatalog
{
    internal class BarStandardNames
    {

        public const string NfStandard = "barlib7_nf";
        public const string NsStandard = "barlib7_ns";
        public const string IsoStandard = "barlib7_iso";
        public const string BsStandard = "barlib7_bs";
        public const string AciStandard = "barlib7_aci";
        public const string SabsStandard = "barlib7_sabs";

        /// <summary>
        /// Profile names do not use the prefix shared by the standard identifiers above.
        /// </summary>
        public const string AiscProFile = "Aiscpro";
        public const string Aisc2ProFile = "Aisc2Pro";
    }
}

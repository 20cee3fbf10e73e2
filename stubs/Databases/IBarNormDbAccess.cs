// Database engine replacement (stubs/): stands in for the bar-norm database engine's interface.
// Indexes count from 0: steel i, diameter j of that steel, hook angle k of the norm.
namespace ROBarNormDbLib
{
    public interface IBarNormDbAccess
    {
        /// <summary>
        /// Reads the norm at the full path; later reads answer from it.
        /// </summary>
        void Load(string path);

        int SteelSize();

        int Steel_DiamSize(int steel);

        string GetSteel(int steel);

        /// <summary>
        /// The bar size name.
        /// </summary>
        string GetSteelDiam_Name(int steel, int diam);

        /// <summary>
        /// 1 when lengths are in mm, mass in kg/m and stress in MPa; otherwise in, lb/ft and psi.
        /// </summary>
        int IsMetric();

        /// <summary>
        /// 1 for a plain bar, 0 for a ribbed one.
        /// </summary>
        int GetSteelDiam_IsPlain(int steel, int diam);

        double GetSteelDiam_Mass(int steel, int diam);

        double GetSteelDiam_Stress(int steel, int diam);

        /// <summary>
        /// 1 switches the hook-length reads to the seismic values, 0 back.
        /// </summary>
        void SetIsSeismic(int seismic);

        /// <summary>
        /// 1 switches the bend, hook-bend and hook-length reads to the stirrup values, 0 back.
        /// </summary>
        void SetIsStirrup(int stirrup);

        double GetSteelDiam(int steel, int diam);

        double GetSteelDiam_HookBendDiam(int steel, int diam);

        double GetSteelDiam_BendDiam(int steel, int diam);

        double GetSteelDiam_MaxLength(int steel, int diam);

        int HookAngleSize();

        /// <summary>
        /// 1 when the stored hook lengths are measured to the outside of the bend, 0 when they
        /// are the straight part.
        /// </summary>
        int GetHookLenMode();

        /// <summary>
        /// The hook angle in degrees.
        /// </summary>
        double GetHookAngle(int angle);

        double GetSteelDiam_HookLength(int steel, int diam, int angle);
    }
}

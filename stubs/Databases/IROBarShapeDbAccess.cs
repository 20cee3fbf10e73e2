// Database engine replacement (stubs/): stands in for the bar-shape catalogue's COM interface.
// The engine behind it is ROBarShapeDbAccessClass.
using System.Collections.Generic;

namespace ROBarShapeDbLib
{
    /// <summary>
    /// A bar-shape catalogue and the bars it recognises. Values are in the catalogue's working
    /// units; bars are known by the id the engine hands out.
    /// </summary>
    public interface IROBarShapeDbAccess
    {
        /// <summary>
        /// Reads the catalogue file at the path and selects it for every later call.
        /// </summary>
        void SetShapeDatabase(string path);

        int GetShapeSize();

        string GetShapeName(int index);

        string GetWorkingUnits();

        /// <summary>
        /// A new bar holding the code's default letter values.
        /// </summary>
        int CreateShapeBar(string code);

        /// <summary>
        /// A new empty bar, to be given its boundary records.
        /// </summary>
        int CreateBar();

        /// <summary>
        /// The bar's attributes: each attribute name holds a list of records, each record its
        /// parameter values by name. The same object for the whole life of the bar.
        /// </summary>
        Dictionary<string, List<Dictionary<string, object>>> GetBarData(int barId);

        /// <summary>
        /// Recognises the bar as the first code of the catalogue that fits it; above 0 when one
        /// fits.
        /// </summary>
        int SetBarShape(int barId);

        /// <summary>
        /// Recognises the bar as the given code only; above 0 when it fits.
        /// </summary>
        int SetBarShapeTo(int barId, string code);

        /// <summary>
        /// Bit 0 set when the last recognition runs the bar from its other end.
        /// </summary>
        int GetLastStatus();
    }
}

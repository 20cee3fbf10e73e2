// Framework replacement (stubs/): stands in for the maker's REX.Common wrapper of the bar-shape
// catalogue. It finds the catalogue files and forwards every call to the engine.
using System;
using System.IO;
using ROBarShapeDbLib;

namespace REX.Common.DbShape.InvokeProxy
{
    public class ROBarShapeDbAccess : REXCOMProxyClass<IROBarShapeDbAccess>
    {
        /// <summary>
        /// The folder the catalogue files are read from: by default the folder data beside the
        /// stubs assembly (where it was loaded from, also when the runner shadow-copies it).
        /// </summary>
        public static string CatalogueDirectory { get; set; } = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ROBarShapeDbAccess).Assembly.CodeBase).LocalPath), "data");

        public ROBarShapeDbAccess()
            : base(new ROBarShapeDbAccessClass())
        {
        }

        /// <summary>
        /// Selects the catalogue file of that name (name and extension, no folder) in
        /// CatalogueDirectory.
        /// </summary>
        public void SetShapeDatabase(string fileName)
        {
            Object.SetShapeDatabase(Path.Combine(CatalogueDirectory, fileName));
        }

        public int GetShapeSize()
        {
            return Object.GetShapeSize();
        }

        public string GetShapeName(int index)
        {
            return Object.GetShapeName(index);
        }

        public string GetWorkingUnits()
        {
            return Object.GetWorkingUnits();
        }

        public int CreateShapeBar(string code)
        {
            return Object.CreateShapeBar(code);
        }

        public int CreateBar()
        {
            return Object.CreateBar();
        }

        public ROBarEditor CreateBarEditor()
        {
            return new ROBarEditor(Object);
        }

        public int SetBarShape(int barId)
        {
            return Object.SetBarShape(barId);
        }

        public int SetBarShapeTo(int barId, string code)
        {
            return Object.SetBarShapeTo(barId, code);
        }

        public int GetLastStatus()
        {
            return Object.GetLastStatus();
        }
    }
}

// Database engine replacement (stubs/): the one plain format every catalogue database is read
// from, by the DbRoot engine (IDbRootLib) and by the ADO table reader (REX.Common.ADO) alike.
//
//   <Database>
//     <Table name="MATERIALS">
//       <Field name="NAME" type="string"/>      types: string, int, double, bool
//       <Field name="E" type="double"/>
//       <Row NAME="S235" E="210000"/>           a missing attribute is a NULL cell
//     </Table>
//   </Database>
//
// Numbers use a decimal point.
using System;
using System.Data;
using System.Globalization;
using System.Xml.Linq;

namespace REX.Common.Databases
{
    internal static class CatalogueFile
    {
        /// <summary>
        /// One DataTable per table, with typed columns in field order.
        /// </summary>
        public static DataSet Read(string path)
        {
            DataSet set = new DataSet();
            foreach (XElement xtable in XDocument.Load(path).Root.Elements("Table"))
            {
                DataTable table = set.Tables.Add((string)xtable.Attribute("name"));
                foreach (XElement field in xtable.Elements("Field"))
                {
                    table.Columns.Add((string)field.Attribute("name"), GetType((string)field.Attribute("type")));
                }
                foreach (XElement xrow in xtable.Elements("Row"))
                {
                    DataRow row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        XAttribute cell = xrow.Attribute(column.ColumnName);
                        row[column] = cell != null ? Convert.ChangeType(cell.Value, column.DataType, CultureInfo.InvariantCulture) : DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
            }
            return set;
        }

        private static Type GetType(string name)
        {
            switch (name)
            {
                case "int":
                    return typeof(int);
                case "double":
                    return typeof(double);
                case "bool":
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }
    }
}

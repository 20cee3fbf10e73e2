// Database engine replacement (stubs/): stands in for the DbRoot COM database engine (IDbRootLib).
// A database is a catalogue file in the plain format of CatalogueFile.cs; tables are read by name,
// rows and fields by index or name.
using System;
using System.Data;
using REX.Common.Databases;

namespace IDbRootLib
{
    public interface IDbDatabase
    {
        /// <summary>
        /// The table's field list (an IDbTableDescr), or null when there is no such table.
        /// </summary>
        object TableDescrByName(string name);

        /// <summary>
        /// The table's rows, or null when there is no such table.
        /// </summary>
        DbTableData TableDataByName(string name);
    }

    public interface IDbTableDescr
    {
        int FieldsCount { get; }
        IDbFieldDescr FieldByIndex(int index);
    }

    public interface IDbFieldDescr
    {
        string Name { get; }
    }

    public interface IDbTableRow
    {
        int FieldsCount { get; }
        IDbFieldValue FieldByIndex(int index);
        IDbFieldValue FieldByName(string name);
    }

    public interface IDbFieldValue
    {
        /// <summary>
        /// The cell's value; null for a NULL cell.
        /// </summary>
        object Value { get; }
    }

    public class DbDatabase : IDbDatabase
    {
        private DataSet _Tables;

        /// <summary>
        /// Reads the database file; false when it cannot be read.
        /// </summary>
        public bool Open(string path)
        {
            try
            {
                _Tables = CatalogueFile.Read(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public object TableDescrByName(string name)
        {
            DataTable table = _Tables.Tables[name];
            return table != null ? new DbTableDescr(table) : null;
        }

        public DbTableData TableDataByName(string name)
        {
            DataTable table = _Tables.Tables[name];
            return table != null ? new DbTableData(table) : null;
        }
    }

    public class DbTableData
    {
        private DataTable _Table;

        internal DbTableData(DataTable table)
        {
            _Table = table;
        }

        public int RowsCount
        {
            get { return _Table.Rows.Count; }
        }

        public IDbTableRow Row(int index)
        {
            return new DbTableRow(_Table.Rows[index]);
        }
    }

    internal class DbTableDescr : IDbTableDescr
    {
        private DataTable _Table;

        public DbTableDescr(DataTable table)
        {
            _Table = table;
        }

        public int FieldsCount
        {
            get { return _Table.Columns.Count; }
        }

        public IDbFieldDescr FieldByIndex(int index)
        {
            return new DbFieldDescr(_Table.Columns[index].ColumnName);
        }
    }

    internal class DbFieldDescr : IDbFieldDescr
    {
        public DbFieldDescr(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    internal class DbTableRow : IDbTableRow
    {
        private DataRow _Row;

        public DbTableRow(DataRow row)
        {
            _Row = row;
        }

        public int FieldsCount
        {
            get { return _Row.Table.Columns.Count; }
        }

        public IDbFieldValue FieldByIndex(int index)
        {
            return new DbFieldValue(_Row[index]);
        }

        public IDbFieldValue FieldByName(string name)
        {
            return new DbFieldValue(_Row[name]);
        }
    }

    internal class DbFieldValue : IDbFieldValue
    {
        public DbFieldValue(object value)
        {
            Value = value is DBNull ? null : value;
        }

        public object Value { get; private set; }
    }
}

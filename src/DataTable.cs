using System;
using System.Collections.Generic;


public class DataRow : Dictionary<string, object>
{
    public DataRow()
    {
    }
    /// <summary>
    /// An absent column reads as null, the same as a stored null. Setting adds the column or
    /// replaces its value.
    /// </summary>
    public new object this[string column]
    {
        get
        {
            if (ContainsKey(column))
            {
                return base[column];
            }
            return null;
        }
        set
        {
            if (ContainsKey(column))
            {
                base[column] = value;
            }
            else
            {
                Add(column, value);
            }
        }
    }
}

/// <summary>
///  A class to represent table rows;
/// </summary>
public class DataTable
{
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    /// <summary>
    ///  The columns in the table
    /// </summary>
    public List<string> Columns { get; set; }

    /// <summary>
    ///  The underlying rows in the table
    /// </summary>
    public List<DataRow> Rows { get; set; }

    /// <summary>
    ///  Returns a row at a given index
    /// </summary>
    /// <param name="row"></param>
    /// <returns></returns>
    public DataRow this[Int32 row]
    {
        get
        {
            // An index outside Rows throws ArgumentOutOfRangeException.
            return Rows[row];
        }
    }

    /// <summary>
    ///  Adds a row to the data table object.
    /// </summary>
    /// <param name="values"></param>
    public void AddRow(object[] values)
    {
        // Values are matched to columns by position. If a column name repeats, the later value
        // overwrites the earlier one. A null array throws here.
        if (values.Length != Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");

        var row = new DataRow();
        for (var i = 0; i < values.Length; i++)
            row[Columns[i]] = values[i];

        Rows.Add(row);
    }
}

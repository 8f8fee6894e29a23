/*
 * Collects the ordered column names of one named index, together with whether any of its rows
 * marked it as primary, unique or auto-increment. It renders the column list for both PRIMARY KEY
 * and CREATE INDEX clauses.
 */
using System.Collections.Generic;

public class SQLIndex
{
    private string              _sName;
    private List<string>        _sIndexColumns = new List<string>();
    private bool                _ePrimaryKey = false;
    private bool                _eUnique = false;
    private bool                _eAutoIncrement = false;

    public SQLIndex(string sName, string sColumnName, bool ePrimaryKey, bool eUnique, bool eAutoIncrement)
    {
        _sName = sName;
        addIndexColumn(sColumnName, ePrimaryKey, eUnique, eAutoIncrement);
    }

    public string sName()
    {
        return _sName;
    }

    public bool ePrimaryKey()
    {
        return _ePrimaryKey; 
    }

    public bool eUnique()
    {
        return _eUnique;
    }

    public bool eAutoIncrement()
    {
        return _eAutoIncrement;
    }

    public string addIndexColumn(string sColumnName, bool ePrimaryKey, bool eUnique, bool eAutoIncrement)
    {
        // Columns are kept in the order they arrive, and duplicates are not removed.
        _sIndexColumns.Add(sColumnName);
        // The flags only ever turn on: a single row marked primary makes the whole index primary.
        _ePrimaryKey    |= ePrimaryKey;
        _eUnique        |= eUnique;
        _eAutoIncrement |= eAutoIncrement;
        return sColumnName;
    }

    public int iIndexColumns()
    {
        return _sIndexColumns.Count;
    }

    public string sSQLColumnList()
    {
        string sSQL = "(";
            for (int i = 0; i < _sIndexColumns.Count ; i++ )
            {
                if (i > 0) sSQL += ", ";
                // Example: columns A and B give ("A", "B"), with each name quoted and embedded
                // quotes doubled.
                sSQL += QuoteName(_sIndexColumns[i]);
            }
        sSQL += ")";
        return sSQL;

   }

    private static string QuoteName(string sName)
    {
        return "\"" + sName.Replace("\"", "\"\"") + "\"";
    }
}

/*
 * Holds one table's columns and indexes in the order they were added, and finds them by exact,
 * case-sensitive name. Columns must be added before indexes, because a new index reads its first
 * column's auto-increment flag when it is created.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

public class SQLTable
{
    private string              _sName;
    private string              _sDescription;
    private DateTime            _sCreated;
    private DateTime            _sModified;
    private List<SQLColumn>     _asColumns = new List<SQLColumn>();
    private List<SQLIndex>      _asIndexes = new List<SQLIndex>();

    public SQLTable(string sName, string sDescription, DateTime sCreated, DateTime sModified)
    {
        _sName = sName;
        _sDescription = sDescription;
        _sCreated = sCreated;
        _sModified = sModified;
    }

    public SQLColumn addColumn(string sName, string sDescription, OleDbType eType, object sCharMaxLength, bool eAutoIncrement, bool eHasDefault, object sDefault, bool eIsNullable)
    {
        SQLColumn sColumn = new SQLColumn(sName,sDescription,eType,sCharMaxLength,eAutoIncrement,eHasDefault,sDefault,eIsNullable);
        _asColumns.Add(sColumn);
        return sColumn;
    }

    public SQLIndex addIndex(string sIndexName, string sColumnName, bool ePrimaryKey, bool eUnique)
    {
        // Index schema rows arrive one per column. A known index name appends the column to that
        // index; otherwise a new index is created.
        SQLIndex sIndex = findIndex(sIndexName);
        if (sIndex == null)
        {
            SQLColumn sColumn = findColumn(sColumnName);
            // Auto-increment comes only from the index's first column, and a missing column counts
            // as false. Later columns always pass false.
            bool eAutoIncrement = (sColumn != null) ? sColumn.eAutoIncrement() : false;
            sIndex = new SQLIndex(sIndexName, sColumnName, ePrimaryKey, eUnique, eAutoIncrement);
            _asIndexes.Add(sIndex);
            return sIndex;
        }
        else
        {
            sIndex.addIndexColumn(sColumnName,ePrimaryKey, eUnique, false);
            return sIndex;
        }
    }

    public SQLIndex findIndex(string sIndexName)
    {
        foreach (SQLIndex sIndex in _asIndexes)
        {
            if (sIndex.sName() == sIndexName) return sIndex;
        }
        return null;
    }

    public SQLColumn findColumn(string sColumnName)
    {
        foreach (SQLColumn sColumn in _asColumns)
        {
            // Returns the first exact match, or null when there is none.
            if (sColumn.sSQLName() == sColumnName) return sColumn;
        }
        return null;
    }

    public string sName()
    {
        return _sName;
    }

    public string sDescription()
    {
        return _sDescription;
    }

    public int iColumns()
    {
        return _asColumns.Count;
    }

    public SQLColumn sColumn(int i)
    {
        // The index must be from 0 to iColumns() - 1; outside that range the list throws
        // ArgumentOutOfRangeException.
        return _asColumns[i];
    }

    public int iIndexes()
    {
        return _asIndexes.Count;
    }

    public SQLIndex sIndex(int i)
    {
        return _asIndexes[i];
    }
}

/*
 * Declares a converter holding a Hashtable of database types and a name, and mapping one type
 * string to another.
 */
using System;
using System.Collections;

public interface IDBTypeConverter {
    System.Collections.Hashtable DBTypes {
        get;
        set;
    }

    String ConvertName {
        get;
        set;
    }

    String ConvertDB2Intern(String dbtype);
}

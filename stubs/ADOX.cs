// Stand-in for the ADOX and ADODB COM objects, which exist only on Windows: it reads which columns
// are AutoNumber through Debian's mdbtools. Only the members the converter calls.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ADODB
{
    public enum ConnectOptionEnum { adConnectUnspecified = -1 }

    public enum ObjectStateEnum { adStateOpen = 1 }

    public class Connection
    {
        internal string _sFile;

        /// <summary>
        /// Unlike ADODB, which passes UserID, Password and Options on to the provider, this stub
        /// ignores all three and keeps only the file named by Data source.
        /// </summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            _sFile = MdbTools.Open(ConnectionString);
        }

        public int State { get { return _sFile == null ? 0 : (int)ObjectStateEnum.adStateOpen; } }

        public void Close()
        {
            _sFile = null;
        }
    }

    public class ConnectionClass : Connection { }
}

namespace ADOX
{
    public class Catalog
    {
        private object _oActiveConnection;

        public List<Table> Tables { get; } = new List<Table>();

        /// <summary>
        /// Setting an open ADODB.Connection reads its tables and columns.
        /// </summary>
        public object ActiveConnection
        {
            get { return _oActiveConnection; }
            // ADOX also accepts a connection string here, but in this stub any value that is not
            // an ADODB.Connection throws InvalidCastException.
            set
            {
                _oActiveConnection = value;
                Tables.Clear();
                if (value == null) return;
                string sSchema = MdbTools.Run("mdb-schema", ((ADODB.Connection)value)._sFile, "mysql");
                foreach (Match sLine in Regex.Matches(sSchema, "^CREATE TABLE `([^`]*)`|^\t`([^`]*)`\t(.*)$", RegexOptions.Multiline))
                {
                    if (sLine.Groups[1].Success) Tables.Add(new Table { Name = sLine.Groups[1].Value });
                    else Tables[Tables.Count - 1].Columns.Add(new Column(sLine.Groups[2].Value, sLine.Groups[3].Value.Contains(" auto_increment")));
                }
            }
        }
    }

    public class CatalogClass : Catalog { }

    public class Table
    {
        public string Name { get; set; }
        public List<Column> Columns { get; } = new List<Column>();
    }

    public class Column
    {
        public Column(string sName, bool eAutoIncrement)
        {
            Name = sName;
            Properties["AutoIncrement"] = new Property { Value = eAutoIncrement };
        }

        public string Name { get; }
        public Dictionary<string, Property> Properties { get; } = new Dictionary<string, Property>();
    }

    public class Property
    {
        public object Value { get; set; }
    }
}

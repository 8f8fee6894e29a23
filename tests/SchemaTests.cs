/*
 * Unit tests of the schema model: column definitions for given OleDb types, SQL string quoting
 * checked through SQLite, merging of index entries, and a primary key index giving way to an
 * AutoNumber column. The extern alias takes OleDbType from the assembly referenced as converter,
 * the one SQLColumn and SQLTable are built on.
 */
extern alias converter;

using System.IO;
using Xunit;
using OleDbType = converter::System.Data.OleDb.OleDbType;

public class SchemaTests
{
    /// <summary>
    /// Each case traces one branch: WChar with length 50 gives NCHAR[50] and with length 0 NTEXT,
    /// the unlisted type 129 falls to TEXT, Boolean's length 2 is ignored while its default and NOT
    /// NULL are written, and a default flag with a null value adds no DEFAULT.
    /// </summary>
    [Theory]
    [InlineData(OleDbType.WChar, 50L, false, null, true, "\"c\" NCHAR[50]")]
    [InlineData(OleDbType.WChar, 0L, false, null, true, "\"c\" NTEXT")]
    [InlineData((OleDbType)129, null, false, null, true, "\"c\" TEXT")]
    [InlineData(OleDbType.Boolean, 2L, true, "FALSE", false, "\"c\" BIT DEFAULT FALSE NOT NULL")]
    [InlineData(OleDbType.Numeric, 10L, false, null, true, "\"c\" DECIMAL[10]")]
    [InlineData(OleDbType.Integer, null, true, null, true, "\"c\" INTEGER")]
    public void ColumnDefinition(OleDbType eType, object oLength, bool eHasDefault, object oDefault, bool eIsNullable, string sDefinition)
    {
        SQLColumn sColumn = new SQLColumn("c", null, eType, oLength, false, eHasDefault, oDefault, eIsNullable);
        Assert.Equal(sDefinition, sColumn.sSQLDefinition(new SQLDbTypeConverter()));
    }

    [Fact]
    public void SQLStringKeepsQuotesAndLineBreaks()
    {
        string sDB3 = Path.ChangeExtension(ConvertTests.CopySample(), ".db3");
        // Running the literal through SQLite shows that the apostrophe is escaped and the line
        // break kept.
        Assert.Equal(new[] { "it's\nok" }, ConvertTests.Query(sDB3, "SELECT " + SQLUtil.SQLString("it's\nok")));
    }

    [Fact]
    public void AddIndexMergesColumnsOfTheSameName()
    {
        SQLTable sTable = new SQLTable("t", null, default(System.DateTime), default(System.DateTime));
        sTable.addColumn("a", null, OleDbType.Integer, null, true, false, null, true);
        sTable.addColumn("b", null, OleDbType.Integer, null, false, false, null, true);
        // Both calls named ab form one index with columns in call order, b then a, and the later
        // true flags make it primary and unique. Index ab holds the non-AutoNumber b and reports
        // no auto-increment, while index a does.
        sTable.addIndex("ab", "b", false, false);
        sTable.addIndex("ab", "a", true, true);
        sTable.addIndex("a", "a", false, false);

        Assert.Equal(2, sTable.iIndexes());
        SQLIndex sIndex = sTable.findIndex("ab");
        Assert.Equal("(\"b\", \"a\")", sIndex.sSQLColumnList());
        Assert.True(sIndex.ePrimaryKey() && sIndex.eUnique());
        Assert.False(sIndex.eAutoIncrement());
        Assert.True(sTable.findIndex("a").eAutoIncrement());
    }

    [Fact]
    public void AutoIncrementColumnTakesThePrimaryKeyFromAPrimaryIndex()
    {
        string sDB3 = Path.ChangeExtension(ConvertTests.CopySample(), ".db3");
        SQLDatabase sDatabase = new SQLDatabase();
        SQLTable sTable = sDatabase.addTable("t", null, default(System.DateTime), default(System.DateTime));
        sTable.addColumn("a", null, OleDbType.Integer, null, false, false, null, true);
        sTable.addColumn("id", null, OleDbType.Integer, null, true, false, null, false);
        // The primary index names a, yet the expected table makes the AutoNumber id the primary
        // key and creates no separate index.
        sTable.addIndex("PrimaryKey", "a", true, true);

        Assert.False(MDB2SQliteConverter.SQLConvert.CreateDatabaseSchema(sDatabase, sDB3));

        string sSQL = ConvertTests.Query(sDB3, "SELECT sql FROM sqlite_master WHERE name = 't'")[0];
        Assert.EndsWith("(\n  \"a\" INTEGER,\n  \"id\" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT\n)", sSQL);
        Assert.Empty(ConvertTests.Query(sDB3, "SELECT name FROM sqlite_master WHERE type = 'index'"));
    }
}

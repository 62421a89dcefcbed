/*
 * Checks how JcDataColumn, built from a DataTable's schema, turns name/value pairs added with
 * AddNew into SQL fragments. Each test builds a fresh two-column table so that the column types
 * decide the quoting, then reads JoinUpdateQuery or JoinInsertQuery.
 */
using System.Data;
using Just.Data;
using Xunit;

namespace Tests
{
    // JcDataColumn builds the SET and VALUES clauses every record write goes through.
    public class DataColumnTests
    {
        /// <summary>
        /// The column types drive the formatting. Hits is an int column, so its value stays bare;
        /// Title is a string column, so its value is quoted.
        /// </summary>
        static DataTable Table()
        {
            DataTable t = new DataTable("JT_Test");
            t.Columns.Add("Hits", typeof(int));
            t.Columns.Add("Title", typeof(string));
            return t;
        }

        [Fact]
        public void UpdateQuotesTextAndKeepsIntegersNumeric()
        {
            JcDataColumn cols = new JcDataColumn(Table());
            cols.AddNew("Hits", "12");
            cols.AddNew("Title", "O'Brien");
            cols.AddNew("NotAColumn", "x");
            string sql = cols.JoinUpdateQuery();
            Assert.Contains("Hits=12", sql);
            Assert.Contains("Title='O''Brien'", sql);
            Assert.DoesNotContain("NotAColumn", sql);
        }

        [Fact]
        public void UpdateWritesZeroForANonNumericInteger()
        {
            JcDataColumn cols = new JcDataColumn(Table());
            cols.AddNew("Hits", "abc");
            Assert.Equal("Hits=0", cols.JoinUpdateQuery());
        }

        [Fact]
        public void InsertSkipsEmptyValues()
        {
            JcDataColumn cols = new JcDataColumn(Table());
            cols.AddNew("Hits", 3);
            cols.AddNew("Title", "");
            // The first entry is the column list and the second is the value list. Title is absent
            // from both because its value was empty.
            string[] q = cols.JoinInsertQuery();
            Assert.Equal("Hits", q[0]);
            Assert.Equal("3", q[1]);
        }
    }
}

/*
 * Exercises the record layer against a live database. Small JcRecord and JcRSet subclasses bind to
 * JT_Article. One test walks a row through insert, reload, update and delete; one pages a
 * filtered, ordered set; one keeps a single factory connection for a read, an insert and a count.
 * The "db" collection stops xUnit from running these tests in parallel with the others that share
 * the database.
 */
using System;
using System.Data;
using Just.DataBase;
using Xunit;

namespace Tests
{
    // The code's SQL Server path (JcDbFactory, JcSqlDb, JcRSet, JcRecord) against the stand-in
    // holding the site's schema and the rows it ships with.
    [Collection("db")]
    public class DatabaseTests
    {
        class Article : JcRecord
        {
            /// <summary>
            /// With id 0 no row matches, so a new record reports EOF until its fields are set and
            /// Insert writes it.
            /// </summary>
            public Article(int id) : base("JT_Article", id) { FillTable(); }
        }

        class Articles : JcRSet
        {
            public Articles() : base("JT_Article") { }
        }

        [Fact]
        public void RecordIsAddedReadUpdatedAndDeleted()
        {
            DateTime added = new DateTime(2011, 12, 25, 15, 4, 5);
            Article a = new Article(0);
            Assert.True(a.EOF);
            a["Title"] = "新的文章";
            a["Hits"] = 7;
            a["AddTime"] = added;
            a.Insert();
            // The new id is read back from the table after Insert, not from the record, and the
            // reload below uses it.
            int id = JcRecord.GetLastRecordID("JT_Article");

            a = new Article(id);
            Assert.Equal("新的文章", a["Title"]);
            Assert.Equal(7, a["Hits"]);
            Assert.Equal(added, a["AddTime"]);

            a["Title"] = "改过的文章";
            a.Update();
            Assert.Equal("改过的文章", new Article(id)["Title"]);

            Assert.Equal(1, a.Delete());
            Assert.True(new Article(id).EOF);
        }

        [Fact]
        public void SecondPageHoldsTheNextRowsInOrder()
        {
            for (int i = 1; i <= 5; i++)
            {
                Article a = new Article(0);
                a["Title"] = "p" + i;
                a["Adder"] = "pager";
                a["Hits"] = i;
                a.Insert();
            }
            // Five rows with Hits 1 to 5, sorted descending, split into pages [5,4], [3,2] and
            // [1]. That gives three pages, with page 2 holding p3 and then p2.
            Articles list = new Articles { AllowPaging = true, PageSize = 2, Page = 2, SqlWhere = "Adder='pager'", SqlOrderBy = "Hits desc" };
            list.Load();
            Assert.Equal(3, list.PageCount);
            Assert.Equal(new[] { "p3", "p2" }, new[] { list.DataTable.Rows[0]["Title"], list.DataTable.Rows[1]["Title"] });
            JcDbFactory.ExecuteNonQuery("delete from JT_Article where Adder='pager'");
        }

        [Fact]
        public void ConnectionStaysOpenBetweenReadAndWrite()
        {
            // The same JcDbBase serves the select, the insert and the count inside one using
            // block. Disposing the factory at the end releases it.
            using (JcDbFactory dbf = new JcDbFactory())
            {
                JcDbBase db = dbf.GetDbConn("select id from JT_MemberJob where MemberID='kept'");
                Assert.True(db.EOF);
                db.Execute("insert into JT_MemberJob (MemberID, JobID, IsChecked, UpdateCount) values ('kept', 1, 0, 1)");
                Assert.Equal(1, db.GetCount("select count(*) from JT_MemberJob where MemberID='kept'"));
            }
        }
    }
}

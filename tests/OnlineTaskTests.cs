/*
 * Seeds four online rows (a guest and a member, each active now or idle 21 minutes), runs the page
 * task once, and checks through SQL and the global message that only the two current rows and the
 * busy member's online flag remain.
 */
using System;
using Just.CmsKenel;
using Just.CmsKenel.Task;
using Just.DataBase;
using Xunit;

namespace Tests
{
    // The task JcCmsCopyright starts on every rendered page (JcTaskControl.PerformTask): JcOnlineTask
    // drops the visitors idle longer than OnlineTimeSpan, marks such members offline and recounts.
    [Collection("db")]
    public class OnlineTaskTests : IClassFixture<KernelSite>
    {
        public OnlineTaskTests(KernelSite site)
        {
            site.Request();
        }

        [Fact]
        public void IdleVisitorsArePurgedAndTheRestCounted()
        {
            // Empties JT_Online first so that the counts below see only the four rows this test
            // inserts.
            JcDbFactory.ExecuteNonQuery("delete from JT_Online");
            JcDbFactory.ExecuteNonQuery("insert into JT_Member (MemberID, MemberGroup, isOnline) values ('idle14', 38, 1), ('busy14', 38, 1)");
            // @p0 is 21 minutes back and @p1 is now, so ip-g1 and ip-m1 are the idle rows.
            using (JcDbFactory dbf = new JcDbFactory())
                JcDbOperator.ExecuteNonQuery(dbf.GetConnStr(), "insert into JT_Online (MemberID, MemberGroup, IP, activeTime) values ('游客', 0, 'ip-g1', @p0), "
                    + "('游客', 0, 'ip-g2', @p1), ('idle14', 38, 'ip-m1', @p0), ('busy14', 38, 'ip-m2', @p1)", System.Data.CommandType.Text,
                    JcDbOperator.GetParams(DateTime.Now.AddMinutes(-21), DateTime.Now));

            JcTaskControl.PerformTask();

            Assert.Equal(2, JcDbFactory.ExecuteScalar("select count(*) from JT_Online"));
            Assert.Equal(0, JcDbFactory.ExecuteScalar("select count(*) from JT_Online where IP in ('ip-g1', 'ip-m1')"));
            Assert.Equal(1, JcDbFactory.ExecuteScalar("select count(*) from JT_Member where MemberID='busy14' and isOnline=1"));
            Assert.Equal(0, JcDbFactory.ExecuteScalar("select count(*) from JT_Member where MemberID='idle14' and isOnline=1"));
            // Of the two rows left, the 游客 row of group 0 is the guest and busy14 is the member.
            Assert.Equal(1, JcGlobalMessage.GetMessage().OnlineGuestSum);
            Assert.Equal(1, JcGlobalMessage.GetMessage().OnlineMemberSum);
            // Removing both members lets a later run insert the same IDs again.
            JcDbFactory.ExecuteNonQuery("delete from JT_Member where MemberID in ('idle14', 'busy14')");
        }
    }
}

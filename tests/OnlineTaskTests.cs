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
            string now = JcDbFactory.GetDBTime(DateTime.Now), idle = JcDbFactory.GetDBTime(DateTime.Now.AddMinutes(-21));
            JcDbFactory.ExecuteNonQuery("delete from JT_Online");
            JcDbFactory.ExecuteNonQuery("insert into JT_Member (MemberID, MemberGroup, isOnline) values ('idle14', 38, 1), ('busy14', 38, 1)");
            JcDbFactory.ExecuteNonQuery("insert into JT_Online (MemberID, MemberGroup, IP, activeTime) values ('游客', 0, 'ip-g1', "
                + idle + "), ('游客', 0, 'ip-g2', " + now + "), ('idle14', 38, 'ip-m1', " + idle + "), ('busy14', 38, 'ip-m2', " + now + ")");

            JcTaskControl.PerformTask();

            Assert.Equal(2, JcDbFactory.ExecuteScalar("select count(*) from JT_Online"));
            Assert.Equal(0, JcDbFactory.ExecuteScalar("select count(*) from JT_Online where IP in ('ip-g1', 'ip-m1')"));
            Assert.Equal(1, JcDbFactory.ExecuteScalar("select count(*) from JT_Member where MemberID='busy14' and isOnline=1"));
            Assert.Equal(0, JcDbFactory.ExecuteScalar("select count(*) from JT_Member where MemberID='idle14' and isOnline=1"));
            Assert.Equal(1, JcGlobalMessage.GetMessage().OnlineGuestSum);
            Assert.Equal(1, JcGlobalMessage.GetMessage().OnlineMemberSum);
            JcDbFactory.ExecuteNonQuery("delete from JT_Member where MemberID in ('idle14', 'busy14')");
        }
    }
}

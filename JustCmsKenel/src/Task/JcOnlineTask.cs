/*
 * A scheduled task that expires idle online entries. Each Perform marks members offline whose
 * JT_Online activity is older than OnlineTimeSpan minutes, deletes those entries and recounts the
 * online total.
 */
namespace Just.CmsKenel.Task
{
    #region 命名空间引用

    using System;
    using Just.DataBase;
    using Just.CmsKenel.DAL.Member;
    using Just.Utility;

    #endregion
    
    /// <summary>
    /// 类名：JcOnlineTask
    /// 描述：用于定时刷新在线用户人次的任务类
    /// 时间：2007-3-5
    /// </summary>
    public class JcOnlineTask:JcTaskBase
    {
        #region 构造方法

        /// <summary>
        /// 功能说明：构造方法
        /// </summary>
        /// <param name="_taskName"></param>
        public JcOnlineTask(string _taskName) {
            this.taskName = _taskName;
            // The run interval and the idle timeout both come from OnlineTimeSpan.
            this.spaceTime = JcGlobalMessage.GetMessage().OnlineTimeSpan;
        }

        #endregion

        #region 实现父类的抽象方法

        public override void Perform()
        {
            this.lastStartTime = System.DateTime.Now;
            DateTime datetime = DateTime.Now.AddMinutes(0 - JcGlobalMessage.GetMessage().OnlineTimeSpan);
            // Members must be marked offline before the delete, because this subquery reads the
            // JT_Online rows that the next statement removes. Only rows with MemberGroup above 0
            // affect JT_Member.
            JcDbFactory.ExecuteNonQuery("Update JT_Member Set isOnline = 0 Where MemberID in(Select MemberID from JT_Online Where activeTime<" + JcDbFactory.GetDBTime(datetime.ToLocalTime()) + " and MemberGroup>0)");
            JcDbFactory.ExecuteNonQuery("delete from JT_Online Where activeTime<" + JcDbFactory.GetDBTime(datetime.ToLocalTime()));
            JcOnlineRecord.ReCountOnline();
        }

        #endregion
    }
}

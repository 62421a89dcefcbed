/*
 * Abstract base for scheduled tasks. A subclass sets taskName and spaceTime and implements
 * Perform; the base exposes those values and the last start time through read-only properties.
 */
namespace Just.CmsKenel.Task
{
    #region 命名空间引用

    using System;

    #endregion

    /// <summary>
    /// 类说明：定时任务的抽象基类
    /// </summary>
    public abstract class JcTaskBase
    {
        #region 受保护变量

        protected string taskName;
        protected double spaceTime;
        /// <summary>
        /// Stays DateTime.MinValue until a subclass's Perform assigns it, as JcOnlineTask does at
        /// the start of each run.
        /// </summary>
        protected DateTime lastStartTime;

        #endregion

        #region 构造方法

        /// <summary>
        /// 功能说明：构造方法
        /// </summary>
        protected JcTaskBase()
        {
        }

        #endregion

        #region 抽象方法

        /// <summary>
        /// 功能说明：执行任务
        /// </summary>
        public abstract void Perform();

        #endregion

        #region 公开属性

        /// <summary>
        /// 功能说明：任务执行的时间间隔
        /// </summary>
        public double SpaceTime
        {
            get { return spaceTime; }
        }

        /// <summary>
        /// 功能说明：任务名称
        /// </summary>
        public string TaskName
        {
            get { return taskName; }
        }

        /// <summary>
        /// 功能说明：任务最近一次开始执行的时间
        /// </summary>
        public DateTime LastStartTime
        {
            get { return lastStartTime; }
        }

        #endregion
    }
}

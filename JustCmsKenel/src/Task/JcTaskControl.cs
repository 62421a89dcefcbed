/*
 * Keeps one process-wide list of JcTaskBase jobs, seeded with an online task in the static
 * constructor. PerformTask runs each job whose interval has passed, AppendTask adds an instance at
 * most once, and Remove drops jobs by name.
 */
using System;
using System.Collections.Generic;

namespace Just.CmsKenel.Task
{
    /// <summary>
    /// 任务控制类
    /// </summary>
    public class JcTaskControl
    {
        /// <summary>
        /// 任务列表
        /// </summary>
        private static List<JcTaskBase> _TaskList;

        /// <summary>
        /// 初始化任务
        /// </summary>
        static JcTaskControl()
        {
            //构造任务
            _TaskList = new List<JcTaskBase>();

            //在线的任务
            _TaskList.Add(new JcOnlineTask("OnlineTask"));
        }

        /// <summary>
        /// With a private constructor, the class is used only through its static members.
        /// </summary>
        private JcTaskControl() { }

        /// <summary>
        /// 触发任务
        /// </summary>
        public static void PerformTask()
        {
            // A task runs when LastStartTime plus SpaceTime minutes lies in the past. For example,
            // a task started at 10:00 with SpaceTime 5 runs on any call after 10:05.
            for (int i = 0; i < _TaskList.Count; i++)
            {
                JcTaskBase taskObj = _TaskList[i];
                if (taskObj.LastStartTime.AddMinutes(Convert.ToDouble(taskObj.SpaceTime)) < DateTime.Now)
                {
                    taskObj.Perform();
                }
            }
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="task">任务</param>
        public static void AppendTask(JcTaskBase task)
        {
            // Contains relies on the task's Equals, so adding the same instance twice leaves one
            // entry.
            if (!(_TaskList.Contains(task)))
                _TaskList.Add(task);
        }

        /// <summary>
        /// 移除任务
        /// </summary>
        /// <param name="taskName">任务名称</param>
        public static void Remove(string taskName)
        {
            for (int i = 0; i < _TaskList.Count; i++)
            {
                // Names match ignoring case under the current culture.
                if (_TaskList[i].TaskName.Equals(taskName, StringComparison.CurrentCultureIgnoreCase))
                    _TaskList.Remove(_TaskList[i]);
            }
        }
    }
}

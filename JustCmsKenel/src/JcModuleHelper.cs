/*
 * Looks up module records in the shared module list returned by JcGlobalMessage.GetMessage(),
 * either filtering the enabled ones or finding one by ID. The name, space-name and request-key
 * accessors each call GetModuleInfo and read one property, so each call repeats the lookup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Just.CmsKenel.Model;

namespace Just.CmsKenel
{
    /// <summary>
    ///JcModuleHelper 的摘要说明
    /// </summary>
    public class JcModuleHelper
    {
        /// <summary>
        /// The private constructor blocks instances, so the class is used only through its static
        /// methods.
        /// </summary>
        private JcModuleHelper()
        {
        }

        /// <summary>
        /// 返回可用模块列表
        /// </summary>
        public static List<JcModule> GetEnableModuleList()
        {
            var list = new List<JcModule>();
        
            try
            {
                var tempJcGlobalMessage = JcGlobalMessage.GetMessage();
                // FindAll builds a new list, which is empty if no module is enabled.
                list = tempJcGlobalMessage.ModuleList.FindAll(module => module.Enable);
            }
            catch (System.Exception ex)
            {
                // The new exception keeps only the original message text; the original exception
                // is not attached as an inner exception.
                throw (new System.Exception("返回可用模块列表异常：" + ex.Message));
            }
            return list;
        }

        /// <summary>
        /// 获取一个模块实体
        /// </summary>
        /// <param name="iModuleID">模块ID</param>
        public static JcModule GetModuleInfo(int iModuleID)
        {
            try
            {
                var tempJcGlobalMessage = JcGlobalMessage.GetMessage();
                // Find returns the first match in list order, so with duplicate IDs the earliest
                // wins; it returns null when no ID matches.
                return tempJcGlobalMessage.ModuleList.Find(module => module.ModuleID == iModuleID);
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("获取id为[" + iModuleID + "]的模块信息时出现异常：" + ex.Message));
            }
        }

        public static string GetModuleName(int iModuleID )
        {
            // When no module has this ID, GetModuleInfo returns null and this property read throws
            // a NullReferenceException, which is not wrapped.
            return GetModuleInfo(iModuleID).ModuleName;
        }

        public static string GetModuleSpaceName(int iModuleID)
        {
            return GetModuleInfo(iModuleID).SpaceName;
        }

        public static string GetRequestKey(int iModuleID)
        {
            return GetModuleInfo(iModuleID).RequestKey;
        }
    }
}

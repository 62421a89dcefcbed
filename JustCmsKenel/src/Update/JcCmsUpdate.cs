/*
 * Upgrades the database when the configured user version differs from the kernel version.
 * GetUpdatePak loads a matching update class from bin/CmsUpdate.dll by reflection. UpdateCms
 * checks that the pack fits the user version, runs it, writes the new version into
 * Config/CmsSetting.config and reloads site settings. When the versions match, no pack is returned
 * and UpdateCms reports none available; the vote option and page setting recordsets only bind
 * table names.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;

using Just.CmsKenel;
using Just.Utility;
using Just.DataBase;
using Just.Web;
using Just.CmsKenel.Cache;

namespace Just.CmsKenel.Update
{
    public class JcCmsUpdate
    {
        /// <summary>
        /// 程序版本是否与用户设置版本号不同
        /// </summary>
        /// <returns></returns>
        public static bool IsNeedUpdate()
        {
            // The versions are compared ignoring case under the current culture.
            if (JcGlobalMessage.GetMessage().CmsUserVersion.Equals(JcGlobalMessage.GetMessage().KenelVersion, StringComparison.CurrentCultureIgnoreCase))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 升级数据库，并改变CmsSetting.config文件中的版本号标识
        /// </summary>
        /// <returns></returns>
        public static bool UpdateCms(out string sErrMessage)
        {
            ICmsUpdate Update = GetUpdatePak();
            if (Update != null)
            {
                // The pack runs only when JcString.Instr matches the user version against the
                // pack's FitVersion.
                if (Utility.JcString.Instr(Update.FitVersion, JcGlobalMessage.GetMessage().CmsUserVersion))
                {
                    // A false result leaves the pack's own message in sErrMessage and falls
                    // through to return false.
                    if (Update.Update(out sErrMessage))
                    {
                        //修改配置文件版本记号CmsSetting.config
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        // The load path is built from RootPath in the global message, while the
                        // save path below uses the RootPath app setting.
                        doc.Load(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/CmsSetting.config"));
                        XmlElement rootNode = doc.DocumentElement;
                        rootNode.SelectSingleNode("CmsUserVersion").InnerText = Update.UpdateVersion;
                        doc.Save(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
                        // Reloads the site message after the save; IsNeedUpdate reads both
                        // versions through GetMessage.
                        JcGlobalMessage.LoadSiteMessage();
                        return true;
                    }
                }
                else
                {
                    sErrMessage = "该升级的包不支持您目前的版本，请从官方网站下载对应的升级包。";
                }
            }
            else
            {
                sErrMessage = "没有可用的更新补丁包";
            }
            return false;
        }

        /// <summary>
        /// 取得相应版本的Update类
        /// </summary>
        /// <returns></returns>
        public static ICmsUpdate GetUpdatePak()
        {
            if (IsNeedUpdate())
            {
                // Each dot becomes an underscore, so a kernel version with parts x and y looks for
                // type CmsUpdate.Updatex_y.
                String sUpdateName = JcGlobalMessage.GetMessage().KenelVersion.Replace(".", "_");
                string UpdatePath = HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "bin/CmsUpdate.dll");
                // The file is checked by physical path, but the assembly is then loaded by the
                // name CmsUpdate.
                if (File.Exists(UpdatePath) == true)
                {
                    //加载程序集CmsUpdate
                    Assembly assembly = Assembly.Load("CmsUpdate");
                    //获取类型.CmsUpdate.Update
                    Type type = assembly.GetType("CmsUpdate.Update" + sUpdateName,false);
                    // GetType was called with throwOnError false, so a missing type yields null
                    // and this explicit exception instead.
                    if (type == null)
                    {
                        throw new JcCmsUpdateException("找不到适合您程序版本的升级文件，请验证您当前的版本号。");
                    }
                    //动态创建Update实例
                    ICmsUpdate updateObj = Activator.CreateInstance(type) as ICmsUpdate;
                    // The as cast yields null when the type doesn't implement ICmsUpdate, and
                    // UpdateCms then reports that no pack is available.
                    return updateObj;
                }
                else
                    throw new JcCmsUpdateException("请把要升级的<span>[CmsUpdate.dll]</span>文件放到网站[Bin]文件夹下面");
            }
            // Reached only when the user and kernel versions match.
            return null;
        }
    }
}

namespace Just.CmsKenel.DAL.Vote
{
    public class JcVoteOptionRSet : JcRSet
    {
        /// <summary>
        /// Binds the recordset to table JT_VoteOption.
        /// </summary>
        public JcVoteOptionRSet()
        {
            JTableName = "JT_VoteOption";
        }
    }
}

namespace Just.CmsKenel
{
/// <summary>
/// JcPageSettingRSet 的内容说明。
/// </summary>
    public class JcPageSettingRSet : Just.DataBase.JcRSet
    {
        /// <summary>
        /// Binds the recordset to table JT_PageSetting.
        /// </summary>
        public JcPageSettingRSet()
        {
            JTableName = "JT_PageSetting";
        }
    }
}

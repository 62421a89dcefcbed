/*
 * Loads a skin's control template as text for rendering. GetTemplate resolves
 * Template/<skin>/Controls/<name>.inc under the configured RootPath and reads it in the configured
 * DefaultEncoding. It then passes the text through JcPageSettingRecord.TransformPath for that
 * skin.
 */
using System;
using System.Text;
using System.IO;

namespace Just.CmsKenel
{
    /// <summary>
    /// 模板处理类
    /// </summary>
    public class JcTemplate
    {
        /// <summary>
        /// 获取模板内容
        /// </summary>
        /// <param name="templateName">模板名称</param>
        /// <param name="sSkinName">皮肤</param>
        /// <returns>模板内容</returns>
        public static string GetTemplate(string templateName, string sSkinName)
        {
            string sTemplate = "";
            try
            {
                // The base path gets a trailing separator so the prefix check below cannot match a
                // sibling folder whose name merely begins with 'Template'.
                string sBasePath = Path.GetFullPath(System.Web.HttpContext.Current.Server.MapPath(Web.JcWeb.GetAppSetting("RootPath") + "Template/"));
                if (!sBasePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    sBasePath += Path.DirectorySeparatorChar;
                }
                string sFilePath = Path.GetFullPath(System.Web.HttpContext.Current.Server.MapPath(Web.JcWeb.GetAppSetting("RootPath") + "Template/" + sSkinName + "/Controls/" + templateName + ".inc"));
                // A skin or template name that resolves outside the Template folder, for example
                // through '..', is rejected here and ends in the catch below.
                if (!sFilePath.StartsWith(sBasePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new FileNotFoundException(sFilePath);
                }
                sTemplate = File.ReadAllText(sFilePath
                    ,System.Text.Encoding.GetEncoding(Web.JcWeb.GetAppSetting("DefaultEncoding")));
                sTemplate = Just.CmsKenel.DAL.Utility.JcPageSettingRecord.TransformPath(sTemplate, sSkinName);
            }
            catch
            {
                // Any failure, whether a rejected path, a missing file or a bad encoding setting,
                // returns this notice as the template text instead of throwing.
                sTemplate = "模板文件丢失,请检查:Template/" + sSkinName + "/Controls/" + templateName +".inc 文件是否存在";
            }
            return sTemplate;
        }
    }
}

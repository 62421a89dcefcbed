/*
 * Static helpers over the current HttpContext. They read request details such as the client
 * address, referrer, path and browser, mask IPv4 addresses, and give thin access to cookies,
 * application state, session state and appSettings. Cookie values are stored as subkeys of one
 * cookie named by the CacheName app setting and are URL-encoded with the encoding named by
 * DefaultEncoding. Both settings must exist before the cookie methods run. The private constructor
 * keeps the class from being instantiated.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Configuration;

namespace Just.Web
{
    /// <summary>
    /// Just工具箱类
    /// 最后修改时间: 2008-12-27
    /// </summary>
    public class JcWeb
    {
        private JcWeb()
        {
        }

        /// <summary>
        /// 获取访问者IP
        /// </summary>
        public static string GetIP()
        {
            // REMOTE_ADDR is the address of the direct peer, which is a proxy's address when
            // requests pass through one.
            return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// 获取访问来自
        /// </summary>        
        public static string GetLastArea()
        {
            // Null when the browser sent no Referer header.
            return HttpContext.Current.Request.ServerVariables["HTTP_REFERER"];
        }

        /// <summary>
        /// 获取当前访问的页面路径
        /// </summary>        
        public static string GetCurrentArea()
        {
            try
            {
                return HttpContext.Current.Request.Url.PathAndQuery;
            }
            catch (Exception e)
            {
                throw new Exception("获取当前的访问的页面路径:" + e.Message);
            }
        }

        /// <summary>
        /// 获取访问来自的浏览器类型 
        /// 其他：未知浏览器
        /// </summary>
        public static string GetAgent()
        {
            try
            {
                // A request without a User-Agent header makes ToLower throw, and the catch turns
                // that into the unknown result.
                string strTemp = HttpContext.Current.Request.ServerVariables["HTTP_USER_AGENT"].ToLower();
                // Checked in order and the first match wins, so a string containing both maxthon
                // and msie reports Maxthon.
                if (strTemp.IndexOf("maxthon") > 0)
                {
                    return "Maxthon";
                }
                else if (strTemp.IndexOf("msie") > 0)
                {
                    return "MSIE";
                }
                else if (strTemp.IndexOf("firefox") > 0)
                {
                    return "FireFox";
                }
                return "未知浏览器";
            }
            catch
            {
                return "未知浏览器";
            }
        }

        /// <summary>
        /// 隐藏IP
        /// </summary>
        /// <param name="IP">要隐藏的IP</param>
        /// <returns>隐藏后的IP</returns>
        public static string GetHideIP(string IP)
        {
            int iCount = 0;
            StringBuilder sbIP = new StringBuilder("");
            for (int i = 0; i < IP.Length; i++)
            {
                if (IP[i].Equals('.'))
                {
                    iCount++;
                }
                sbIP.Append(IP[i]);

                if (iCount == 3)
                {
                    sbIP.Append("*");
                    return sbIP.ToString();
                }
            }
            return IP;
        }

        /// <summary>
        /// 保存cookies
        /// </summary>
        public static void SetCookies(string key, string value)
        {
            // Encoding.GetEncoding throws if DefaultEncoding is missing or names an unknown
            // encoding.
            HttpContext.Current.Response.Cookies[GetAppSetting("CacheName")][key] = HttpUtility.UrlEncode(value, Encoding.GetEncoding(GetAppSetting("DefaultEncoding")));
        }

        /// <summary>
        /// 保存cookies
        /// </summary>
        public static void SetCookies(string key, string value, DateTime expires)
        {
            // Expires applies to the whole CacheName cookie, so it changes the lifetime of every
            // key stored in it.
            HttpContext.Current.Response.Cookies[GetAppSetting("CacheName")].Expires = expires;
            HttpContext.Current.Response.Cookies[GetAppSetting("CacheName")][key] = HttpUtility.UrlEncode(value, Encoding.GetEncoding(GetAppSetting("DefaultEncoding")));
        }

        /// <summary>
        /// 获取cookies
        /// </summary>
        public static string GetCookies(string key)
        {
            string strCacheName = GetAppSetting("CacheName");
            // Returns an empty string, not null, when either the cookie or the key is absent.
            if (HttpContext.Current.Request.Cookies[strCacheName] != null && HttpContext.Current.Request.Cookies[strCacheName][key] != null)
            {
                return HttpUtility.UrlDecode(HttpContext.Current.Request.Cookies[strCacheName][key], Encoding.GetEncoding(GetAppSetting("DefaultEncoding")));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 应用程序缓存
        /// </summary>
        public static void SetCache(string key, object value)
        {
            // Application state is shared by all users of the application.
            HttpContext.Current.Application[key] = value;
        }

        /// <summary>
        /// 应用程序缓存
        /// </summary>
        public static object GetCache(string key)
        {
            return HttpContext.Current.Application[key];
        }

        /// <summary>
        /// Session
        /// </summary>
        public static void SetSession(string key, object value)
        {
            HttpContext.Current.Session[key] = value;
        }

        /// <summary>
        /// Session
        /// </summary>
        public static object GetSession(string key)
        {
            return HttpContext.Current.Session[key];
        }

        /// <summary>
        /// 获取AppSetting值
        /// </summary>
        public static string GetAppSetting(string key)
        {
            return WebConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// 保存AppSetting值
        /// </summary>
        /// <param name="key">配置项点key值</param>
        /// <param name="value">配置项点value值</param>
        /// <param name="configPath">配置文件路径，如:"/app/web.cofig"</param>
        public static void SetAppSetting(string key, string value, string configPath)
        {
            Configuration objConfig = WebConfigurationManager.OpenWebConfiguration(configPath);
            // Settings[key] is null for a key not already in the file, so only existing keys can
            // be changed. Save with Modified writes only what changed.
            objConfig.AppSettings.Settings[key].Value = value;
            objConfig.Save(ConfigurationSaveMode.Modified);
        }
    }
}

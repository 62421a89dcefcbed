/*
 * Caches generated HTML fragments as .inc files in a per-skin folder under the site root. For each
 * key, a JcCacheUnit in the shared JcCacheProvider.CacheContainer tracks the last update time, the
 * refresh span, hit and update counts and extra string parameters. GetCacheContent returns the
 * file text while an entry is within its refresh span; otherwise it calls the supplied refresh
 * handlers and rewrites the file. The short overload supplies a handler that yields null
 * parameters. Remove and RemoveAll clear both files and entries, and GetCacheSize totals the
 * folder's files. Every member needs a live HttpContext to map the folder path.
 */
namespace Just.CmsKenel.Cache
{
    #region 命名空间引用

    using System.IO;
    using System.Web;
    using Just.CmsKenel.DAL.Member;
    using System;
    using Just.DataBase;
    using Just.Utility;
    using System.Text;

    #endregion

    /// <summary>
    /// 类说明：文件缓存管理器
    /// </summary>
    public class JcFileCache : ICacheManager
    {
        #region 公开方法

        /// <summary>
        /// 功能说明：获取缓存的方法集合
        /// </summary>
        /// <param name="sKey">缓存内容的标识</param>
        /// <param name="iRefreshTimeSpan">缓存的刷新时间间隔</param>
        /// <param name="cacheRefreshHandler">缓存项的刷新方法</param>
        /// <returns>返回缓存的内容</returns>
        public string GetCacheContent(string sKey, int iRefreshTimeSpan, JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler, out string[] arrParams, JcCacheUnit.ExtentParamsRefreshHandler paramRefreshHandler)
        {
            // Slashes in either direction become underscores, so the key maps to a single file
            // name in the cache folder. For example "news/list" becomes "news_list" and is stored
            // as "news_list.inc". Remove applies the same mapping, so both methods find the same
            // file and container key.
            sKey = sKey.Replace(@"\", "_").Replace(@"/", "_");
            JcCacheUnit cacheItem = null;
            string retStr = "";
            string sCachePath = System.Web.HttpContext.Current.Server.MapPath((JcGlobalMessage.GetMessage().RootPath + "IxdeLor/~JustHtmlCache/~" + JcGlobalMessage.GetMessage().SkinName + "/"));
            string sCacheFile=sCachePath+sKey+".inc";
            // The folder is created on first use so that the later WriteAllText calls have a
            // directory to write into.
            if(!Directory.Exists(sCachePath)){
                Directory.CreateDirectory(sCachePath);
            }
            // Lookup, counter updates, handler calls and file writes for every key run under one
            // lock on the shared container, so a refresh handler holds up all other
            // GetCacheContent calls while it runs.
            lock (JcCacheProvider.CacheContainer)
            {
            if (JcCacheProvider.CacheContainer.ContainsKey(sKey))
            {
                cacheItem = JcCacheProvider.CacheContainer[sKey];
                // An entry is fresh while its last update plus the span is still later than now.
                // With a 60 second span and a last update at 10:00:00, a call at 10:00:59 is
                // served from the file, while one at 10:01:00 regenerates. The span used is the
                // one stored when the entry was created; iRefreshTimeSpan is only read for new
                // entries.
                if (cacheItem.LastUpdateTime.AddSeconds(cacheItem.RefreshTimeSpan) > DateTime.Now)
                {
                    cacheItem.HitSum += 1;
                    if(File.Exists(sCacheFile)){
                        retStr=File.ReadAllText(sCacheFile,Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));
                    }else {
                        // Here the file is gone while the entry is still fresh, so the content is
                        // rebuilt and written back. LastUpdateTime, UpdateSum and ExtentParams
                        // stay unchanged.
                        retStr = cacheRefreshHandler();
                        File.WriteAllText(sCacheFile, retStr, Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));
                    }
                }
                else
                {
                    // For an expired entry, both the content and the extra parameters are rebuilt,
                    // and the new timestamp restarts the refresh window.
                    retStr = cacheRefreshHandler();
                    cacheItem.ExtentParams = paramRefreshHandler();
                    cacheItem.HitSum += 1;
                    cacheItem.LastUpdateTime = DateTime.Now;
                    cacheItem.UpdateSum += 1;
                    //重新保存缓存
                    File.WriteAllText(sCacheFile, retStr, Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));
                }
            }
            else
            {
                // On the first request for a key, the new entry starts with zero hits and zero
                // updates, so this initial build is counted in neither.
                retStr = cacheRefreshHandler();
                cacheItem = new JcCacheUnit();
                cacheItem.CacheContentRefreshMethod = cacheRefreshHandler;
                cacheItem.CacheKey = sKey;
                cacheItem.ExtentParams = paramRefreshHandler();
                cacheItem.HitSum = 0;
                cacheItem.LastUpdateTime = DateTime.Now;
                cacheItem.RefreshTimeSpan = iRefreshTimeSpan;
                cacheItem.UpdateSum = 0;
                JcCacheProvider.CacheContainer.Add(sKey, cacheItem);
                File.WriteAllText(sCacheFile, retStr, Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));
            }
            }
            // arrParams comes from the entry, so a fresh hit returns the parameters from the last
            // rebuild rather than from a new paramRefreshHandler call.
            arrParams = cacheItem.ExtentParams;
            return retStr;
        }

        /// <summary>
        /// 功能说明：获取缓存内容
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="iRefreshTimeSpan"></param>
        /// <param name="cacheRefreshHandler"></param>
        /// <returns></returns>
        public string GetCacheContent(string sKey, int iRefreshTimeSpan, JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler)
        {
            string[] arrStr;
            // The extra parameters are discarded, and GetNoneParams makes the stored ExtentParams
            // null.
            return GetCacheContent(sKey, iRefreshTimeSpan, cacheRefreshHandler, out arrStr, new JcCacheUnit.ExtentParamsRefreshHandler(GetNoneParams));
        }

        /// <summary>
        /// 功能说明：返回空的扩展参数
        /// </summary>
        /// <returns></returns>
        private string[] GetNoneParams()
        {
            return null;
        }

        /// <summary>
        /// 功能说明：根据指定的标识，移除指定缓存项
        /// </summary>
        /// <param name="sKey">缓存项的标识</param>
        /// <returns>是否成功移除</returns>
        public bool Remove(string sKey)
        {
            sKey = sKey.Replace(@"\", "_").Replace(@"/", "_");
            string sCachePath = System.Web.HttpContext.Current.Server.MapPath((JcGlobalMessage.GetMessage().RootPath + "IxdeLor/~JustHtmlCache/~" + JcGlobalMessage.GetMessage().SkinName + "/"));
            string sCacheFile = sCachePath + sKey + ".inc";
            // The file is deleted first. The returned flag comes only from removing the container
            // entry, not from whether a file existed.
            if (File.Exists(sCacheFile))
            {
                File.Delete(sCacheFile);
            } 
            return JcCacheProvider.CacheContainer.Remove(sKey);
        }

        /// <summary>
        /// 功能说明：移除所有缓存
        /// </summary>
        public void RemoveAll()
        {
            string sCachePath = System.Web.HttpContext.Current.Server.MapPath((JcGlobalMessage.GetMessage().RootPath + "IxdeLor/~JustHtmlCache/~" + JcGlobalMessage.GetMessage().SkinName + "/"));
            if (Directory.Exists(sCachePath))
            {
                // The recursive delete removes the whole per-skin folder; GetCacheContent
                // recreates it on its next call.
                Directory.Delete(sCachePath, true);
            }
            JcCacheProvider.CacheContainer.Clear();
        }

        /// <summary>
        /// 功能说明：获取缓存占用大小
        /// </summary>
        /// <returns></returns>
        public long GetCacheSize()
        {
            long iSize = 0;
            string sCachePath = System.Web.HttpContext.Current.Server.MapPath((JcGlobalMessage.GetMessage().RootPath + "IxdeLor/~JustHtmlCache/~" + JcGlobalMessage.GetMessage().SkinName + "/"));
            if (Directory.Exists(sCachePath))
            {
                // Directory.GetFiles without a search option lists only the folder's top level, so
                // subfolders are not counted. The result is 0 bytes when the folder does not
                // exist.
                string[] files = System.IO.Directory.GetFiles(sCachePath);
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = new FileInfo(files[i]);
                    if (fileInfo.Exists)
                    {
                        iSize += fileInfo.Length;
                    }
                } 
            }
            return iSize;
        }

        #endregion
    }
}

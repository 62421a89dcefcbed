/*
 * Declares a keyed cache. Each read passes a key, a refresh interval and a callback that rebuilds
 * the content when it is stale. An overload also returns extra string parameters through a second
 * callback.
 */
using System.Data.SqlClient;

namespace Just.CmsKenel.Cache
{
    public interface ICacheManager
    {
        /// <summary>
        /// 获取缓存的内容，如果缓存过期则调用回调函数更新
        /// </summary>
        string GetCacheContent(string sKey,int iRefreshTimeSpan,JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler);
        /// <summary>
        /// 获取带数据的缓存的内容，如果缓存过期则调用回调函数更新
        /// </summary>
        string GetCacheContent(string sKey,int iRefreshTimeSpan,JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler,
                                    out string[] arrParams,JcCacheUnit.ExtentParamsRefreshHandler paramRefreshHandler);
        

        bool Remove(string sKey);

        void RemoveAll();
        long GetCacheSize();

    }
}

/*
 * Caches strings in the shared JcCacheProvider.CacheContainer and rebuilds an entry through the
 * caller's delegate once its refresh interval in seconds has passed. GetCacheContent creates, hits
 * or refreshes an entry under a lock on that container and returns the content with optional extra
 * parameters. The shorter overload stores null parameters through GetNoneParams. Remove and
 * RemoveAll drop entries, and GetCacheSize totals the stored content lengths.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;

namespace Just.CmsKenel.Cache
{
	/// <summary>
	/// 基于内存的缓存方案类
	/// </summary>
    public class JcMemoryCache : ICacheManager
    {
        #region ICacheManager 成员

        /// <summary>
        /// 获取缓存内容
        /// </summary>
        /// <param name="sKey">缓存Key</param>
        /// <param name="iRefreshTimeSpan">更新时间间隔</param>
        /// <param name="cacheRefreshHandler">缓存更新委托方法</param>
        /// <param name="arrParams">返回带更新缓存相关参数</param>
        /// <param name="paramRefreshHandler">缓存更新相关参数委托方法</param>
        /// <returns></returns>
        public string GetCacheContent(string sKey, int iRefreshTimeSpan, JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler
            , out string[] arrParams, JcCacheUnit.ExtentParamsRefreshHandler paramRefreshHandler)
        {
            JcCacheUnit cc = null;

            // Holding the container lock keeps the lookup, refresh and Add for a key together, so
            // concurrent first calls for one key cannot both Add it.
            lock (JcCacheProvider.CacheContainer)
            {
            if (JcCacheProvider.CacheContainer.ContainsKey(sKey))
            {
                cc = JcCacheProvider.CacheContainer[sKey];
                // An entry is fresh while LastUpdateTime plus RefreshTimeSpan seconds is still
                // ahead: updated at 10:00:00 with 60, a call at 10:00:59 hits and one at 10:01:00
                // refreshes. Only the interval stored at creation applies, but a refresh calls the
                // delegates passed in now.
                if (cc.LastUpdateTime.AddSeconds(cc.RefreshTimeSpan) > DateTime.Now)
                {
                    //命中的使用
                    cc.HitSum += 1;
                }
                else
                {
                    //依赖无效，更新
                    cc.CacheContent = cacheRefreshHandler();
                    //更新相关参数
                    cc.ExtentParams = paramRefreshHandler();
                    cc.HitSum += 1;
                    // The timestamp is reset only after both delegates return, so if one throws
                    // the entry stays due and the next call tries again.
                    cc.LastUpdateTime = DateTime.Now;
                    cc.UpdateSum += 1;
                }
            }
            else
            {
                cc = new JcCacheUnit();
                cc.CacheContent = cacheRefreshHandler();
                cc.CacheContentRefreshMethod = cacheRefreshHandler;
                cc.CacheKey = sKey;
                //设置相关参数
                cc.ExtentParams = paramRefreshHandler();
                cc.HitSum = 0;
                cc.LastUpdateTime = DateTime.Now;
                cc.RefreshTimeSpan = iRefreshTimeSpan;
                cc.UpdateSum = 0;
                // Add comes last, so a delegate that throws on creation leaves no entry behind.
                JcCacheProvider.CacheContainer.Add(sKey, cc);
            }
            }
            arrParams = cc.ExtentParams;
            return cc.CacheContent;
        }

        /// <summary>
        /// 获取缓存内容
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="iRefreshTimeSpan"></param>
        /// <param name="cacheRefreshHandler"></param>
        /// <returns></returns>
        public string GetCacheContent(string sKey, int iRefreshTimeSpan, JcCacheUnit.CacheContentRefreshHandler cacheRefreshHandler)
        {
            string[] arrParams = null;
            // Entries created here store null ExtentParams, and a later call with a parameter
            // delegate still gets null until the entry next refreshes.
            return GetCacheContent(sKey, iRefreshTimeSpan, cacheRefreshHandler, out arrParams, GetNoneParams);
        }

        /// <summary>
        /// 返回空，用来记录更新时相关参数
        /// </summary>
        /// <returns></returns>
        private string[] GetNoneParams()
        {
            return null;
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public bool Remove(string sKey)
        {
            return JcCacheProvider.CacheContainer.Remove(sKey);
        }

        /// <summary>
        /// 删除所有缓存
        /// </summary>
        public void RemoveAll()
        {
            JcCacheProvider.CacheContainer.Clear();
        }

        #endregion

        /// <summary>
        /// 获取缓存空间大小
        /// </summary>
        public long GetCacheSize()
        {
            long lSize = 0;
            foreach (string sKey in JcCacheProvider.CacheContainer.Keys)
            {
                // Counts characters, not bytes: entries holding "abc" and "hello" give 8.
                lSize += JcCacheProvider.CacheContainer[sKey].CacheContent.Length;
            }
            return lSize;
        }
    }
}

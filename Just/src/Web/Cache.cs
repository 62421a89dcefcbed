/*
 * Wraps the ASP.NET cache of the current request (HttpContext.Current.Cache) in a generic static
 * class. Reads return typed values and fall back to default(T) when a key is missing or holds
 * another type. The non-generic Cache class exposes the framework's no-expiration constants and a
 * small holder that builds a file CacheDependency only when a file name is given. Every member
 * needs a live HttpContext.
 */
using System;
using System.Web;
using System.Collections;

namespace Just.Web
{
    /// <summary>
    /// Cache 用类于创建缓存变量的类。<typeparam name="T">
    /// 最后修改时间: 2008-12-31 下午
    /// </summary>
    public class Cache<T>
    {
        /// <summary>
        ///通过缓存的键值取得一个缓存变量的值 
        /// </summary>
        /// <param name="Key">缓存变量的键值。</param>
        public static T Get( string Key)
        {
            // A null or empty key returns default(T) without touching the cache.
            if (string.IsNullOrEmpty(Key) || HttpContext.Current.Cache[Key]==null)
            {
                return default(T);
            }
            else
            {
                Object obj = HttpContext.Current.Cache.Get(Key);
                // The is test also covers an entry that expired between the two lookups, since
                // null is never a T.
                if (obj is T)
                {
                    return (T)obj;
                }
                else
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 在缓存管理器的内部哈希表中插入缓存对象，并指定有效期。   
        /// </summary>
        /// <param name="Key">标识缓存对象的键。</param>
        /// <param name="Value">要缓存的值。</param>
        /// <param name="SlidingExpiration">用 System.TimeSpan 类型的参数表示当前对象不被访问时保持在缓存中的时间，以避免对象保持在缓存中不被删除。</param>
        /// <param name="cacheItemPriority">表示缓存对象的相对优先级。此值由枚举定义。</param>
        public static void Insert( string Key, T Value, TimeSpan SlidingExpiration, CacheItemPriority cacheItemPriority)
        {
            // An empty file name leaves MyCacheDependency null, so this overload inserts with
            // sliding expiration only and no file dependency.
            Insert(Key, Value, new Cache.CacheDependency(""), Cache.NoAbsoluteExpiration, SlidingExpiration, cacheItemPriority, null);
        }

        /// <summary>
        /// 缓存变量的值
        /// </summary>
        /// <param name="Key">缓存变量的键值。</param>
        /// <param name="Value">要缓存的值。</param>
        /// <param name="CacheDependency">CacheDependency 继承自 FileSystemInfo 对象，标识监视文件目录更改的对象。</param>
        /// <param name="AbsoluteExpiration">与相对到期策略相比，指定固定的时间值和此策略相关联的缓存对象过期。</param>
        /// <param name="SlidingExpiration">用 System.TimeSpan 类型的参数表示当前对象不被访问时保持在缓存中的时间，以避免对象保持在缓存中不被删除。</param>
        /// <param name="cacheItemPriority">表示缓存对象的相对优先级。此值由枚举定义。</param>
        /// <param name="onRemovedCallback">缓存项从缓存中移除时要调用的可选委托。；要通知的应用程序中的方法</param>
        public static void Insert(string Key, T Value, Cache.CacheDependency CacheDependency, DateTime AbsoluteExpiration, TimeSpan SlidingExpiration, CacheItemPriority cacheItemPriority, System.Web.Caching.CacheItemRemovedCallback onRemovedCallback)
        {
            // The priority is converted by its name, so every value of the passed enum must have a
            // same-named member in System.Web.Caching.CacheItemPriority; otherwise Enum.Parse
            // throws ArgumentException.
            System.Web.Caching.CacheItemPriority mpri = (System.Web.Caching.CacheItemPriority)Enum.Parse(typeof(System.Web.Caching.CacheItemPriority), cacheItemPriority.ToString(), false);
            // Insert replaces any existing entry under the same key.
            HttpContext.Current.Cache.Insert(Key, Value, CacheDependency.MyCacheDependency, AbsoluteExpiration, SlidingExpiration, mpri, onRemovedCallback);
        }

        /// <summary>
        /// 更新缓存变量的值
        /// </summary>
        /// <param name="Key">缓存变量的键值。</param>
        /// <param name="Value">要缓存的值。</param>
        public static bool Update(string Key, T Value)
        {
            T objModel = Get(Key);
            // Only a null result from Get stops the update. Get returns default(T) both for a
            // missing key and for an entry of another type.
            if (objModel == null)
            {
                return false;
            }
            // The indexer stores the value without the expiration, dependency or priority the
            // entry was first inserted with.
            HttpContext.Current.Cache[Key] = Value;
            return true;
        }

        /// <summary>
        /// 从缓存管理器的内部哈希表中移除指定的对象。
        /// </summary>
        /// <param name="Key">缓存变量的键值。</param>
        public static T Delete(string Key)
        {
            // Remove returns the removed object, or null for an unknown key, which yields
            // default(T).
            Object obj = HttpContext.Current.Cache.Remove(Key);
            if (obj is T)
            {
                return (T)obj;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// 从缓存管理器内部哈希表中移除所有的对象。
        /// </summary>
        public static void Clear(){
            IDictionaryEnumerator dicEnumerator = HttpContext.Current.Cache.GetEnumerator();
            while (dicEnumerator.MoveNext())
            {
                // Only entries whose value is a T are removed; items of other types stay.
                if (dicEnumerator.Value is T)
                {
                    HttpContext.Current.Cache.Remove(dicEnumerator.Key.ToString());
                }
            }
        }
        
    }

    /// <summary>
    /// 存放Cache类的一些属性、方法
    /// </summary>
    public class Cache
    {
        /// <summary>
        ///  返回一个绝对过期策略常数，该常数表示对象永不过期。
        /// </summary>
        public static DateTime NoAbsoluteExpiration
        {
            get{return System.Web.Caching.Cache.NoAbsoluteExpiration;}
        }

        /// <summary>
        /// 返回相对过期策略常数，该常数表示对象永不过期。
        /// </summary>
        public static TimeSpan NoSlidingExpiration
        {
            get { return System.Web.Caching.Cache.NoSlidingExpiration; }
        }

        /// <summary>
        /// 缓存变量类。类似于C#中的类
        /// </summary>
        public class CacheDependency
        {
            /// <summary>
            /// Cache 类型。用于创建缓存变量。
            /// </summary>
            public System.Web.Caching.CacheDependency MyCacheDependency = null;

            /// <summary>
            /// CacheDependency 的构造函数。如：CacheDependency("../XmlCache/Address/"+Key+".xml");
            /// </summary>
            /// <param name="filename"> 要跟缓存关连的文件名字。结构是： String.Format("/XmlCache/Address/{0}.xml", key)。</param>
            public CacheDependency(string filename)
            {
                // A null or empty name leaves MyCacheDependency null, which the cache accepts as
                // no dependency.
                if (!string.IsNullOrEmpty(filename))
                {
                    MyCacheDependency = new System.Web.Caching.CacheDependency(filename);
                }
            }
        }
    }
}

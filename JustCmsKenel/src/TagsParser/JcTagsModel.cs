/*
 * Holds the data for one tag-parsing pass. Immediate tag values live in a Hashtable, and deferred
 * values live in a dictionary of GetTagValue delegates that produce a string when called. The
 * model also holds the template and the tag prefix name.
 */
namespace Just.CmsKenel.TagsParser
{
    #region 命名空间引用

    using System.Collections.Generic;
using System.Collections;

    #endregion

    /// <summary>
    /// 类说明：标签数据模型，用于存放标签的数据。
    /// </summary>
    public class JcTagsModel
    {
        #region 委托

        /// <summary>
        /// 功能说明：延迟获取标签值的方法
        /// </summary>
        public delegate string GetTagValue();

        #endregion

        #region 私有变量
        /// <summary>
        /// Both collections start as null, so a caller must assign them before adding any tags.
        /// </summary>
        private Hashtable _htTags = null;
        private Dictionary<string, GetTagValue> _htDeferTags = null;
        /// <summary>
        /// Template and prefix default to empty strings.
        /// </summary>
        private string _sTemplate = "";
        private string _sTagPrevName = "";
        #endregion

        #region 公开属性

        /// <summary>
        /// 功能说明：返回标签Hash集合
        /// </summary>
        public Hashtable Tags
        {
            get{return  _htTags;}
            set{_htTags=value;}
        }

        /// <summary>
        /// 功能说明：返回标签列表
        /// </summary>
        public Dictionary<string, GetTagValue> DeferTags
        {
            get{return _htDeferTags;}
            set{_htDeferTags=value;}
        }

        /// <summary>
        /// 功能说明：标签模板路径
        /// </summary>
        public string Template
        {
            get {  return _sTemplate; }
            set { _sTemplate = value; }
        }

        /// <summary>
        /// 功能说明：标签解析的前缀名称
        /// </summary>
        public string TagPrevName
        {
            get { return  _sTagPrevName; }
            set { _sTagPrevName = value; }
        }

        #endregion
    }
}

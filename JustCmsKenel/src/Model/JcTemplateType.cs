/*
 * Holds the description of one template type: a module name, a remark, a channel ID and channel
 * folder, and a list of sub-template types. It only stores values: every property reads and writes
 * its backing field with no checks, and each one stays null until it is set.
 */
using System.Collections.Generic;

namespace Just.CmsKenel.Model 
{
    /// <summary>
    /// 模型模版类型
    /// </summary>
	public class JcTemplateType
	{
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcTemplateType()
        {
        }

        /// <summary>
        /// 模块名
        /// </summary>
        private string _module;
        public string Module
        {
            get { return _module; }
            set { _module = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// 分类ID
        /// </summary>
        private string _channelid;
        public string ChannelID
        {
            get { return _channelid; }
            set { _channelid = value; }
        }

        /// <summary>
        /// 分类文件夹
        /// </summary>
        private string _ChannelIDir;
        public string ChannelIDir
        {
            get { return _ChannelIDir; }
            set { _ChannelIDir = value; }
        }

        /// <summary>
        /// 子模版类型
        /// </summary>
        private List<JcSubTemplateType> _subtemplatetype;
        /// <summary>
        /// The getter returns the stored list itself, so a caller that adds to it changes this
        /// object. It is null until a list is assigned.
        /// </summary>
        public List<JcSubTemplateType> SubTemplateType
        {
            get { return _subtemplatetype; }
            set { _subtemplatetype = value; }
        }
	}
}

using Just.Utility;
using Just.DataBase;
using Just.CmsKenel.DAL;
using Just.CmsKenel.DAL.Channel;
using Just.CmsKenel.Model;
using Just.CmsKenel.Update;

namespace Just.CmsKenel.Html
{
	/// <summary>
    /// 通过JcChannelHtmlBuild类静态方法生成频道静态页面，如果生成频道有特殊需求，
    /// 可以通过该接口继承JcChannelHtmlBuild类并在子类中生成相应的方法实现。
    /// </summary>
    public interface IChannelHtmlBuild
	{
        /// <summary>
        /// 生成频道单页面
        /// </summary>
        void MakeChannelIndex(int iChannelID);

        /// <summary>
        /// 生成指定频道所有信息列表
        /// </summary>
        void MakeList(int iChannelID, bool isMakeAllClass);
        /// <summary>
        /// 生成指定频道指定类别的信息列表
        /// </summary>
        void MakeClassList(int iChannelID, int iClassID);
        /// <summary>
        /// 生成单个信息静态页面
        /// </summary>
        void MakeView(int iViewID);
        /// <summary>
        /// 生成单个信息静态页面
        /// </summary>
        /// <param name="sIDList">ID列表以,隔开</param>
        void MakeView(string sIDList);
        /// <summary>
        /// 生成多个指定类别的信息静态页面
        /// </summary>
        void MakeAllView(string sClassIDList);
        /// <summary>
        /// 生成指定频道所有信息静态页面
        /// </summary>
        void MakeAllView(int iChannelID);
    }
}

/*
 * A template-driven list control that renders the extended URLs attached to one channel and
 * record. Once ChannelID and RecordID are set, InitRecordSet loads the matching JT_ExtentUrl rows
 * and InitTagList turns each row into tags for the ExtentUrlList template. It renders either on
 * its own through the cache or from a captured list tag through GetExtentUrlByMatch.
 */
using System;
using Just.CmsKenel;
using System.ComponentModel;
using System.Web.UI;
using System.Text.RegularExpressions;
using Just.CmsKenel.DAL.Utility;
using System.Data;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 扩展地址列表
    /// </summary>
    [ToolboxData("<{0}:JcExtentUrlList runat=server></{0}:JcExtentUrlList>")]
    public class JcExtentUrlList : JcCmsListBase
    {
        /// <summary>
        /// Both IDs default to 0, can only be written, and feed the filter in InitRecordSet.
        /// </summary>
        private int iRecordID = 0;
        /// <summary>
        /// 设置对应记录id
        /// </summary>
       [Category("Data"), Description("设置对应记录ID")]
        public int RecordID
        {
            set { iRecordID = value; }
        }
        private int iChannelID = 0;
        /// <summary>
        /// 设置对应频道id
        /// </summary>
        [Category("Data"), Description("设置对应频道ID")]
        public int ChannelID
        {
            set { iChannelID = value; }
        }
        /// <summary>
        /// 构造方法 
        /// </summary>
        public JcExtentUrlList()
        {
            TemplateName = "ExtentUrlList";
            sNoneRecordMessage = "";
        }

        protected override void InitRecordSet()
        {
            sTemplate = TemplateHtml;

            JcExtentUrlRSet rsLoad = new JcExtentUrlRSet();
            rsLoad.LoadWithChannel(iChannelID, iRecordID);
            _dtDataSource = rsLoad.DataTable;
        }

        protected override void InitTagList(DataRow row)
        {
            htCommonTags.Add("地址ID", row["ID"]);
            htCommonTags.Add("地址标题", row["UrlTitle"]);
            htCommonTags.Add("文件地址", row["UrlPath"]);
            // The link points to DownPage.aspx under the site root with the row ID, not to the
            // stored UrlPath.
            htCommonTags.Add("地址链接", JcGlobalMessage.GetMessage().RootPath + "IxdeLor/DownPage.aspx?DownID=" + Convert.ToString(row["ID"]));
        }

        /// <summary>
        ///  根据捕获对象生成扩展字段的Html
        /// 注意这些标签应该是外层的模型标签（扩展字段标签模型）
        /// </summary>
        /// <param name="match">捕获到的扩展字段的模型标签的对象</param>
        /// <returns></returns>
        public string GetExtentUrlByMatch(Match match)
        {
            try
            {
                // When the match lacks a ListHtml group, the current TemplateHtml is kept and the
                // list still renders.
                if (match.Success)
                {
                    if (match.Groups["ListHtml"].Success)
                    {
                        TemplateHtml = match.Groups["ListHtml"].Value;
                    }
                }
                return GetListHtml();
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is carried into the new exception.
                throw new Exception("根据捕获的扩展地址模板生成扩展地址时出现异常:" + ex.Message);
            }
        }

        public override string GetRenderHtml()
        {
            // The output is cached with no extra key parts, unlike the paged lists that add the
            // current page.
            return this.GetCacheHtml(GetListHtml);
        }
    }
}

/*
 * Lists the foreign languages of one member. InitRecordSet loads that member's language rows into
 * the data source, and InitTagList exposes each row's name and level as template tags. Rendered
 * HTML is cached per member id.
 */
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Cache;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcMemberLanguageList runat=server></{0}:JcMemberLanguageList>")]
    public class JcMemberLanguageList : JcCmsListBase
    {
        string sMemberID = "";

        public JcMemberLanguageList()
        {
            TemplateName = "MemberLanguageList";
        }

        protected override void InitRecordSet()
        {
            StringBuilder sbHeader = new StringBuilder();
            // The template is looked up by both TemplateName and SkinName.
            sTemplate = JcTemplate.GetTemplate(TemplateName, SkinName);
            JcMemberLanguageRSet jrs = new JcMemberLanguageRSet();
            jrs.LoadByMemberID(MemberID);
            _dtDataSource = jrs.DataTable;
        }

        protected override void InitTagList(System.Data.DataRow row)
        {
            // The tags are cleared for each row, so a row starts with only its own two tags and
            // not the previous row's values.
            htCommonTags.Clear();
            htCommonTags.Add("外语名称", row["LanguageName"]);
            htCommonTags.Add("外语水平", row["LanguageLevel"]);
        }

        /// <summary>
        /// 设置或获取会员id
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置或获取会员id")]
        public string MemberID
        {
            // A request value named MemberID overrides the value set on the control.
            get { return GetRequestString("MemberID", sMemberID); }
            set { sMemberID = value; }
        }

        public override string GetRenderHtml()
        {
            return GetCacheHtml(GetListHtml, new string[]{MemberID});
        }
    }
}

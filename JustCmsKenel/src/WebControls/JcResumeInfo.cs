/*
 * Renders one member's resume as HTML through a named template. GetRenderHtml first runs
 * InitTagList, which picks the template for the current skin and loads the resume row found by
 * member id. InitTagList also counts a hit when the refresh check allows it, and fills the common
 * tag table with resume fields and with HTML from the language, education, experience and family
 * lists. GetRenderHtml then asks the base class for cached output keyed by the member id. When no
 * resume exists, the template text is replaced by a notice.
 */
using System;
using System.ComponentModel;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 简历资料信息显示模块
    /// </summary>
    [System.Web.UI.ToolboxData("<{0}:JcResumeInfo runat=server></{0}:JcResumeInfo>")]
    public class JcResumeInfo : JcCmsControlBase
    {
        public JcResumeInfo()
        {
            TemplateName = "ResumeInfo";
        }

        /// <summary>
        /// 会员id
        /// </summary>
        [Description("设置或获取会员id"), Category("Appearance")]
        public string MemberID
        {
            get { return GetRequestString("MemberID", sMemberID); }
            set { sMemberID = value; }
        }

        private string sMemberID = "";

        /// <summary>
        /// 初始化
        /// </summary>
        protected void InitTagList()
        {
            // The template is loaded before the lookup so that the not-found branch can overwrite
            // it with the notice.
            sTemplate = JcTemplate.GetTemplate(TemplateName, SkinName);

            // The string constructor queries for the resume id; with no match its key is 0, and
            // EOF after FillTable decides which branch runs.
            JcResumeRecord resumeData = new JcResumeRecord(this.MemberID);

            resumeData.FillTable();

            if (!resumeData.EOF)
            {

                //增加访问统计
                if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
                {
                    // The new hit count is written back with Update before any tags are filled.
                    resumeData["Hits"] = Convert.ToInt32(resumeData["Hits"]) + 1;//访问次数加1
                    resumeData.Update();
                }


                // Tag names map to raw column values, which are placed in the table without any
                // formatting.
                htCommonTags.Add("会员ID", resumeData["MemberID"]);
                htCommonTags.Add("中文姓名",resumeData["CnName"]);
                htCommonTags.Add("英文姓名", resumeData["EnName"]);
                htCommonTags.Add("性别", resumeData["Sex"]);
                htCommonTags.Add("年龄", resumeData["Age"]);
                htCommonTags.Add("身高", resumeData["Stature"]);
                htCommonTags.Add("籍贯", resumeData["NativePlace"]);
                htCommonTags.Add("民族", resumeData["Nation"]);
                htCommonTags.Add("出生日期", resumeData["Birthday"]);
                htCommonTags.Add("期望薪水", resumeData["AnticipantEmolument"]);
                htCommonTags.Add("政治面貌", resumeData["PoliticalBackground"]);
                htCommonTags.Add("档案存放", resumeData["ArchivesDepositary"]);
                htCommonTags.Add("最高学历", resumeData["Diploma"]);
                htCommonTags.Add("毕业时间", resumeData["FinishStudyTime"]);
                htCommonTags.Add("户口所在",resumeData["Residence"]);
                htCommonTags.Add("最高职称", resumeData["ProfessionalTitle"]);
                htCommonTags.Add("婚姻状况", resumeData["Marriage"]);
                htCommonTags.Add("体重", resumeData["Avoirdupois"]);
                htCommonTags.Add("电子邮箱", resumeData["Mail"]);
                htCommonTags.Add("身份证", resumeData["IDCard"]);
                htCommonTags.Add("视力",resumeData["Eyesight"]);
                htCommonTags.Add("血型", resumeData["BloodType"]);
                htCommonTags.Add("联系地址", resumeData["HomeAddress"]);
                htCommonTags.Add("邮政篇码", resumeData["PostCode"]);
                htCommonTags.Add("通迅地址", resumeData["ContactAddress"]);
                htCommonTags.Add("联系电话", resumeData["Phone"]);
                htCommonTags.Add("计算机水平", resumeData["ComputerAbility"]);
                htCommonTags.Add("社会保险号", resumeData["SocialInsuranceCode"]);
                htCommonTags.Add("住房公积金号", resumeData["AccumulationFundCode"]);
                htCommonTags.Add("自我介绍", resumeData["Info"]);
                htCommonTags.Add("技能特长", resumeData["StrongSuit"]);

                //获取外语水平
                JcMemberLanguageList myLanguageList = new JcMemberLanguageList();
                // Each sub-list gets the same MemberID and renders its own HTML fragment, which
                // becomes the value of one tag.
                myLanguageList.MemberID = MemberID;
                htCommonTags.Add("外语水平", myLanguageList.GetListHtml());

                //获取教育经历
                JcMemberEducationList myEducationList = new JcMemberEducationList();
                myEducationList.MemberID = MemberID;
                htCommonTags.Add("教育经历", myEducationList.GetListHtml());

                //获取工作经验
                JcMemberExperienceList myExperienceList = new JcMemberExperienceList();
                myExperienceList.MemberID = MemberID;
                htCommonTags.Add("工作经验", myExperienceList.GetListHtml());

                //获取家庭成员
                JcMemberFamilyList myFamilyList = new JcMemberFamilyList();
                myFamilyList.MemberID = MemberID;
                htCommonTags.Add("家庭成员", myFamilyList.GetListHtml());

                // The member id is placed in front of the existing page title.
                Page.Title = Convert.ToString(resumeData["MemberID"]) + "的简历 " + Page.Title;

            }
            else
            {
                // The notice replaces the template itself, so it is rendered in place of the
                // resume.
                sTemplate = "您访问的简历信息已不存在,请从正常链接点击进入";
            }
        }

        public override string GetRenderHtml()
        {
            // InitTagList runs on every render, before the cache call, so the database reads and
            // the hit count happen even when cached HTML is returned.
            InitTagList();

            // The member id is passed to GetCacheHtml as the key variation, and GetSingleHtml is
            // passed as the producer of the HTML.
            return GetCacheHtml(GetSingleHtml, new string[] { MemberID.ToString() });
        }

    }
}

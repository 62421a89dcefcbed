/*
 * Renders one job posting. InitTagList loads the template by TemplateName and SkinName, then the
 * job record for JobID. It raises the hit count when CheckRefreshSpan allows it and fills the
 * tags. If no record matches, it replaces the template with a not-found message instead. Output is
 * cached per JobID.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Just.CmsKenel.TagsParser;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcJobInfo runat=server></{0}:JcJobInfo>")]
	public class JcJobInfo:JcCmsControlBase
	{
		private int iJobID = 0;

		public JcJobInfo()
		{
			TemplateName = "JobInfo";
		}

		#region 属性
		/// <summary>
		/// 设置或获取日志ID
		/// </summary>
		[Category("Appearance"),Description("设置或获取日志ID")]
		public int JobID
		{
			get{return GetRequestInt("JobID",iJobID);}
			set{iJobID = value;}
		}
		#endregion

	
		protected override void InitTagList()
		{
			this.sTemplate = JcTemplate.GetTemplate(TemplateName,SkinName);
			base.InitTagList();

			Just.CmsKenel.DAL.Job.JcJobRecord recordObj = new Just.CmsKenel.DAL.Job.JcJobRecord(JobID);
			
			recordObj.FillTable();
			
			if(!recordObj.EOF)
			{
				// Hits are increased and saved only when CheckRefreshSpan returns true, and 浏览次数
				// below shows the increased value because it is read afterwards.
				if(Just.CmsKenel.DAL.Member.JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
				{
					recordObj["Hits"] = Convert.ToInt32(recordObj["Hits"])+1;
					recordObj.Update();
				}
				

				htCommonTags.Add("职位名称",recordObj["JobName"]);
				htCommonTags.Add("职位描述",recordObj["JobDescription"]);
				htCommonTags.Add("职位要求",recordObj["JobRequire"]);
				htCommonTags.Add("工作地点",recordObj["WorkPlace"]);
				htCommonTags.Add("开始时间",recordObj["BeginTime"]);
				htCommonTags.Add("结束时间",recordObj["EndTime"]);
				htCommonTags.Add("薪资待遇",recordObj["Emolument"]);
				htCommonTags.Add("职位类别",recordObj["ClassName"]);
				htCommonTags.Add("浏览次数",recordObj["Hits"]);

				htCommonTags.Add("应聘人数",recordObj["MemberJobSum"]);
				// The apply link is a javascript: call to AddMyJob with the record ID.
				htCommonTags.Add("应聘链接","javascript:AddMyJob(" + Convert.ToString(recordObj["ID"])+ ");");
				
				// The job name is prepended to whatever page title is already set.
				this.Page.Title = Convert.ToString(recordObj["JobName"])+this.Page.Title;
			}
			else
			{
				sTemplate = "您访问的职位信息已不存在,请从正常链接点击进入";
			}
		}


	

		public override string GetRenderHtml()
		{
			return GetCacheHtml(new OnRenderHtml(GetSingleHtml),new string[]{JobID.ToString()});
		}

	}
}

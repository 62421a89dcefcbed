/*
 * Renders an order form from the OrderPost template and stores submitted orders. InitTagList turns
 * template tags into input fields plus a hidden Post field. When a request carries Post,
 * GetRenderHtml checks the member's posting interval, writes the form values to a guestbook record
 * and builds an alert script. That script is put in front of the cached form HTML.
 */
namespace Just.CmsKenel.WebControls
{
	using System;
	using System.ComponentModel;
	using Just;
	using Just.CmsKenel.DAL.Member;
	using Just.CmsKenel.DAL.GuestBook;
	using Just.Utility;
	using Just.Web;

	/// <summary>
	/// 订单模块控件
	/// </summary>
	[System.Web.UI.ToolboxData("<{0}:JcOrderPost runat=server></{0}:JcOrderPost>")]
	public class JcOrderPost : JcCmsControlBase
	{
		/// <summary>
		/// Empty CSS class names mean no class attribute is emitted.
		/// </summary>
		private string sSingleInputCssClass = "";
		private string sMultiInputCssClass = "";
		private string sSubmitImage = "";
		private string sSuccessMessage = "发送订单成功";
		/// <summary>
		/// Default redirect after a successful order, built from the site root when the control is
		/// constructed.
		/// </summary>
		private string sSuccessRedirect = JcGlobalMessage.GetMessage().RootPath+"Order.aspx";

		/// <summary>
		/// 创建一个订单模块
		/// </summary>
		public JcOrderPost() : base()
		{
			this.TemplateName="OrderPost";
		}
		

		/// <summary>
		/// 获取单模块更新后的HTML
		/// </summary>
		/// <returns></returns>
		protected string GetOrderPostHtml()
		{
			string sHtml = GetSingleHtml();
			// The empty action posts back to the current page, where GetRenderHtml picks up the
			// Post field.
			sHtml = string.Format("<form method=\"post\" action=\"\">{0}</form>",sHtml);
			return sHtml;
		}

		/// <summary>
		/// 获取模块渲染Html
		/// </summary>
		/// <returns></returns>
		public override string GetRenderHtml()
		{
			string sRet="";
			//判断是否需要提交订单
			if(this.Page.Request.Form["Post"] != null)
			{
				// Any exception while checking or saving is caught below, so a failed order still
				// renders the form.
				try
                {
                    // CheckPostTime gates submissions by time since the last post; when it fails
                    // nothing is saved and the remaining seconds are reported instead.
                    if (JcMemberRecord.GetLoginInfo().CheckPostTime())
                    {
                        JcGuestBookRecord record = new JcGuestBookRecord(0);
                        record.FillTable();
                        // The poster name is cut to 20 characters without HTML, with the default
                        // passed to GetRequestFormStr; the other text fields are HTML-encoded
                        // instead.
                        record["PosterName"] = JcString.LeftWithoutHtml(GetRequestFormStr("txtPosterName", "匿名"), 20);
                        record["Mail"] = JcString.EncodeHtml(GetRequestFormStr("txtMail", ""));
                        record["Content"] = JcString.EncodeHtml(GetRequestFormStr("txtContent", "无内容"));
                        record["PosterIP"] = JcWeb.GetIP();
                        // IsMember comes from IsLogin, while MemberID is taken from the login info
                        // either way.
                        record["IsMember"] = JcMemberRecord.IsLogin() ? 1 : 0;
                        record["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
                        record["AddTime"] = DateTime.Now;
                        record["CompanyName"] = JcString.EncodeHtml(GetRequestFormStr("txtCompanyName", ""));
                        record["Telphone"] = JcString.EncodeHtml(GetRequestFormStr("txtTelphone", ""));
                        record["Address"] = JcString.EncodeHtml(GetRequestFormStr("txtAddress", ""));
                        record["Title"] = JcString.EncodeHtml(GetRequestFormStr("txtTitle", ""));
                        record["Fex"] = JcString.EncodeHtml(GetRequestFormStr("txtFex", ""));
                        record["PostCode"] = JcString.EncodeHtml(GetRequestFormStr("txtPostCode", ""));
                        // Every entry this control saves gets BookType 1.
                        record["BookType"] = 1;

                        record.Insert();
                        // SuccessMessage and SuccessRedirect are placed inside single-quoted
                        // JavaScript strings as they are.
                        sRet = string.Format("<script type=\"text/javascript\">alert('{0}');window.location.href='{1}';</script>", this.SuccessMessage, this.SuccessRedirect);
                        // The post timer is reset only after Insert succeeds, so a failed save
                        // leaves the wait unchanged.
                        JcMemberRecord.GetLoginInfo().ResetPostTime();
                    }
                    else
                    {
                        sRet = string.Format("<script type=\"text/javascript\">alert('{0}');</script>", "您需要等待[" + JcMemberRecord.GetLoginInfo().NextPostNeedTime.ToString() + "]秒后才能提交订单！");

                    }
				}
				catch (Exception ex)
				{
					sRet = string.Format("<script type=\"text/javascript\">alert('{0}');</script>","提交订单失败，请稍后重试。该错误操作已记录日志中。");
					// The visitor sees a fixed message while the exception text goes to the log at
					// Exception level.
					this.WriteLog("提交订单失败:" + ex.Message,WarnLevel.Exception);
				}
			}
			// The script, if any, comes before the form, so the form HTML is returned on every
			// request, posted or not.
			return sRet + GetCacheHtml(new OnRenderHtml(this.GetOrderPostHtml));
		}
		
		

		/// <summary>
		/// 初始化标签列表
		/// </summary>
		protected override void InitTagList()
		{
			// The template is copied into sTemplate before base.InitTagList runs.
			this.sTemplate = this.TemplateHtml;
			base.InitTagList();

			string sSingleCssHtml = "";
			string sMultiCssHtml = "";
			// The class attribute ends in a space so it can sit before type; for example inp
			// yields class="inp" type="text".
			if( sSingleInputCssClass.Length > 0)
			{
				sSingleCssHtml = "class=\"" + this.sSingleInputCssClass + "\" ";
			}
			if ( sMultiInputCssClass.Length > 0)
			{
				sMultiCssHtml = "class=\"" + this.sMultiInputCssClass + "\" ";
			}

			// The hidden Post field carries the control ID, but GetRenderHtml only tests that Post
			// exists, not its value. The {JustForm:Width} placeholder is left as it is in each
			// field's markup.
			this.htCommonTags.Add("联系人","<input type=\"hidden\" name=\"Post\" value=\"" + this.ID + "\" /><input " + sSingleCssHtml + "type=\"text\" name=\"txtPosterName\" id=\"txtPosterName\"{JustForm:Width}/>");
			this.htCommonTags.Add("邮箱","<input " + sSingleCssHtml + "type=\"text\" name=\"txtMail\" id=\"txtMail\"{JustForm:Width}/>");
			this.htCommonTags.Add("内容","<textarea " + sMultiCssHtml + "name=\"txtContent\" id=\"txtContent\" rows=\"8\"{JustForm:Width}></textarea>");
			this.htCommonTags.Add("联系地址","<input " + sSingleCssHtml + "type=\"text\" name=\"txtAddress\" id=\"txtAddress\"{JustForm:Width}/>");
			this.htCommonTags.Add("公司名称","<input " + sSingleCssHtml + "type=\"text\" name=\"txtCompanyName\" id=\"txtCompanyName\"{JustForm:Width}/>");
			this.htCommonTags.Add("联系电话","<input " + sSingleCssHtml + "type=\"text\" name=\"txtTelphone\" id=\"txtTelphone\"{JustForm:Width}/>");
			this.htCommonTags.Add("产品名称","<input " + sSingleCssHtml + "type=\"text\" name=\"txtTitle\" id=\"txtTitle\"{JustForm:Width}/>");
			this.htCommonTags.Add("传真","<input " + sSingleCssHtml + "type=\"text\" name=\"txtFex\" id=\"txtFex\"{JustForm:Width}/>");
			this.htCommonTags.Add("邮编","<input " + sSingleCssHtml + "type=\"text\" name=\"txtPostCode\" id=\"txtPostCode\"{JustForm:Width}/>");
			// A configured image replaces the default submit button, with the site path tag in its
			// URL swapped for RootPath. Both buttons call CheckOrderPost() and cancel the submit
			// when it returns false.
			if (this.sSubmitImage.Length > 0)
			{
				this.htCommonTags.Add("订单按钮","<input type=\"image\" name=\"imageField\" src=\"" + this.sSubmitImage.Replace("{JustTag:网站路径}",JcGlobalMessage.GetMessage().RootPath) + "\" onclick=\"return CheckOrderPost();\" />");
			}
			else
			{
				this.htCommonTags.Add("订单按钮","<input type=\"submit\" value=\"提交订单\" onclick=\"return CheckOrderPost();\" />");
			}
		}


		#region 属性
		/// <summary>
		/// 设置单行文本框样式名
		/// </summary>
		[Category("Appearance"),Description("设置单行文本框样式名")]
		public string SingleInputCssClass
		{
			// Write-only; the value is read only in InitTagList.
			set{ this.sSingleInputCssClass = value;}
		}

		/// <summary>
		/// 设置多行文本框样式名
		/// </summary>
		[Category("Appearance"),Description("设置多行文本框样式名")]
		public string MultiInputCssClass
		{
			set{ this.sMultiInputCssClass = value;}
		}

		/// <summary>
		/// 设置提交按钮图片路径
		/// </summary>
		[Category("Appearance"),Description("设置多行文本框样式名")]
		public string SubmitImage
		{
			set{ this.sSubmitImage = value;}
		}
		
		/// <summary>
		/// 获取或设置成功提交订单后的消息提示
		/// </summary>
		[Category("Appearance"),Description("获取或设置成功发表留言后的消息提示")]
		public string SuccessMessage
		{
			get{ return this.sSuccessMessage;}
			set{ this.sSuccessMessage=value;}
		}

		/// <summary>
		/// 获取或设置成功提交订单后转向地址
		/// </summary>
		[Category("Appearance"),Description("获取或设置成功发表留言后转向地址,默认为不转向")]
		public string SuccessRedirect
		{
			get{ return this.sSuccessRedirect;}
			set{ this.sSuccessRedirect=value;}
		}
		#endregion
	}
}

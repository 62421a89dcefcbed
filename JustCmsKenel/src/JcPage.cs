/*
 * Base page for the site's pages. On init it hides the result box; later calls to ShowResult fill
 * and show it again. Permission checks end the request through Alert (message, then back one page)
 * or Redirect (message, then the login page); both write a script and call Response.End, so
 * processing stops after a failed check. Query and form readers fall back to a default value on a
 * missing or bad value. Channel, power and class members all derive from the "channelid" query
 * value read through GetRequestInt.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just;
using Just.DataBase;
using Just.Web;
using Just.CmsKenel;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel
{
	/// <summary>
    /// 对网页页面执行进行改写并附加自定义功能.可以直接使用Page提供的所有命令
	/// </summary>
    public class JcPage : Page
	{
		private int iChannelID;
		private string sChannelName;

		/// <summary>
		/// Runs before any handler can call ShowResult, so the box stays hidden unless this request
		/// shows a result.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit( e );
            HideResult();
        }

		/// <summary>
        /// 显示操作结果
        /// </summary>
        public void ShowResult(string sMessage)
        {
            // With no control of that ID the message is dropped silently; when it exists it must
            // be an HtmlGenericControl (e.g. a div with runat=server), or the cast below throws.
            if (this.FindControl("JustResultBox") != null)
            {
                HtmlGenericControl divResult = (HtmlGenericControl)this.FindControl("JustResultBox");
                // The message is inserted as raw HTML inside the box markup; the Close element
                // hides the box on the client by its ID.
                sMessage = @"<div class=""Menu""><div class=""Title"">操作结果</div><div class=""Close"" onclick=""if ($('JustResultBox') != null){$('JustResultBox').style.display = 'none';}""></div></div><div class=""Content"">" + sMessage + "</div><div class=\"Bottom\"></div>";
                divResult.InnerHtml = sMessage;
                divResult.Visible = true;

            }
        }

        /// <summary>
        /// 显示操作结果，并记录操作日志
        /// </summary>
        public void ShowResult(string sMessage, int iStatus)
        {
            // The log row is written before the box is filled, so a database error here throws
            // before anything is shown.
            WriteLog(sMessage, iStatus);
            ShowResult(sMessage);
        }

        /// <summary>
        /// 隐藏操作结果
        /// </summary>
        public void HideResult()
        {
            // Same lookup as ShowResult; a page without the box is left unchanged.
            if (this.FindControl("JustResultBox") != null)
            {
                HtmlGenericControl divResult = (HtmlGenericControl)this.FindControl("JustResultBox");
                divResult.Visible = false;
            }
        }

        /// <summary>
        /// 根据布局设置隐藏不显示的内容模块
        /// </summary>
		protected void SetCustomLayout(JcLayoutOption LayOption, int iChannelID)
        {
            //获取当前用户的布局数据
            System.Collections.Generic.List<Just.CmsKenel.Model.JcLayoutElement> listData = JcLayoutConfig.Get(LayOption, iChannelID);
            // Only elements that are Optional and switched off are hidden; required elements are
            // never touched, whatever their Visible flag.
            foreach (Just.CmsKenel.Model.JcLayoutElement element in listData)
            {
                if (element.Optional && !element.Visible)
                {
                    try
                    {
                        // FindControl returns null for an unknown TagName, and setting Visible on
                        // null throws; the catch below skips that element and goes on with the
                        // rest.
                        this.Page.FindControl(element.TagName).Visible = false; //隐藏了内容模块
                    }
                    catch (Exception ex)
                    {
                        continue;       //当对象不存在而抛出异常时,继续执行本段代码中的其他工作,
                    }
                }
            }
        }

        /// <summary>
        /// 根据权限设置显示隐藏页面按钮
        /// </summary>
        /// <param name="iChannelID">栏目ID</param>
        protected void HiddenLayoutButton(JcLayoutOption LayOption, int iChannelID)
        {
            // Users with CustomView keep every layout button; for the others all buttons are
            // hidden, Optional or not.
            if (!JcMemberRecord.GetLoginInfo().CustomView)
            {

                System.Collections.Generic.List<Just.CmsKenel.Model.JcLayoutElement> listData = JcLayoutConfig.Get(LayOption, iChannelID);
                foreach (Just.CmsKenel.Model.JcLayoutElement element in listData)
                {
                    try
                    {
                        //按钮以"btn_"+elementid的规则命名
                        this.Page.FindControl("btn_" + element.TagName).Visible = false; 
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }

                // The row holding the view controls is hidden only when it exists, so pages
                // without it don't throw.
                if (this.Page.FindControl("divCustomViewControl") != null)
                {
                    this.Page.FindControl("divCustomViewControl").Visible = false; //隐藏DIV显示行
                }
            }
        }

        /// <summary>
        /// 检查权限-管理员权限,如果不通过,则返回结论
        /// </summary>
        /// <param name="sPower">权限说明</param>
        public void CheckAdminPage(string sPower)
        {
            // Success and any status not listed fall into default and return, so the page runs on;
            // NoPower sends the user back, and Timeout or NoAdminStatus go to the admin login
            // under AdminPath.
            switch (JcMemberRecord.CheckAdminPower(sPower))
            {
                case JcMemberLoginInfo.LoginStatus.NoPower:
                    Alert("本操作需要[" + sPower + "]权限才能完成,您的权限不足!");
                    break;
                case JcMemberLoginInfo.LoginStatus.Timeout:
                    Redirect("您还未登录,或者您过久时间未活动导致登录信息丢失.无法进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                    break;
                case JcMemberLoginInfo.LoginStatus.NoAdminStatus:
                    Redirect("您必须以管理员状态登录才可以进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 多权限检查-管理员权限,如果不通过,则返回结论
        /// </summary>
        /// <param name="sPowers">权限说明</param>
        /// <param name="isAllPass">true:所列的权限全部通过才行. false:所列的权限有1个通过就算过. 多数情况下,都是要全部通过算过的.</param>
        public void CheckAdminPage(string sPowers, bool isAllPass)
        {
            // Example "A,B,C": i counts Success results and sMsg collects NoPower names, so A and
            // C passing with B refused gives i = 2 and sMsg = "B". Timeout or NoAdminStatus on any
            // name redirects at once and ends the response.
            string[] arr = sPowers.Split(',');
            int i = 0;
            string sMsg = "";

            for (int j = 0; j < arr.Length; j++)
            {
                switch (JcMemberRecord.CheckAdminPower(arr[j]))
                {
                    case JcMemberLoginInfo.LoginStatus.Success:
                        i++;
                        break;
                    case JcMemberLoginInfo.LoginStatus.NoPower:
                        if (sMsg.Length > 0)
                        {
                            sMsg = sMsg + "," + arr[j];
                        }
                        else
                        {
                            sMsg = arr[j];
                        }
                        break;
                    case JcMemberLoginInfo.LoginStatus.Timeout:
                        Redirect("您还未登录,或者您过久时间未活动导致登录信息丢失.无法进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                        break;
                    case JcMemberLoginInfo.LoginStatus.NoAdminStatus:
                        Redirect("您必须以管理员状态登录才可以进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                        break;
                }
            }

            // All-pass needs i equal to the number of names; in the example 2 < 3 alerts with
            // "[B]". A status outside the switch also counts as a failure but adds no name to
            // sMsg.
            if (isAllPass)
            {
                if (i < arr.Length)
                {
                    Alert("本操作需要[" + sMsg + "]权限才能完成,您的权限不足!");
                }
            }

            else
            {
                // Any-pass fails only when no name succeeded; refused names "A,B" are then shown
                // as "A 或者 B".
                if (i == 0)
                {
                    Alert("本操作需要[" + sMsg.Replace(",", " 或者 ") + "]权限才能完成,您的权限不足!");
                }
            } 
        }

        /// <summary>
        /// 检查指定频道Admin权限；如果不通过,则返回结论跳转过去。
        /// </summary>
        protected void CheckAdminChannelPower()
        {
            // Checks the channel from the "channelid" query value; the NoPower message looks up
            // that channel's title to name it.
            switch (JcMemberRecord.CheckAdminChannelPower(ChannelID))
            {
                case JcMemberLoginInfo.LoginStatus.NoPower:
                    Alert("您没有频道[" + JcChannelProvider.Current.GetChannelInfo(ChannelID).Title + "]的操作权限,请联系管理员给您开通权限!");
                    break;
                case JcMemberLoginInfo.LoginStatus.Timeout:
                    Redirect("您还未登录,或者您过久时间未活动导致登录信息丢失.无法进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                    break;
                case JcMemberLoginInfo.LoginStatus.NoAdminStatus:
                    Redirect("您必须以管理员状态登录才可以进行此操作.", JcGlobalMessage.GetMessage().AdminPath + "Admin_Login.aspx");
                    break;
            }
        }

        /// <summary>
        /// 检查权限-会员权限,如果不通过,则返回结论
        /// </summary>
        /// <param name="sPower">权限说明</param>
        public void CheckMemberPage(string sPower)
        {
            switch (JcMemberRecord.CheckMemberPower(sPower))
            {
                case JcMemberLoginInfo.LoginStatus.NoPower:
                    Alert("本操作需要[" + sPower + "]权限才能完成,您的权限不足!");
                    break;
                case JcMemberLoginInfo.LoginStatus.Timeout:
                    Redirect("您还未登录,或者您过久时间未活动导致登录信息丢失.无法进行此操作.", JcGlobalMessage.GetMessage().RootPath + "Member/Member_Login.aspx");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 多权限检查-会员权限,如果不通过,则返回结论
        /// </summary>
        /// <param name="sPowers">权限说明</param>
        /// <param name="isAllPass">true:所列的权限全部通过才行. false:所列的权限有1个通过就算过. 多数情况下,都是要全部通过算过的.</param>
        public void CheckMemberPage(string sPowers, bool isAllPass)
        {
            // Same counting as the admin version; only Timeout redirects, and any other status not
            // listed counts as a failure without adding a name.
            string[] arr = sPowers.Split(',');
            int i = 0;
            string sMsg = "";

            for (int j = 0; j < arr.Length; j++)
            {
                switch (JcMemberRecord.CheckMemberPower(arr[j]))
                {
                    case JcMemberLoginInfo.LoginStatus.Success:
                        i++;
                        break;
                    case JcMemberLoginInfo.LoginStatus.NoPower:
                        if (sMsg.Length > 0)
                        {
                            sMsg = sMsg + "," + arr[j];
                        }
                        else
                        {
                            sMsg = arr[j];
                        }
                        break;
                    case JcMemberLoginInfo.LoginStatus.Timeout:
                        Redirect("您还未登录,或者您过久时间未活动导致登录信息丢失.无法进行此操作.", JcGlobalMessage.GetMessage().RootPath + "Member/Member_Login.aspx");
                        break;
                }
            }

            if (isAllPass)
            {
                if (i < arr.Length)
                {
                    Alert("本操作需要[" + sMsg + "]权限才能完成,您的权限不足!");
                }
            }

            else
            {
                if (i == 0)
                {
                    Alert("本操作需要[" + sMsg.Replace(",", " 或者 ") + "]权限才能完成,您的权限不足!");
                }
            }
        }

		#region 通过Admin目录得到网站的根目录层次
		/// <summary>
		/// 将以网站根目录开头的路径转换为相对路径
		/// </summary>
		/// <param name="sPath">需要转换的路径</param>
		/// <returns></returns>
		public string RootPath2Relative(string sPath)
		{
			// Example: RootPath "/site/" turns "/site/upload/a.jpg" into "upload/a.jpg"; a path
			// without that prefix comes back unchanged.
			string RootPath = JcGlobalMessage.GetMessage().RootPath;

			if (sPath.StartsWith(RootPath))
			{
				sPath = sPath.Substring(RootPath.Length, sPath.Length - RootPath.Length);
			}

            return sPath;
		}
        #endregion

        #region 弹出消息后返回到原始页面的3种方式

        /// <summary>
        /// 弹出窗口，返回上一页面
        /// </summary>
        public void Alert(string sMessage)
        {
            try
            {
                // The script shows the message, then steps the browser back one page.
                System.Web.HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert('" + sMessage + "');window.history.go(-1);</script>");
                // Response.End stops the page by raising ThreadAbortException; the empty catch
                // takes that and any write error, and EndIfStillAborting below ends the response
                // again if the abort is still pending.
                System.Web.HttpContext.Current.Response.End();
            }
            catch
            {
            }
            EndIfStillAborting();
        }
        /// <summary>
        /// 转向URL
        /// </summary>
        /// <param name="sMessage">提示信息</param>
        /// <param name="sUrl">转向的URL</param>
        public void Redirect(string sMessage, string sUrl)
        {
            try
            {
                // Same pattern as Alert, but after the message the browser loads sUrl instead of
                // going back.
                System.Web.HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert('" + sMessage + "');window.location.href='" + sUrl + "';</script>");
                System.Web.HttpContext.Current.Response.End();
            }
            catch
            {
            }
            EndIfStillAborting();
        }

        /// <summary>
        /// Mono does not always raise the abort of Response.End again at the end of the catch above, and
        /// the page would go on past a failed check: the abort still pending is reset and the response
        /// ended anew.
        /// </summary>
        static void EndIfStillAborting()
        {
            // ThreadState is a set of flags, so the AbortRequested bit is tested with a bitwise
            // AND; ResetAbort clears the pending abort so that the next Response.End can raise a
            // fresh one.
            if ((System.Threading.Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
            {
                System.Threading.Thread.ResetAbort();
                System.Web.HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// 写js代码
        /// </summary>
        /// <param name="sScript"></param>
        public void WriteScript(string sScript)
        {
            try
            {
                // Unlike Alert and Redirect, the response is not ended, so the page goes on
                // rendering after the script.
                System.Web.HttpContext.Current.Response.Write("<script type=\"text/javascript\">" + sScript + "</script>");
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// 添加管理员操作日志
        /// </summary>
        public void WriteLog(string sMessage, int iStatus)
        {
            // Each call first deletes log rows older than AdminLogDelTimeSpan days (e.g. 30
            // removes rows added before now minus 30 days), then inserts the new row.
            JcDbFactory.ExecuteNonQuery("delete from JT_AdminLog where AddTime < " + JcDbFactory.GetDBTime(System.DateTime.Now.AddDays(-1 * JcGlobalMessage.GetMessage().AdminLogDelTimeSpan)));
            // Text values have single quotes doubled for the SQL literal; "" + value turns a null
            // IP or area into an empty string. AddTime is written with DateTime.ToString in the
            // server's culture, while Status goes in unquoted as a number.
            JcDbFactory.ExecuteNonQuery(string.Format("Insert Into JT_AdminLog (MemberID, Description, AddTime, UserIP, CurrArea, Status) values ('{0}', '{1}', '{2}', '{3}', '{4}', {5})",
                JcMemberRecord.GetLoginInfo().MemberID,
                sMessage.Replace("'", "''"),
                DateTime.Now.ToString(),
                ("" + JcWeb.GetIP()).Replace("'", "''"),
                ("" + JcWeb.GetCurrentArea()).Replace("'", "''"),
				iStatus.ToString()));
		}

        /// <summary>
        /// 初始化Page，完成一些初始化工作
        /// </summary>
        public void InitPage()
        {
        }

        #region Protected Method

        /// <summary>
        /// 返回当前当前所处路径
        /// </summary>
        /// <returns></returns>
        private string GetCurrentArea()
        {
            //首页
            string sResult = "<a href=\"Default.aspx\">" + JcGlobalMessage.GetMessage().SiteTitle + "</a>&nbsp;";
            return sResult;
        }

        /// <summary>
        /// 是否本站的相对地址(登录、付款、简历保存后按BackUrl转向时使用)
        /// </summary>
        protected static bool IsLocalUrl(string url)
        {
            // Null or empty is rejected; any control character anywhere (tab, newline) fails
            // before trimming.
            if (string.IsNullOrEmpty(url)) return false;
            foreach (char c in url)
            {
                if (char.IsControl(c)) return false;
            }
            string u = url.Trim();
            // "//host", "/\host" and "\host" are rejected because browsers can read them as a link
            // to another host.
            if (u.StartsWith("//") || u.StartsWith("/\\") || u.StartsWith("\\")) return false;
            Uri parsed;
            return Uri.TryCreate(u, UriKind.Relative, out parsed);
        }

        /// <summary>
        /// 获取某节点的Request.QueryString值
        /// </summary>
        /// <param name="sKey">键值</param>
        /// <param name="sDefaultValue">默认值</param>
        /// <returns></returns>
		protected string GetRequestString(string sKey, string sDefaultValue)
		{
			try
			{
				// A missing or empty value gives the default; otherwise single quotes are doubled,
				// so "O'Brien" comes back as "O''Brien", also when the value is only shown.
				if (Request.QueryString[sKey] != null && Request.QueryString[sKey].Length > 0)
				{
                    //防止sql字符串注入运行sql命令行 防止数据库操作出错,所以使用.Replace("'", "''")
                    return Request.QueryString[sKey].Replace("'", "''");
				}

                return sDefaultValue;
			}
			catch
			{
				return sDefaultValue;
			}
		}

        /// <summary>
        /// 获取某节点的Request.QueryString值
        /// </summary>
        /// <param name="sKey">键值</param>
        /// <param name="iDefaultValue">默认值</param>
        /// <returns></returns>
		protected int GetRequestInt(string sKey, int iDefaultValue)
		{
			try
			{
				// Convert.ToInt32 throws on "abc" or on a value beyond Int32 such as
				// "99999999999"; the catch turns both into the default, and "12" gives 12.
				if (Request.QueryString[sKey] != null && Request.QueryString[sKey].Length>0)
				{
					return Convert.ToInt32(Request.QueryString[sKey]);
				}
                return iDefaultValue;
			}
			catch
			{
				return iDefaultValue;
			}
		}

        /// <summary>
        /// 获取某节点的Request.Form值
        /// </summary>
        /// <param name="sKey">键值</param>
        /// <param name="sDefaultValue">默认值</param>
        /// <returns></returns>
		protected string GetRequestFormStr(string sKey, string sDefaultValue)
		{
			try
			{
				// Unlike the query readers, an empty form value is returned as is, not replaced by
				// the default, and quotes are not doubled.
				if (Request.Form[sKey] != null)
				{
					return Request.Form[sKey];
				}
                return sDefaultValue;
			}
			catch
			{
				return sDefaultValue;
			}
		}

        /// <summary>
        /// 获取某节点的Request.Form值
        /// </summary>
        /// <param name="sKey">键值</param>
        /// <param name="iDefaultValue">默认值</param>
        /// <returns></returns>
		protected int GetRequestFormInt(string sKey, int iDefaultValue)
		{
			try
			{
				// Same rules as GetRequestInt, but read from the posted form.
				if (Request.Form[sKey] != null && Request.Form[sKey].Length>0)
				{
					return Convert.ToInt32(Request.Form[sKey]);
				}
                return iDefaultValue;
			}
			catch
			{
				return iDefaultValue;
			}
		}
		#endregion

		#region 对ChannelID的只读操作
		/// <summary>
		/// 当前ChannelID
		/// </summary>
		public int ChannelID
		{
			get
			{
				// Read on every access, not stored: 0 when "channelid" is missing or not a number.
				return GetRequestInt("channelid", 0);
			}
		}
		public string ChannelName
		{
			get
			{
				// Each access looks the channel up again through the provider, using the current
				// ChannelID.
				return JcChannelProvider.Current.GetChannelInfo(ChannelID).ItemName;
			}
		}
		#endregion

        /// <summary>
        /// 当前登录用户对栏目或类别的操作权限
        /// </summary>
        public Just.CmsKenel.Model.JcChannelPowerInfo ChannelClassAdminPower
        {
            // Power set of the logged-in member's group for the current channel.
            get { return JcMemberRecord.GetLoginInfo().MemberGroupInfo.GetPowerInfo(ChannelID); }
        }

        /// <summary>
        /// 当前登录用户可管理的类别ID列表:频道管理员、栏目总编为频道的全部类别,否则为权限内的类别
        /// </summary>
        public string AdminClassList
        {
            get
            {
                // Channel admins (SuperPower) and editors (ManagePower) get every class ID of the
                // channel; anyone else gets their AdminClassAdd list as stored.
                JcChannelPowerInfo powerInfo = ChannelClassAdminPower;
                if (powerInfo.ChannelAdminPower != JcChannelPowerInfo.ChannelAdminPowerOption.SuperPower && powerInfo.ChannelAdminPower != JcChannelPowerInfo.ChannelAdminPowerOption.ManagePower)
                    return powerInfo.AdminClassAdd;
                // All classes of the channel are loaded and joined by commas, e.g. IDs 3, 5, 9
                // give "3,5,9"; a channel without classes gives "".
                JcClassRSet rsetClass = new JcClassRSet();
                rsetClass.LoadByChannelID(ChannelID);
                string sIDList = "";
                foreach (System.Data.DataRow row in rsetClass.DataTable.Rows)
                    sIDList += (sIDList.Length > 0 ? "," : "") + row["ID"];
                return sIDList;
            }
        }

        /// <summary>
        /// 当前登录用户能否管理该类别的内容:频道管理员、栏目总编管理全部类别,否则为管理权限内的类别
        /// </summary>
        public bool CanManageClass(object classID)
        {
            // Outside the two full powers the list and the ID are both wrapped in commas, so with
            // AdminClassManage "3,15" the ID 15 matches ",15," while 5 and 1 do not.
            JcChannelPowerInfo powerInfo = ChannelClassAdminPower;
            return powerInfo.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SuperPower || powerInfo.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.ManagePower
                || ("," + powerInfo.AdminClassManage + ",").IndexOf("," + classID + ",") >= 0;
        }
	}
}

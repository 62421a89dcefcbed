/*
 * Member-center resume page where the logged-in member edits one base resume record and four lists
 * of sub-records: education, languages, work experience and family. On a first request, Page_Load
 * reads the "type" query value to choose a panel and may delete the row named by "delid". It then
 * calls the matching Init method, which fills the edit fields when "editid" names a row the member
 * owns and binds the member's list. Postbacks skip that path and go to the button handlers. Each
 * handler loads a record by "editid" (0 when absent), copies the form into it, updates or inserts
 * it, and rebinds the list through the same Init method.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.WebControls;

/// <summary>
/// Code-behind page for the resume editor. The protected fields are the server controls declared in
/// the page markup, which ASP.NET binds to them by name.
/// </summary>
public class member_Member_Resume : JcPage
{
    protected HtmlHead Head1;
    protected HtmlGenericControl JustResultBox;
    protected HtmlForm form1;
    protected Panel pnlBase;
    protected JcTextBox txtCnName;
    protected JcTextBox txtEnName;
    protected RadioButton rdbBoy;
    protected RadioButton rdbGirl;
    protected JcTextBox txtAge;
    protected JcTextBox txtStature;
    protected JcTextBox txtNativePlace;
    protected JcTextBox txtNation;
    protected JcDateSelector jdsBirthday;
    protected JcTextBox txtAnticipantEmolument;
    protected JcTextBox txtPoliticalBackground;
    protected JcTextBox txtArchivesDepositary;
    protected JcTextBox txtDiploma;
    protected JcDateSelector jdsFinishStudyTime;
    protected JcTextBox txtResidence;
    protected JcTextBox txtProfessionalTitle;
    protected DropDownList ddlMarriage;
    protected JcTextBox txtAvoirdupois;
    protected JcTextBox txtMail;
    protected JcTextBox txtIDCard;
    protected JcTextBox txtEyesight;
    protected JcTextBox txtBloodType;
    protected JcTextBox txtHomeAddress;
    protected JcTextBox txtPostCode;
    protected JcTextBox txtContactAddress;
    protected JcTextBox txtPhone;
    protected JcTextBox txtSocialInsuranceCode;
    protected JcTextBox txtAccumulationFundCode;
    protected JcUBB JcUBB1;
    protected TextBox txtInfo;
    protected TextBox txtStrongSuit;
    protected JcButton btnModify;
    protected Panel pnlEducation;
    protected JcTextBox txtOrganization;
    protected JcTextBox txtPart;
    protected JcTextBox txtSpeciality;
    protected JcDateSelector jdsEduBeginTime;
    protected JcDateSelector jdsEduEndTime;
    protected DropDownList ddlStudyForm;
    protected JcTextBox txtAttestor;
    protected JcButton btnSaveEducation;
    protected DataList dlEducationList;
    protected Panel pnlLanguage;
    protected JcTextBox txtLanguageName;
    protected JcTextBox txtLanguageLevel;
    protected JcButton btnSaveLanguage;
    protected DataList dlLanguage;
    protected Panel pnlExperience;
    protected JcTextBox txtCompanyName;
    protected JcTextBox txtPosition;
    protected JcTextBox txtEmolument;
    protected JcDateSelector jdsExpBeginTime;
    protected JcDateSelector jdsExpEndTime;
    protected JcTextBox txtDimissionCause;
    protected JcTextBox txtExpAttestor;
    protected JcButton btnSaveExperience;
    protected DataList dlExperience;
    protected Panel pnlFamily;
    protected JcTextBox txtMemberType;
    protected JcTextBox txtMemberName;
    protected JcTextBox txtFamilyResidence;
    protected JcTextBox txtLocus;
    protected JcTextBox txtWorkPlace;
    protected JcTextBox txtTelphone;
    protected JcButton btnSaveFamily;
    protected DataList dlFamily;
    /// <summary>网站根路径:页面引用 cms/css、cms/js 的前缀</summary>
    protected string JalbeDexPath { get { return JcGlobalMessage.GetMessage().RootPath; } }

    /// <summary>
    /// InitPage and CheckMemberPage run on every request, postbacks included, before any query
    /// value is read. The rest of the method runs only on the first GET.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        InitPage();
        CheckMemberPage("注册简历");
        // Returning on postback matters because posted values are already loaded into the controls
        // at this point. Running an Init method here would overwrite what the member typed before
        // the click handler reads it.
        if (IsPostBack)
        {
            return;
        }

        // With no "type" value, no panel is switched on and no data is loaded here.
        string type = Request.QueryString["type"];
        if (type == null)
        {
            return;
        }

        // "delid" is read once but used only by the four list cases. For "type=base" it is
        // ignored.
        string delId = Request.QueryString["delid"];
        switch (type)
        {
            case "base":
                InitBaseInfo();
                pnlBase.Visible = true;
                break;
            case "education":
                if (delId != null)
                {
                    // Convert.ToInt32 runs outside any try block, so a non-numeric delid throws
                    // out of Page_Load. The delete is limited to rows whose MemberID matches the
                    // logged-in member, so delid=7 removes row 7 only if it belongs to that
                    // member. The success message is shown either way.
                    JcDbFactory.ExecuteNonQuery("delete from JT_MemberEducation Where MemberID='" + GetSafeMemberID() + "' and ID=" + Convert.ToInt32(delId).ToString());
                    ShowResult("成功删除编号为<span>[" + delId + "]</span>的教育经历");
                }
                // The list is bound after the delete, so a removed row no longer appears.
                InitEducationInfo();
                pnlEducation.Visible = true;
                break;
            case "language":
                if (delId != null)
                {
                    // Same pattern as the education delete, applied to language rows.
                    JcDbFactory.ExecuteNonQuery("delete from JT_MemberLanguage Where MemberID='" + GetSafeMemberID() + "' and ID=" + Convert.ToInt32(delId).ToString());
                    ShowResult("成功删除编号为<span>[" + delId + "]</span>的外语水平");
                }
                InitLanguageInfo();
                pnlLanguage.Visible = true;
                break;
            case "experience":
                if (delId != null)
                {
                    // Same pattern, applied to work-experience rows.
                    JcDbFactory.ExecuteNonQuery("delete from JT_MemberExperience Where MemberID='" + GetSafeMemberID() + "' and ID=" + Convert.ToInt32(delId).ToString());
                    ShowResult("成功删除编号为<span>[" + delId + "]</span>的工作经历");
                }
                InitExperienceInfo();
                pnlExperience.Visible = true;
                break;
            case "family":
                if (delId != null)
                {
                    // Same pattern, applied to family-member rows.
                    JcDbFactory.ExecuteNonQuery("delete from JT_MemberFamily Where MemberID='" + GetSafeMemberID() + "' and ID=" + Convert.ToInt32(delId).ToString());
                    ShowResult("成功删除编号为<span>[" + delId + "]</span>的家庭成员");
                }
                InitFamilyInfo();
                pnlFamily.Visible = true;
                break;
        }
    }

    /// <summary>
    /// Converts the login MemberID to text and doubles each single quote before it is placed inside
    /// the quoted SQL literal. For example, ab'c becomes ab''c.
    /// </summary>
    private static string GetSafeMemberID()
    {
        return Convert.ToString(JcMemberRecord.GetLoginInfo().MemberID).Replace("'", "''");
    }

    /// <summary>
    /// Compares string forms, so a numeric column value and a text MemberID match when their digits
    /// are the same. Convert.ToString turns DBNull into "", which matches only an empty login
    /// MemberID.
    /// </summary>
    private static bool IsOwnRecord(object memberId)
    {
        return Convert.ToString(memberId) == Convert.ToString(JcMemberRecord.GetLoginInfo().MemberID);
    }

    /// <summary>
    /// Loads the member's resume by MemberID and copies each column into its control. When no row
    /// exists (EOF), the controls keep their markup defaults. Any exception is logged at level 3
    /// and swallowed, so the page still renders.
    /// </summary>
    private void InitBaseInfo()
    {
        try
        {
            JcResumeRecord resume = new JcResumeRecord(JcMemberRecord.GetLoginInfo().MemberID);
            resume.FillTable();
            if (!resume.EOF)
            {
                txtCnName.Text = Convert.ToString(resume["CNName"]);
                txtEnName.Text = Convert.ToString(resume["ENName"]);
                txtAccumulationFundCode.Text = Convert.ToString(resume["AccumulationFundCode"]);
                txtSocialInsuranceCode.Text = Convert.ToString(resume["SocialInsuranceCode"]);
                txtAge.Text = Convert.ToString(resume["Age"]);
                txtAnticipantEmolument.Text = Convert.ToString(resume["AnticipantEmolument"]);
                txtArchivesDepositary.Text = Convert.ToString(resume["ArchivesDepositary"]);
                txtAvoirdupois.Text = Convert.ToString(resume["Avoirdupois"]);
                txtBloodType.Text = Convert.ToString(resume["BloodType"]);
                txtDiploma.Text = Convert.ToString(resume["Diploma"]);
                txtEyesight.Text = Convert.ToString(resume["Eyesight"]);
                txtHomeAddress.Text = Convert.ToString(resume["HomeAddress"]);
                txtIDCard.Text = Convert.ToString(resume["IDCard"]);
                txtMail.Text = Convert.ToString(resume["Mail"]);
                txtInfo.Text = Convert.ToString(resume["Info"]);
                txtNation.Text = Convert.ToString(resume["Nation"]);
                txtNativePlace.Text = Convert.ToString(resume["NativePlace"]);
                txtPhone.Text = Convert.ToString(resume["Phone"]);
                txtPoliticalBackground.Text = Convert.ToString(resume["PoliticalBackground"]);
                txtPostCode.Text = Convert.ToString(resume["PostCode"]);
                txtProfessionalTitle.Text = Convert.ToString(resume["ProfessionalTitle"]);
                txtResidence.Text = Convert.ToString(resume["Residence"]);
                txtStature.Text = Convert.ToString(resume["Stature"]);
                txtContactAddress.Text = Convert.ToString(resume["ContactAddress"]);
                txtStrongSuit.Text = Convert.ToString(resume["StrongSuit"]);
                // Any stored value other than "男", including an empty one, checks rdbGirl.
                if (Convert.ToString(resume["Sex"]).Equals("男"))
                {
                    rdbBoy.Checked = true;
                }
                else
                {
                    rdbGirl.Checked = true;
                }
                // A null Birthday gives an empty selector. Otherwise the date is formatted with
                // the current culture's short date pattern.
                jdsBirthday.Value = Convert.IsDBNull(resume["Birthday"]) ? "" : Convert.ToDateTime(resume["Birthday"]).ToShortDateString();
                // FinishStudyTime is passed through as plain text with no DBNull check, so null
                // becomes "".
                jdsFinishStudyTime.Value = Convert.ToString(resume["FinishStudyTime"]);
                // Clearing first matters because a DropDownList may have only one selected item. A
                // default selection left in place alongside the matched one would fail at render.
                ddlMarriage.ClearSelection();
                foreach (ListItem item in ddlMarriage.Items)
                {
                    if (item.Value.Equals(Convert.ToString(resume["Marriage"])))
                    {
                        item.Selected = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：注册简历基本信息时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// When "editid" is present, loads that education row and fills the edit fields only if the row
    /// belongs to the logged-in member. Another member's row is silently ignored. The list is
    /// always bound to the member's own rows. Page_Load calls this method, and
    /// btnSaveEducation_Click calls it again after saving.
    /// </summary>
    private void InitEducationInfo()
    {
        try
        {
            if (Request.QueryString["editid"] != null)
            {
                JcMemberEducationRecord record = new JcMemberEducationRecord(Convert.ToInt32(Request.QueryString["editid"]));
                record.FillTable();
                if (IsOwnRecord(record["MemberID"]))
                {
                    txtOrganization.Text = Convert.ToString(record["Organization"]);
                    txtPart.Text = Convert.ToString(record["Part"]);
                    txtSpeciality.Text = Convert.ToString(record["Speciality"]);
                    txtAttestor.Text = Convert.ToString(record["Attestor"]);
                    jdsEduBeginTime.Value = Convert.ToString(record["BeginTime"]);
                    jdsEduEndTime.Value = Convert.ToString(record["EndTime"]);
                    // Selects the item whose value equals the stored StudyForm. No item is
                    // selected by this loop when nothing matches.
                    foreach (ListItem item in ddlStudyForm.Items)
                    {
                        if (item.Value.Equals(Convert.ToString(record["StudyForm"])))
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
            // Runs whether or not an edit row was loaded, so the list always reflects the current
            // database state.
            JcMemberEducationRSet list = new JcMemberEducationRSet();
            list.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID);
            dlEducationList.DataSource = list.DataSource;
            dlEducationList.DataBind();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：初始化教育经历时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Same flow as InitEducationInfo for language rows, filling only the name and level fields.
    /// </summary>
    private void InitLanguageInfo()
    {
        try
        {
            if (Request.QueryString["editid"] != null)
            {
                JcMemberLanguageRecord record = new JcMemberLanguageRecord(Convert.ToInt32(Request.QueryString["editid"]));
                record.FillTable();
                if (IsOwnRecord(record["MemberID"]))
                {
                    txtLanguageName.Text = Convert.ToString(record["LanguageName"]);
                    txtLanguageLevel.Text = Convert.ToString(record["LanguageLevel"]);
                }
            }
            JcMemberLanguageRSet list = new JcMemberLanguageRSet();
            list.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID);
            dlLanguage.DataSource = list.DataSource;
            dlLanguage.DataBind();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：初始化外语水平时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Same flow for work-experience rows. The PositionName column feeds txtPosition, and the
    /// experience Attestor column feeds txtExpAttestor.
    /// </summary>
    private void InitExperienceInfo()
    {
        try
        {
            if (Request.QueryString["editid"] != null)
            {
                JcMemberExpericeceRecord record = new JcMemberExpericeceRecord(Convert.ToInt32(Request.QueryString["editid"]));
                record.FillTable();
                if (IsOwnRecord(record["MemberID"]))
                {
                    txtCompanyName.Text = Convert.ToString(record["CompanyName"]);
                    txtPosition.Text = Convert.ToString(record["PositionName"]);
                    txtDimissionCause.Text = Convert.ToString(record["DimissionCause"]);
                    txtEmolument.Text = Convert.ToString(record["Emolument"]);
                    txtExpAttestor.Text = Convert.ToString(record["Attestor"]);
                    jdsExpBeginTime.Value = Convert.ToString(record["BeginTime"]);
                    jdsExpEndTime.Value = Convert.ToString(record["EndTime"]);
                }
            }
            JcMemberExperienceRSet list = new JcMemberExperienceRSet();
            list.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID);
            dlExperience.DataSource = list.DataSource;
            dlExperience.DataBind();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：初始化工作经历时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Same flow for family rows. The family Residence column goes to txtFamilyResidence, kept
    /// apart from the base resume's txtResidence.
    /// </summary>
    private void InitFamilyInfo()
    {
        try
        {
            if (Request.QueryString["editid"] != null)
            {
                JcMemberFamilyRecord record = new JcMemberFamilyRecord(Convert.ToInt32(Request.QueryString["editid"]));
                record.FillTable();
                if (IsOwnRecord(record["MemberID"]))
                {
                    txtMemberType.Text = Convert.ToString(record["MemberType"]);
                    txtMemberName.Text = Convert.ToString(record["MemberName"]);
                    txtFamilyResidence.Text = Convert.ToString(record["Residence"]);
                    txtLocus.Text = Convert.ToString(record["Locus"]);
                    txtWorkPlace.Text = Convert.ToString(record["WorkPlace"]);
                    txtTelphone.Text = Convert.ToString(record["Telphone"]);
                }
            }
            JcMemberFamilyRSet list = new JcMemberFamilyRSet();
            list.LoadByMemberID(JcMemberRecord.GetLoginInfo().MemberID);
            dlFamily.DataSource = list.DataSource;
            dlFamily.DataBind();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：初始化家庭成员时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// This handler has no try block, so database errors propagate. It loads the resume, overwrites
    /// every column with the form values, and only then uses EOF to choose between insert and
    /// update.
    /// </summary>
    protected void btnModify_Click(object sender, EventArgs e)
    {
        JcResumeRecord resume = new JcResumeRecord(JcMemberRecord.GetLoginInfo().MemberID);
        resume.FillTable();
        resume["CNName"] = txtCnName.Text;
        resume["ENName"] = txtEnName.Text;
        resume["AccumulationFundCode"] = txtAccumulationFundCode.Text;
        resume["SocialInsuranceCode"] = txtSocialInsuranceCode.Text;
        resume["Age"] = txtAge.Text;
        resume["AnticipantEmolument"] = txtAnticipantEmolument.Text;
        resume["ArchivesDepositary"] = txtArchivesDepositary.Text;
        resume["Avoirdupois"] = txtAvoirdupois.Text;
        resume["BloodType"] = txtBloodType.Text;
        resume["Diploma"] = txtDiploma.Text;
        resume["Eyesight"] = txtEyesight.Text;
        resume["HomeAddress"] = txtHomeAddress.Text;
        resume["IDCard"] = txtIDCard.Text;
        resume["Mail"] = txtMail.Text;
        resume["Info"] = txtInfo.Text;
        resume["StrongSuit"] = txtStrongSuit.Text;
        resume["Nation"] = txtNation.Text;
        resume["NativePlace"] = txtNativePlace.Text;
        resume["Phone"] = txtPhone.Text;
        resume["PoliticalBackground"] = txtPoliticalBackground.Text;
        resume["PostCode"] = txtPostCode.Text;
        resume["ProfessionalTitle"] = txtProfessionalTitle.Text;
        resume["Residence"] = txtResidence.Text;
        resume["Stature"] = txtStature.Text;
        // If neither radio button is checked, Sex keeps whatever value was loaded.
        if (rdbBoy.Checked) resume["Sex"] = "男";
        if (rdbGirl.Checked) resume["Sex"] = "女";
        resume["Birthday"] = jdsBirthday.Value;
        resume["FinishStudyTime"] = jdsFinishStudyTime.Value;
        resume["Marriage"] = ddlMarriage.SelectedValue;
        resume["ContactAddress"] = txtContactAddress.Text;
        // EOF here means the member has no resume row yet. MemberID must be set before Insert,
        // because the form fields never supply it.
        if (resume.EOF)
        {
            resume["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
            resume.Insert();
            // The member row is loaded by the login ID, not by MemberID. IsHaveResume is set both
            // in the database and in the cached login info, so later checks in the same session
            // see the new value without a reload.
            JcMemberRecord member = new JcMemberRecord(JcMemberRecord.GetLoginInfo().ID);
            member.FillTable();
            member["IsHaveResume"] = 1;
            member.Update();
            JcMemberRecord.GetLoginInfo().IsHaveResume = true;
            ShowResult("简历基本资料补充成功!");
            // Redirects only after a first-time insert, and only when BackUrl is present and
            // IsLocalUrl accepts it. Response.Redirect(string) ends the response, so the success
            // message is not rendered then.
            if (Request.QueryString["BackUrl"] != null && IsLocalUrl(Request.QueryString["BackUrl"]))
            {
                Response.Redirect(Request.QueryString["BackUrl"]);
            }
        }
        else
        {
            // An existing row is updated in place. BackUrl is not used on this path.
            resume.Update();
            ShowResult("简历基本资料修改成功!");
        }
    }

    /// <summary>
    /// Without "editid", editId stays 0 and the record built from it is used as a new row. With
    /// "editid", a non-numeric value throws and is caught by the log handler below.
    /// </summary>
    protected void btnSaveEducation_Click(object sender, EventArgs e)
    {
        try
        {
            int editId = 0;
            if (Request.QueryString["editid"] != null)
            {
                editId = Convert.ToInt32(Request.QueryString["editid"]);
            }
            JcMemberEducationRecord record = new JcMemberEducationRecord(editId);
            record.FillTable();
            // When editing, a row owned by another member makes the handler return with no message
            // and no save.
            if (Request.QueryString["editid"] != null && !IsOwnRecord(record["MemberID"]))
            {
                return;
            }
            record["Organization"] = txtOrganization.Text;
            record["Part"] = txtPart.Text;
            record["Speciality"] = txtSpeciality.Text;
            record["BeginTime"] = jdsEduBeginTime.Value;
            record["EndTime"] = jdsEduEndTime.Value;
            record["Attestor"] = txtAttestor.Text;
            record["StudyForm"] = ddlStudyForm.SelectedValue;
            // An update keeps the form values visible after saving. An insert stamps MemberID,
            // then clears the text boxes so the next entry starts blank. The date selectors and
            // StudyForm list are left as they were.
            if (Request.QueryString["editid"] != null)
            {
                record.Update();
                ShowResult("修改个人教育经历成功!");
            }
            else
            {
                record["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
                record.Insert();
                txtOrganization.Text = "";
                txtPart.Text = "";
                txtSpeciality.Text = "";
                txtAttestor.Text = "";
                ShowResult("添加新的个人教育经历成功!");
            }
            // Rebinds the list so the saved or new row appears. Because editid is still in the
            // query string, the edit fields are reloaded from that row.
            InitEducationInfo();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：保存教育经历数据时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Family version of the save flow: the owner check, then update or insert, then rebind.
    /// </summary>
    protected void btnSaveFamily_Click(object sender, EventArgs e)
    {
        try
        {
            int editId = 0;
            if (Request.QueryString["editid"] != null)
            {
                editId = Convert.ToInt32(Request.QueryString["editid"]);
            }
            JcMemberFamilyRecord record = new JcMemberFamilyRecord(editId);
            record.FillTable();
            // A foreign row stops the save silently, as in the education handler.
            if (Request.QueryString["editid"] != null && !IsOwnRecord(record["MemberID"]))
            {
                return;
            }
            record["MemberType"] = txtMemberType.Text;
            record["MemberName"] = txtMemberName.Text;
            record["Residence"] = txtFamilyResidence.Text;
            record["Locus"] = txtLocus.Text;
            record["WorkPlace"] = txtWorkPlace.Text;
            record["Telphone"] = txtTelphone.Text;
            // After an insert, all six family text boxes are cleared, because this form has no
            // date or list fields.
            if (Request.QueryString["editid"] != null)
            {
                record.Update();
                ShowResult("修改家庭成员成功!");
            }
            else
            {
                record["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
                record.Insert();
                txtMemberType.Text = "";
                txtMemberName.Text = "";
                txtFamilyResidence.Text = "";
                txtLocus.Text = "";
                txtWorkPlace.Text = "";
                txtTelphone.Text = "";
                ShowResult("添加新的家庭成员成功!");
            }
            // Rebinds the family list and reloads any row being edited.
            InitFamilyInfo();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：保存家庭成员数据时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Work-experience version of the save flow. Emolument is stored as raw text from the box.
    /// </summary>
    protected void btnSaveExperience_Click(object sender, EventArgs e)
    {
        try
        {
            int editId = 0;
            if (Request.QueryString["editid"] != null)
            {
                editId = Convert.ToInt32(Request.QueryString["editid"]);
            }
            JcMemberExpericeceRecord record = new JcMemberExpericeceRecord(editId);
            record.FillTable();
            // The owner check is skipped for new rows, whose MemberID is only set just before
            // Insert.
            if (Request.QueryString["editid"] != null && !IsOwnRecord(record["MemberID"]))
            {
                return;
            }
            record["CompanyName"] = txtCompanyName.Text;
            record["PositionName"] = txtPosition.Text;
            record["Emolument"] = txtEmolument.Text;
            record["BeginTime"] = jdsExpBeginTime.Value;
            record["EndTime"] = jdsExpEndTime.Value;
            record["Attestor"] = txtExpAttestor.Text;
            record["DimissionCause"] = txtDimissionCause.Text;
            // After an insert, the five experience text boxes are cleared, but the begin and end
            // date selectors keep their values.
            if (Request.QueryString["editid"] != null)
            {
                record.Update();
                ShowResult("修改工作经历成功!");
            }
            else
            {
                record["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
                record.Insert();
                txtCompanyName.Text = "";
                txtPosition.Text = "";
                txtEmolument.Text = "";
                txtExpAttestor.Text = "";
                txtDimissionCause.Text = "";
                ShowResult("添加新的工作经历成功!");
            }
            // Rebinds the experience list after the save.
            InitExperienceInfo();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：保存工作经历数据时出现异常" + ex.Message, 3);
        }
    }

    /// <summary>
    /// Language version of the save flow, with just the two text fields.
    /// </summary>
    protected void btnSaveLanguage_Click(object sender, EventArgs e)
    {
        try
        {
            int editId = 0;
            if (Request.QueryString["editid"] != null)
            {
                editId = Convert.ToInt32(Request.QueryString["editid"]);
            }
            JcMemberLanguageRecord record = new JcMemberLanguageRecord(editId);
            record.FillTable();
            // A language row that belongs to another member leaves the handler with nothing
            // written.
            if (Request.QueryString["editid"] != null && !IsOwnRecord(record["MemberID"]))
            {
                return;
            }
            record["LanguageName"] = txtLanguageName.Text;
            record["LanguageLevel"] = txtLanguageLevel.Text;
            // Update when editing. Otherwise stamp MemberID, insert, and blank both boxes.
            if (Request.QueryString["editid"] != null)
            {
                record.Update();
                ShowResult("修改外语水平成功!");
            }
            else
            {
                record["MemberID"] = JcMemberRecord.GetLoginInfo().MemberID;
                record.Insert();
                txtLanguageName.Text = "";
                txtLanguageLevel.Text = "";
                ShowResult("添加新的外语水平成功!");
            }
            // Rebinds the language list so the change shows at once.
            InitLanguageInfo();
        }
        catch (Exception ex)
        {
            WriteLog("会员中心：保存外语水平数据时出现异常" + ex.Message, 3);
        }
    }
}

-- JustCms database: tables, views and the rows the site needs to start (T-SQL, SQL Server).
-- The SQL Server stand-in (stubs/SqlServer) builds App_Data/JustCms.db from this script when that file
-- does not exist. Every table has an int identity ID. Flags are int 0/1. Dates are datetime.

CREATE TABLE JT_Member (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), MemberPass nvarchar(50),
  AdminPass nvarchar(50), Mail nvarchar(100), Question nvarchar(100), Answer nvarchar(100), RealName nvarchar(50),
  Sex int DEFAULT 0, HomeWeb nvarchar(255), QQ nvarchar(50), MSN nvarchar(100), Tel nvarchar(50), Mobile nvarchar(50),
  Address nvarchar(255), Head nvarchar(255), HeadWidth nvarchar(10), HeadHeight nvarchar(10), Info nvarchar(max),
  MemberGroup int DEFAULT 0, Cent int DEFAULT 0, JMoney float DEFAULT 0, Honor nvarchar(50), IsLocked int DEFAULT 0,
  unLockTime datetime, LoginTimes int DEFAULT 0, RegIP nvarchar(50), LastLoginIP nvarchar(50), LastLoginTime datetime,
  RegTime datetime, isOnline int DEFAULT 0, IsHaveResume int DEFAULT 0);
CREATE TABLE JT_MemberGroup (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, GroupName nvarchar(50), Description nvarchar(255),
  GroupMaster nvarchar(255), IsHaveMaster int DEFAULT 0, IsAdminGroup int DEFAULT 0, IsReg int DEFAULT 0,
  IsLocked int DEFAULT 0, AdminPower nvarchar(max), MemberPower nvarchar(max), PowerLevel int DEFAULT 0, IconPath nvarchar(255));
CREATE TABLE JT_Online (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), MemberGroup int DEFAULT 0,
  IP nvarchar(50), CurrArea nvarchar(255), activeTime datetime, Agent nvarchar(255));
CREATE TABLE JT_AdminLog (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), Description nvarchar(max),
  AddTime datetime, UserIP nvarchar(50), CurrArea nvarchar(255), Status int DEFAULT 0);
CREATE TABLE JT_Channel (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(50), ModuleID int DEFAULT 0,
  IsCreateHtml int DEFAULT 0, BuildCatalog nvarchar(50), SViewStructure nvarchar(50), SViewNameRule nvarchar(100),
  SListStructure nvarchar(50), SListNameRule nvarchar(100), SClassListNameRule nvarchar(100), ExtendIndex nvarchar(10),
  ExtendList nvarchar(10), ExtendView nvarchar(10), PageSize int DEFAULT 20, ClassPageSize int DEFAULT 20,
  ItemName nvarchar(20), ItemUnit nvarchar(10), IndexTemplate nvarchar(255), ListTemplate nvarchar(255),
  ViewTemplate nvarchar(255), Description nvarchar(255), CreateTime datetime, UpdateTime datetime);
CREATE TABLE JT_ChannelPower (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberGroupID int, ChannelID int,
  AdminClassView nvarchar(max), AdminClassAdd nvarchar(max), AdminClassManage nvarchar(max), AdminClassAudit nvarchar(max),
  ChannelAdminPower int DEFAULT 0, MemberClassView nvarchar(max), MemberClassAdd nvarchar(max), ChannelMemberPower int DEFAULT 0);
CREATE TABLE JT_Class (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ChannelID int, ParentID int NOT NULL DEFAULT 0,
  Title nvarchar(100), SortNum int DEFAULT 0, Tree nvarchar(255), Content nvarchar(max));
CREATE TABLE JT_Article (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ChannelID int, ClassID int, Title nvarchar(255),
  ShortTitle nvarchar(100), SecondTitle nvarchar(255), TitleColor nvarchar(20), TitleFontFace nvarchar(20),
  Content nvarchar(max), Description nvarchar(max), Keywords nvarchar(255), Author nvarchar(50), ComeFrom nvarchar(100),
  MiniPicture nvarchar(255), HtmlPath nvarchar(255), Hits int DEFAULT 0, NeedMoney int DEFAULT 0, NeedPower int DEFAULT 0,
  PageSize int DEFAULT 0, PageSplitType nvarchar(20), ArticleRank int DEFAULT 0, ShortType nvarchar(20),
  IsExternal int DEFAULT 0, IsChecked int DEFAULT 0, IsCommend int DEFAULT 0, IsHot int DEFAULT 0, IsTop int DEFAULT 0,
  IsMade int DEFAULT 0, CommentSum int DEFAULT 0, Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_Soft (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ChannelID int, ClassID int, Title nvarchar(255),
  TitleColor nvarchar(20), TitleFontFace nvarchar(20), Content nvarchar(max), Description nvarchar(max),
  Keywords nvarchar(255), Author nvarchar(50), ComeFrom nvarchar(100), MiniPicture nvarchar(255), HtmlPath nvarchar(255),
  SoftType nvarchar(50), CopyrightType nvarchar(50), SoftSize nvarchar(50), SoftLanguage nvarchar(50), DemoUrl nvarchar(255),
  OperatingSystem nvarchar(255), DecompressPassword nvarchar(50), SoftRank int DEFAULT 0, Hits int DEFAULT 0,
  DownTimes int DEFAULT 0, NeedMoney int DEFAULT 0, NeedPower int DEFAULT 0, IsExternal int DEFAULT 0,
  IsChecked int DEFAULT 0, IsCommend int DEFAULT 0, IsHot int DEFAULT 0, IsTop int DEFAULT 0, IsMade int DEFAULT 0,
  CommentSum int DEFAULT 0, Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_Picture (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ChannelID int, ClassID int, Title nvarchar(255),
  TitleColor nvarchar(20), TitleFontFace nvarchar(20), Content nvarchar(max), Keywords nvarchar(255), Author nvarchar(50),
  ComeFrom nvarchar(100), MiniPicture nvarchar(255), HtmlPath nvarchar(255), Hits int DEFAULT 0, DownTimes int DEFAULT 0,
  NeedMoney int DEFAULT 0, NeedPower int DEFAULT 0, IsExternal int DEFAULT 0, IsChecked int DEFAULT 0,
  IsCommend int DEFAULT 0, IsHot int DEFAULT 0, IsTop int DEFAULT 0, IsMade int DEFAULT 0, CommentSum int DEFAULT 0,
  Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_ExtentUrl (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ModuleID int, RecordID int, UrlTitle nvarchar(100),
  UrlPath nvarchar(255), IsLocalPath int DEFAULT 0);
CREATE TABLE JT_Comment (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ModuleID int, RecordID int, Content nvarchar(max),
  Adder nvarchar(50), AddTime datetime, PosterIP nvarchar(50), IsHideName int DEFAULT 0, IsMemberPost int DEFAULT 0);
CREATE TABLE JT_Announce (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ClassID int DEFAULT 0, Title nvarchar(255),
  TitleColor nvarchar(20), Content nvarchar(max), Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_GuestBook (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, BookType int DEFAULT 0, Title nvarchar(255),
  PosterName nvarchar(50), Sex nvarchar(10), Head nvarchar(255), HomeWeb nvarchar(255), QQ nvarchar(50), Mail nvarchar(100),
  IsHide int DEFAULT 0, Content nvarchar(max), PosterIP nvarchar(50), IsMember int DEFAULT 0, MemberID nvarchar(50),
  AddTime datetime, ReplyContent nvarchar(max), Replyer nvarchar(50), ReplyTime datetime, CompanyName nvarchar(100),
  Telphone nvarchar(50), Fex nvarchar(50), Address nvarchar(255), PostCode nvarchar(20));
CREATE TABLE JT_CustomOrder (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, OrderType nvarchar(50), RecordID int,
  OrderUser nvarchar(50), LinkPhone nvarchar(50), LinkMobile nvarchar(50), Email nvarchar(100), QQ nvarchar(50),
  CustomFieldKeys nvarchar(max), CustomFieldValues nvarchar(max), IsChecked int DEFAULT 0, AddTime datetime);
CREATE TABLE JT_SiteLink (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, SiteName nvarchar(100), SiteUrl nvarchar(255),
  LogoPath nvarchar(255), Description nvarchar(255), LinkType int DEFAULT 0, SortNum int DEFAULT 0, IsChecked int DEFAULT 0,
  Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_PM (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Sender nvarchar(50), Receiver nvarchar(50),
  Title nvarchar(255), Content nvarchar(max), IsRead int DEFAULT 0, AddTime datetime);
CREATE TABLE JT_PayLog (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), PayerIP nvarchar(50),
  ModuleID int, ProductID int, ProductName nvarchar(255), ProductNum int DEFAULT 0, OldPrice int DEFAULT 0,
  NewPrice int DEFAULT 0, Status int DEFAULT 0, IsOnly int DEFAULT 0, AddTime datetime, EndTime datetime);
CREATE TABLE JT_Special (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ModuleID int, Title nvarchar(255),
  Description nvarchar(max), LogoPath nvarchar(255), SpaceName nvarchar(50), BeginTime datetime, EndTime datetime,
  CollectionList nvarchar(max), Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_SpecialCollection (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, SpecialID int, ModuleID int);
CREATE TABLE JT_Tag (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ModuleID int, TagType int DEFAULT 0, TagValue nvarchar(100),
  SortNum int DEFAULT 0, AddTime datetime);
CREATE TABLE JT_Upfile (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, FilePath nvarchar(255), OldName nvarchar(255),
  FileExt nvarchar(20), FileType int DEFAULT 0, Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_PageSetting (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(100), FileName nvarchar(255),
  TemplatePath nvarchar(255), Description nvarchar(255), CacheTimeSpan int DEFAULT 0, GroupID int DEFAULT 0,
  IsSystem int DEFAULT 0);
CREATE TABLE JT_VoteTheme (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(255), VoteType int DEFAULT 0,
  LimitType int DEFAULT 0, EndTime datetime, IsCurrent int DEFAULT 0, Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_VoteOption (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ThemeID int, Title nvarchar(255), VoteCount int DEFAULT 0);
CREATE TABLE JT_ExamPaper (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(255), Description nvarchar(max),
  Questions nvarchar(max), MemberGroup int DEFAULT -1, IsLimitMember int DEFAULT 0, AcceptMember nvarchar(max),
  ExceptMember nvarchar(max), ExamineTime nvarchar(50), BaseCent int DEFAULT 0, FullCent int DEFAULT 0,
  MemberCount int DEFAULT 0, Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_ExamQuestion (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, QuestionClass int DEFAULT 0, Title nvarchar(max),
  A nvarchar(255), B nvarchar(255), C nvarchar(255), D nvarchar(255), E nvarchar(255), F nvarchar(255), G nvarchar(255),
  Answer nvarchar(max), DefineCent int DEFAULT 0, QuestionPicture nvarchar(255), Adder nvarchar(50), AddTime datetime);
CREATE TABLE JT_ExamResult (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, PaperID int, MemberID nvarchar(50), AddTime datetime,
  Cent int DEFAULT 0, Comment nvarchar(max), isChecked int DEFAULT 0, isPass int DEFAULT 0);
CREATE TABLE JT_ExamMemberQuestion (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), PaperID int,
  QuestionID int, Answer nvarchar(max), Cent int DEFAULT 0, isRight int DEFAULT 0);
CREATE TABLE JT_Job (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ClassID int, JobName nvarchar(100),
  JobDescription nvarchar(max), JobRequire nvarchar(max), WorkPlace nvarchar(100), Emolument nvarchar(50),
  BeginTime datetime, EndTime datetime, Hits int DEFAULT 0, MemberJobSum int DEFAULT 0, AddTime datetime);
CREATE TABLE JT_MemberJob (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), JobID int, AddTime datetime,
  IsChecked int DEFAULT 0, UpdateCount int DEFAULT 0);
CREATE TABLE JT_MemberResume (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), CnName nvarchar(50),
  EnName nvarchar(50), Sex nvarchar(10), Age int, Birthday datetime, Nation nvarchar(50), NativePlace nvarchar(100),
  Residence nvarchar(100), Marriage nvarchar(20), PoliticalBackground nvarchar(50), IDCard nvarchar(50),
  Stature nvarchar(20), Avoirdupois nvarchar(20), Eyesight nvarchar(20), BloodType nvarchar(10), Diploma nvarchar(50),
  ProfessionalTitle nvarchar(50), FinishStudyTime nvarchar(50), ComputerAbility nvarchar(255), StrongSuit nvarchar(max),
  AnticipantEmolument int, ArchivesDepositary nvarchar(255), SocialInsuranceCode nvarchar(50),
  AccumulationFundCode nvarchar(50), ContactAddress nvarchar(255), HomeAddress nvarchar(255), PostCode nvarchar(20),
  Phone nvarchar(50), Mail nvarchar(100), Info nvarchar(max), Hits int DEFAULT 0);
CREATE TABLE JT_MemberEducation (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), BeginTime nvarchar(50),
  EndTime nvarchar(50), Organization nvarchar(100), Speciality nvarchar(100), Part nvarchar(100), StudyForm nvarchar(50),
  Attestor nvarchar(50));
CREATE TABLE JT_MemberExperience (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), BeginTime nvarchar(50),
  EndTime nvarchar(50), CompanyName nvarchar(100), PositionName nvarchar(100), Emolument nvarchar(50),
  DimissionCause nvarchar(255), Attestor nvarchar(50));
CREATE TABLE JT_MemberFamily (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), MemberName nvarchar(50),
  MemberType nvarchar(50), WorkPlace nvarchar(100), Locus nvarchar(100), Residence nvarchar(255), Telphone nvarchar(50));
CREATE TABLE JT_MemberLanguage (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MemberID nvarchar(50), LanguageName nvarchar(50),
  LanguageLevel nvarchar(50));
GO
-- Members with their group's name.
CREATE VIEW JT_MemberInfo AS
  SELECT m.*, g.GroupName FROM JT_Member m LEFT JOIN JT_MemberGroup g ON m.MemberGroup = g.ID;
GO
-- Jobs with their class; Job.aspx inserts and updates through it (the columns of JT_Job only).
CREATE VIEW JT_JobInfo AS
  SELECT j.*, c.Title AS ClassName, c.Tree AS ClassTree FROM JT_Job j LEFT JOIN JT_Class c ON j.ClassID = c.ID;
GO
-- Exam results with their paper's title and member group.
CREATE VIEW JT_ExamResultInfo AS
  SELECT r.*, p.Title, p.MemberGroup FROM JT_ExamResult r LEFT JOIN JT_ExamPaper p ON r.PaperID = p.ID;
GO

-- Member groups: 1 administrators (every admin and member power the pages check), 38 ordinary members
-- (the group registration assigns).
SET IDENTITY_INSERT JT_MemberGroup ON;
INSERT INTO JT_MemberGroup (ID, GroupName, Description, GroupMaster, IsHaveMaster, IsAdminGroup, IsReg, IsLocked,
  AdminPower, MemberPower, PowerLevel, IconPath) VALUES (1, '管理员', '网站管理员组', '', 0, 1, 0, 0,
  '个人文章管理,部门文章管理,所有文章管理,个人软件管理,部门软件管理,所有软件管理,个人图片管理,部门图片管理,所有图片管理,个人产品管理,部门产品管理,所有产品管理,文章专题管理,软件专题管理,图片专题管理,会员查询,会员管理,部门查询,部门管理,部门修改,单一栏目管理,友情链接管理,网站公告管理,网站参数设置,网站投票管理,网站日志查看,网站留言管理,网站订单管理,支付记录管理,应聘记录查询,应聘记录管理,职位查询,职位添加,职位修改,职位删除,题目查询,题目添加,题目修改,题目删除,本部门试卷管理,所有试卷管理,试卷审批,票务预订,线路预订,酒店预订',
  '会员查询,参加考试,应聘职位,注册简历,自助文章发布,自助文章修改,自助文章删除', 100, '');
INSERT INTO JT_MemberGroup (ID, GroupName, Description, GroupMaster, IsHaveMaster, IsAdminGroup, IsReg, IsLocked,
  AdminPower, MemberPower, PowerLevel, IconPath) VALUES (38, '普通会员', '注册会员默认所在的组', '', 0, 0, 1, 0, '',
  '会员查询,参加考试,应聘职位,注册简历,自助文章发布,自助文章修改,自助文章删除', 1, '');
SET IDENTITY_INSERT JT_MemberGroup OFF;

-- The administrator: admin / admin888 (MemberPass and AdminPass are JcStringEncode.MD5 of the password).
INSERT INTO JT_Member (MemberID, MemberPass, AdminPass, Mail, RealName, Sex, MemberGroup, Cent, JMoney, Honor, IsLocked,
  LoginTimes, RegIP, LastLoginIP, LastLoginTime, RegTime, isOnline, IsHaveResume) VALUES ('admin',
  '7FEF6171469E80D32C0559F88B377245', '7FEF6171469E80D32C0559F88B377245', 'admin@localhost', '管理员', 0, 1, 0, 0, '',
  0, 0, '127.0.0.1', '127.0.0.1', '2010-03-09T13:40:00', '2010-03-09T13:40:00', 0, 0);

-- Channels: article, soft and picture, each with its templates, and full power for group 1.
SET IDENTITY_INSERT JT_Channel ON;
INSERT INTO JT_Channel (ID, Title, ModuleID, IsCreateHtml, BuildCatalog, SViewStructure, SViewNameRule, SListStructure,
  SListNameRule, SClassListNameRule, ExtendIndex, ExtendList, ExtendView, PageSize, ClassPageSize, ItemName, ItemUnit,
  IndexTemplate, ListTemplate, ViewTemplate, Description, CreateTime, UpdateTime) VALUES
  (1, '文章中心', 0, 0, 'Article', '/', 'html/{年}{月}/{ID}.html', '', 'html/List_{Page}.html', 'html/List_{ClassID}_{Page}.html',
   'html', 'html', 'html', 20, 20, '文章', '篇', 'default/Article/Index.htm', 'default/Article/List.htm',
   'default/Article/View.htm', '文章频道', '2010-03-09T13:40:00', '2010-03-09T13:40:00'),
  (2, '下载中心', 1, 0, 'Soft', '/', 'html/{年}{月}/{ID}.html', '', 'html/List_{Page}.html', 'html/List_{ClassID}_{Page}.html',
   'html', 'html', 'html', 20, 20, '软件', '个', 'default/Soft/Index.htm', 'default/Soft/List.htm',
   'default/Soft/View.htm', '软件下载频道', '2010-03-09T13:40:00', '2010-03-09T13:40:00'),
  (3, '图片中心', 2, 0, 'Picture', '/', 'html/{年}{月}/{ID}.html', '', 'html/List_{Page}.html', 'html/List_{ClassID}_{Page}.html',
   'html', 'html', 'html', 20, 20, '图片', '张', 'default/Picture/Index.htm', 'default/Picture/List.htm',
   'default/Picture/View.htm', '图片频道', '2010-03-09T13:40:00', '2010-03-09T13:40:00');
SET IDENTITY_INSERT JT_Channel OFF;
INSERT INTO JT_ChannelPower (MemberGroupID, ChannelID, AdminClassView, AdminClassAdd, AdminClassManage, AdminClassAudit,
  ChannelAdminPower, MemberClassView, MemberClassAdd, ChannelMemberPower) VALUES
  (1, 1, '', '', '', '', 3, '', '', 3), (1, 2, '', '', '', '', 3, '', '', 3), (1, 3, '', '', '', '', 3, '', '', 3);

-- One class in each channel, the class its items are filed in.
SET IDENTITY_INSERT JT_Class ON;
INSERT INTO JT_Class (ID, ChannelID, ParentID, Title, SortNum, Tree, Content) VALUES
  (1, 1, 0, '网站新闻', 1, '|1|', ''), (2, 2, 0, '常用软件', 1, '|2|', ''), (3, 3, 0, '风景图片', 1, '|3|', '');
SET IDENTITY_INSERT JT_Class OFF;

-- Pages built from templates: a FileName without a folder is written to www/<skin>/aspx/ (where
-- JcHttpModule sends root requests), one with a folder under the site root. Append further
-- JT_PageSetting rows below.
INSERT INTO JT_PageSetting (Title, FileName, TemplatePath, Description, CacheTimeSpan, GroupID, IsSystem) VALUES
  ('网站首页', 'index.aspx', 'default/index.htm', '网站首页', 0, 0, 1);
-- The pages JcHttpModule sends its short URLs to: /<module>view/<id> to <module>Info.aspx?<module>ID=,
-- /<module>list/[<classid>_]<page> to <module>List.aspx?ClassID=&Page= (the module as the URL writes it, in lower case).
INSERT INTO JT_PageSetting (Title, FileName, TemplatePath, Description, CacheTimeSpan, GroupID, IsSystem) VALUES
  ('文章详细', 'articleInfo.aspx', 'default/Article/View.htm', '/articleview/文章ID', 0, 0, 1),
  ('文章列表', 'articleList.aspx', 'default/Article/List.htm', '/articlelist/[类别ID_]页码', 0, 0, 1),
  ('软件详细', 'softInfo.aspx', 'default/Soft/View.htm', '/softview/软件ID', 0, 0, 1),
  ('软件列表', 'softList.aspx', 'default/Soft/List.htm', '/softlist/[类别ID_]页码', 0, 0, 1),
  ('图片详细', 'pictureInfo.aspx', 'default/Picture/View.htm', '/pictureview/图片ID', 0, 0, 1),
  ('图片列表', 'pictureList.aspx', 'default/Picture/List.htm', '/picturelist/[类别ID_]页码', 0, 0, 1);

-- The job classes: the classes of channel 0 (Job.aspx.cs emChannelID.emJob), and
-- Admin_Job/Admin_MemberJob read the logged-in member's group's power row of channel 0 (their links
-- carry no channelid).
SET IDENTITY_INSERT JT_Class ON;
INSERT INTO JT_Class (ID, ChannelID, ParentID, Title, SortNum, Tree, Content) VALUES
  (40, 0, 0, '技术部', 2, '|40|', ''), (41, 0, 0, '市场部', 1, '|41|', '');
SET IDENTITY_INSERT JT_Class OFF;
INSERT INTO JT_ChannelPower (MemberGroupID, ChannelID, AdminClassView, AdminClassAdd, AdminClassManage, AdminClassAudit,
  ChannelAdminPower, MemberClassView, MemberClassAdd, ChannelMemberPower) VALUES
  (1, 0, '40,41', '40,41', '40,41', '40,41', 3, '40,41', '40,41', 3);

-- Visitor pages: the pages generated from the default skin besides the home page (root FileNames
-- in lower case: JcHttpModule lower-cases the URL of a root page).
INSERT INTO JT_PageSetting (Title, FileName, TemplatePath, Description, CacheTimeSpan, GroupID, IsSystem) VALUES
  ('公告', 'announce.aspx', 'default/Announce.htm', '查看公告', 0, 0, 1),
  ('留言本', 'guestbook.aspx', 'default/GuestBook.htm', '查看和发表留言', 0, 0, 1),
  ('在线订单', 'order.aspx', 'default/Order.htm', '发送订单', 0, 0, 1),
  ('线路预订', 'lineorder.aspx', 'default/LineOrder.htm', '预订旅游线路', 0, 0, 1),
  ('投票结果', 'voteresult.aspx', 'default/VoteResult.htm', '投票和查看投票结果', 0, 0, 1),
  ('查看评论', 'commentlist.aspx', 'default/CommentList.htm', '查看评论', 0, 0, 1),
  ('评论列表', 'Comment/List.aspx', 'default/CommentList.htm', '查看评论', 0, 0, 1),
  ('发表评论', 'Comment/Post.aspx', 'default/CommentPost.htm', '发表评论', 0, 0, 1),
  ('会员注册', 'register.aspx', 'default/Register.htm', '注册会员', 0, 0, 1),
  ('招聘职位', 'job.aspx', 'default/Job.htm', '职位列表', 0, 0, 1),
  ('职位详细', 'jobinfo.aspx', 'default/JobInfo.htm', '职位详细和应聘', 0, 0, 1),
  ('在线考试', 'exam.aspx', 'default/Exam.htm', '参加考试', 0, 0, 1);

-- The tests' own content (T-SQL), which tests/SiteFixture.cs runs on the started site's database after
-- the install, on top of the rows App_Data/JustCms.sql ships with (groups 1 and 38, the admin, the
-- channels 1-3 with classes 1-3, the job classes 40 and 41). The tests name the IDs these rows get.

-- Five checked articles in the article channel's class.
INSERT INTO JT_Article (ChannelID, ClassID, Title, Content, Description, Keywords, Author, ComeFrom, Hits, IsChecked,
  CommentSum, Adder, AddTime) VALUES
  (1, 1, '欢迎使用本网站', '<p>网站已经建成，欢迎访问。</p>', '网站已经建成', '网站', '管理员', '本站', 0, 1, 0, 'admin', '2010-03-09T14:00:00'),
  (1, 1, '会员注册说明', '<p>注册成为会员后可以发表文章、参加考试和应聘职位。</p>', '注册说明', '会员', '管理员', '本站', 0, 1, 0, 'admin', '2010-03-10T09:30:00'),
  (1, 1, '文章频道使用说明', '<p>在后台的文章管理中可以添加、修改和审核文章。</p>', '文章管理', '文章', '管理员', '本站', 0, 1, 0, 'admin', '2010-03-11T10:15:00'),
  (1, 1, '下载频道上线', '<p>下载中心提供常用软件下载。</p>', '下载中心', '下载', '管理员', '本站', 0, 1, 0, 'admin', '2010-03-12T16:45:00'),
  (1, 1, '图片频道上线', '<p>图片中心展示风景图片。</p>', '图片中心', '图片', '管理员', '本站', 0, 1, 0, 'admin', '2010-03-13T08:20:00');

-- Two jobs, two members (password member888) with their résumés, and their applications.
SET IDENTITY_INSERT JT_Job ON;
INSERT INTO JT_Job (ID, ClassID, JobName, JobDescription, JobRequire, WorkPlace, Emolument, BeginTime, EndTime, Hits,
  MemberJobSum, AddTime) VALUES
  (1, 40, '程序员', '网站程序开发', '熟悉C#', '北京', '面议', '2010-03-01T00:00:00', '2010-12-31T00:00:00', 0, 2, '2010-03-01T09:00:00'),
  (2, 41, '市场专员', '市场推广', '善于沟通', '上海', '3000', '2010-03-01T00:00:00', '2010-12-31T00:00:00', 0, 1, '2010-03-02T09:00:00');
SET IDENTITY_INSERT JT_Job OFF;
INSERT INTO JT_Member (MemberID, MemberPass, AdminPass, Mail, RealName, Sex, MemberGroup, Cent, JMoney, Honor, IsLocked,
  LoginTimes, RegIP, LastLoginIP, LastLoginTime, RegTime, isOnline, IsHaveResume) VALUES
  ('zhangsan', '8439188601F07FA68AB7E1BC6A7F67E0', '8439188601F07FA68AB7E1BC6A7F67E0', 'zhangsan@localhost', '张三', 0, 38,
   0, 0, '', 0, 0, '127.0.0.1', '127.0.0.1', '2010-03-05T10:00:00', '2010-03-05T10:00:00', 0, 1),
  ('lisi', '8439188601F07FA68AB7E1BC6A7F67E0', '8439188601F07FA68AB7E1BC6A7F67E0', 'lisi@localhost', '李四', 1, 38,
   0, 0, '', 0, 0, '127.0.0.1', '127.0.0.1', '2010-03-06T10:00:00', '2010-03-06T10:00:00', 0, 1);
INSERT INTO JT_MemberResume (MemberID, CnName, Sex, Age, Diploma, ProfessionalTitle, AnticipantEmolument, Phone, Mail, Hits)
  VALUES ('zhangsan', '张三', '男', 28, '本科', '工程师', 5000, '010-12345678', 'zhangsan@localhost', 0),
  ('lisi', '李四', '女', 25, '大专', '助理', 3000, '021-12345678', 'lisi@localhost', 0);
INSERT INTO JT_MemberJob (MemberID, JobID, AddTime, IsChecked, UpdateCount) VALUES
  ('zhangsan', 1, '2010-03-07T10:00:00', 0, 1), ('lisi', 1, '2010-03-08T10:00:00', 0, 1),
  ('lisi', 2, '2010-03-08T11:00:00', 0, 1);
-- An exam: two questions, a paper for group 38, the answers of both members waiting to be marked.
SET IDENTITY_INSERT JT_ExamQuestion ON;
INSERT INTO JT_ExamQuestion (ID, QuestionClass, Title, A, B, C, D, E, F, G, Answer, DefineCent, QuestionPicture, Adder, AddTime)
  VALUES (1, 0, '本网站使用哪种语言开发？', 'C#', 'Java', 'PHP', '', '', '', '', 'A', 10, '', 'admin', '2010-03-09T15:00:00'),
  (2, 4, '请简述会员注册的步骤。', '', '', '', '', '', '', '', '填写资料，提交注册', 20, '', 'admin', '2010-03-09T15:05:00');
SET IDENTITY_INSERT JT_ExamQuestion OFF;
SET IDENTITY_INSERT JT_ExamPaper ON;
INSERT INTO JT_ExamPaper (ID, Title, Description, Questions, MemberGroup, IsLimitMember, AcceptMember, ExceptMember,
  ExamineTime, BaseCent, FullCent, MemberCount, Adder, AddTime) VALUES
  (1, '入职考试', '新员工入职考试', '1,2', 38, 0, '', '', '30', 18, 30, 2, 'admin', '2010-03-09T15:10:00');
SET IDENTITY_INSERT JT_ExamPaper OFF;
INSERT INTO JT_ExamResult (PaperID, MemberID, AddTime, Cent, Comment, isChecked, isPass) VALUES
  (1, 'zhangsan', '2010-03-10T09:00:00', 0, '', 0, 0), (1, 'lisi', '2010-03-10T09:30:00', 0, '', 0, 0);
INSERT INTO JT_ExamMemberQuestion (MemberID, PaperID, QuestionID, Answer, Cent, isRight) VALUES
  ('zhangsan', 1, 1, 'A', 0, 0), ('zhangsan', 1, 2, '填写资料 -> 提交', 0, 0),
  ('lisi', 1, 1, 'B', 0, 0), ('lisi', 1, 2, '不知道', 0, 0);
-- Two paid orders (Status 0) of the members.
INSERT INTO JT_PayLog (MemberID, PayerIP, ModuleID, ProductID, ProductName, ProductNum, OldPrice, NewPrice, Status, IsOnly,
  AddTime, EndTime) VALUES
  ('zhangsan', '127.0.0.1', 1, 1, '常用软件', 2, 10, 8, 0, 0, '2010-03-11T10:00:00', '2010-03-11T10:00:00'),
  ('lisi', '127.0.0.1', 0, 1, '欢迎使用本网站', 1, 5, 5, 0, 0, '2010-03-12T10:00:00', '2010-03-12T10:00:00');

-- Two programs (the second costs 5 to download, zhangsan has bought it), a picture, two announcements,
-- the current poll, two more jobs, and a paper of two more questions for every group.
INSERT INTO JT_Soft (ChannelID, ClassID, Title, Content, Description, Keywords, Author, ComeFrom, SoftType, CopyrightType,
  SoftSize, SoftLanguage, OperatingSystem, Hits, DownTimes, NeedMoney, NeedPower, IsChecked, CommentSum, Adder, AddTime) VALUES
  (2, 2, '示例文本编辑器', '<p>小巧的文本编辑器。</p>', '文本编辑器', '编辑器', '本站', '本站', '国产软件', '免费软件',
   '1 MB', '简体中文', 'Windows/Linux', 0, 0, 0, 0, 1, 0, 'admin', '2010-03-14T10:00:00'),
  (2, 2, '示例看图工具', '<p>看图工具，下载需要支付金钱。</p>', '看图工具', '看图', '本站', '本站', '国产软件', '共享软件',
   '2 MB', '简体中文', 'Windows', 0, 0, 5, 0, 1, 0, 'admin', '2010-03-15T10:00:00');
INSERT INTO JT_ExtentUrl (ModuleID, RecordID, UrlTitle, UrlPath, IsLocalPath)
  SELECT 2, ID, '本地下载', 'Upfile/file/editor.zip', 1 FROM JT_Soft WHERE Title = '示例文本编辑器';
INSERT INTO JT_ExtentUrl (ModuleID, RecordID, UrlTitle, UrlPath, IsLocalPath)
  SELECT 2, ID, '本地下载', 'Upfile/file/viewer.zip', 1 FROM JT_Soft WHERE Title = '示例看图工具';
INSERT INTO JT_PayLog (MemberID, PayerIP, ModuleID, ProductID, ProductName, ProductNum, OldPrice, NewPrice, Status, IsOnly,
  AddTime, EndTime) SELECT 'zhangsan', '127.0.0.1', 1, ID, '下载软件：示例看图工具', 1, 5, 5, 0, 1, '2010-03-15T11:00:00',
  '2010-03-15T11:00:00' FROM JT_Soft WHERE Title = '示例看图工具';
INSERT INTO JT_Picture (ChannelID, ClassID, Title, Content, Keywords, Author, ComeFrom, Hits, IsChecked, CommentSum, Adder, AddTime)
  VALUES (3, 3, '示例风景', '<p>一组风景图片。</p>', '风景', '本站', '本站', 0, 1, 0, 'admin', '2010-03-16T10:00:00');
INSERT INTO JT_ExtentUrl (ModuleID, RecordID, UrlTitle, UrlPath, IsLocalPath)
  SELECT 3, ID, '图片', '/skin/just/nopic.gif', 1 FROM JT_Picture WHERE Title = '示例风景';
INSERT INTO JT_Announce (ClassID, Title, TitleColor, Content, Adder, AddTime) VALUES
  (0, '网站开通', '', '<p>本网站正式开通。</p>', 'admin', '2010-03-09T15:00:00'),
  (0, '欢迎注册会员', '', '<p>注册会员可以应聘职位和参加考试。</p>', 'admin', '2010-03-10T15:00:00');
INSERT INTO JT_VoteTheme (Title, VoteType, LimitType, EndTime, IsCurrent, Adder, AddTime)
  VALUES ('您最常用哪个频道？', 0, 1, '2099-12-31T00:00:00', 1, 'admin', '2010-03-09T15:00:00');
INSERT INTO JT_VoteOption (ThemeID, Title, VoteCount) SELECT ID, '文章中心', 0 FROM JT_VoteTheme WHERE Title = '您最常用哪个频道？';
INSERT INTO JT_VoteOption (ThemeID, Title, VoteCount) SELECT ID, '下载中心', 0 FROM JT_VoteTheme WHERE Title = '您最常用哪个频道？';
INSERT INTO JT_VoteOption (ThemeID, Title, VoteCount) SELECT ID, '图片中心', 0 FROM JT_VoteTheme WHERE Title = '您最常用哪个频道？';
INSERT INTO JT_Job (ClassID, JobName, JobDescription, JobRequire, WorkPlace, Emolument, BeginTime, EndTime, Hits, MemberJobSum, AddTime) VALUES
  (0, '网站编辑', '负责网站文章的编辑和审核。', '熟悉网站内容管理。', '北京', '面议', '2010-03-09T00:00:00', '2099-12-31T00:00:00', 0, 0, '2010-03-09T16:00:00'),
  (0, '网站美工', '负责网站页面的设计。', '熟悉网页设计。', '上海', '面议', '2010-03-09T00:00:00', '2099-12-31T00:00:00', 0, 0, '2010-03-10T16:00:00');
INSERT INTO JT_ExamQuestion (QuestionClass, Title, A, B, C, D, Answer, DefineCent, Adder, AddTime) VALUES
  (0, '网站的首页文件是哪一个？', 'index.aspx', 'list.aspx', 'view.aspx', 'order.aspx', 'A', 50, 'admin', '2010-03-09T16:00:00'),
  (3, '会员可以在会员中心修改自己的资料。', '', '', '', '', 'true', 50, 'admin', '2010-03-09T16:00:00');
INSERT INTO JT_ExamPaper (Title, Description, Questions, MemberGroup, IsLimitMember, AcceptMember, ExceptMember, ExamineTime,
  BaseCent, FullCent, MemberCount, Adder, AddTime)
  SELECT '网站知识测试', '了解本网站的使用。', CAST(MIN(ID) AS nvarchar(10)) + ',' + CAST(MAX(ID) AS nvarchar(10)), -1, 0, '', '',
    '30', 60, 100, 0, 'admin', '2010-03-09T16:00:00' FROM JT_ExamQuestion WHERE Adder = 'admin' AND AddTime = '2010-03-09T16:00:00';

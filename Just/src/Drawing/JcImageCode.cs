/*
 * Renders a short verification code into a GIF image and keeps the generated text for later
 * comparison. Settings are stored through write-only properties. GetCheckCode picks the text, by
 * default from a range of character codes chosen with a cryptographic generator, or for the GB2312
 * type from a fixed character pool. It draws that text on a white bitmap with random lines and
 * returns the encoded bytes. The text is kept in madeRndNum and the bytes in imgByte, so RndNum
 * and ImgByte reflect the latest GetCheckCode call.
 */
using System;
using System.Text;

namespace Just.Drawing
{
    /// <summary>
    /// 生成图片验证码
    /// </summary>
    public class JcImageCode
    {
        #region 字体类型枚举
        public enum ImgTextType
        {
            /// <summary>
            /// ASCIl is the first member and so the default value of textType, which means a new
            /// instance draws code-range text unless TextType is set.
            /// </summary>
            ASCIl,GB2312
        };
        #endregion
        // 图片相关
        private int imgWidth;       // 图片宽度 
        private int imgHeight;    //图片高度
        private int mixedNum;      //图片上的干扰线数

        //字体相关
        private byte[] imgByte;     // 图片二进制
        private string font;        // 字符串
        private int fontSize;     // 字体大小
        private int textNum;       // 验证字符数
        private int beginRndNum;    // 开始随机数
        private int endRndNum;      //结束随机数
        private System.Drawing.Color fontColor;
        private string madeRndNum;    // 生成的随机数
        private ImgTextType textType;   //验证码文字类型

        // 安全随机数生成器
        private static readonly System.Security.Cryptography.RandomNumberGenerator secureRng = System.Security.Cryptography.RandomNumberGenerator.Create();

        /// <summary>
        /// 构造函数
        /// </summary>
        public JcImageCode()
        {
            imgWidth = 50;
            imgHeight = 20;
            mixedNum = 5;
            font = "Verdana";
            fontSize = 12;
            textNum = 4;
            fontColor = System.Drawing.Color.Black; ;
            // beginRndNum and endRndNum are inclusive character codes, and GetRndStr turns each
            // pick into a char with Convert.ToChar.
            beginRndNum = 48;
            endRndNum = 57;

        }


        /// <summary>
        /// 生成验证码图片
        /// </summary>
        /// <returns></returns>
        public byte[] GetCheckCode()
        {

            // System.Random only places the lines drawn below; the text from either branch comes
            // from SecureNext.
            System.Random ran = new System.Random();

            // 创建图形
            System.Drawing.Image img = new System.Drawing.Bitmap(imgWidth, imgHeight);

            //创建Graphics对象
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);

            //插值算法的质量  
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.Clear(System.Drawing.Color.White);

            // 得到字体的字符串
            System.Drawing.Font f = new System.Drawing.Font(this.font, this.fontSize);
            System.Drawing.Brush b = new System.Drawing.SolidBrush(this.fontColor);

            // Any textType other than ASCIl draws from GetSimpleGb. The text is drawn at (0,0)
            // without measuring, so the image size and font size must leave room for it.
            if (this.textType == JcImageCode.ImgTextType.ASCIl)
                g.DrawString(GetRndStr(), f, b, 0, 0);
            else
                g.DrawString(GetSimpleGb(), f, b, 0, 0);

            System.Drawing.Pen blackPen = new System.Drawing.Pen(this.fontColor);

            // 在随机位置画干扰线
            for (int i = 0; i < mixedNum; i++)
            {
                // Each of mixedNum lines starts at a random x and ends up to imgWidth/2 - 1 pixels
                // further right, with both y values taken from ran.Next(imgWidth).
                int x = ran.Next(imgWidth);

                g.DrawLine(blackPen, x, ran.Next(imgWidth), x + ran.Next(imgWidth / 2), ran.Next(imgWidth));



            }
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            // Save leaves the stream positioned at its end. The code therefore rewinds to 0 and
            // then copies exactly ms.Length bytes into a new array.
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);

            this.imgByte = new byte[ms.Length];
            ms.Position = 0;

            int length = ms.Read(this.imgByte, 0, this.imgByte.Length);

            g.Dispose();
            img.Dispose();

            return this.imgByte;
        }

        #region SecureNext()获取安全随机数
        /// <summary>
        /// Returns a value in [minValue, maxValue) by reducing four random bytes, read as an
        /// unsigned integer, modulo the range. For example, (48, 58) gives range 10 and a result
        /// from 48 to 57; an empty or reversed range returns minValue.
        /// </summary>
        private static int SecureNext(int minValue, int maxValue)
        {
            if (maxValue <= minValue) return minValue;
            byte[] buffer = new byte[4];
            // The generator is a shared static, so it is locked to keep concurrent callers from
            // using it at the same time.
            lock (secureRng)
            {
                secureRng.GetBytes(buffer);
            }
            uint range = (uint)(maxValue - minValue);
            return minValue + (int)(BitConverter.ToUInt32(buffer, 0) % range);
        }
        #endregion

        #region GetRndStr()获取随机验证码文字
        private string GetRndStr()
        {
            string checkStr = "";

            // 循环条件
            bool stayInLoop = true;

            // 随机数
            int rndNum;

            while (stayInLoop)
            {
                // 生成随机数
                rndNum = SecureNext(this.beginRndNum, this.endRndNum + 1);

                // 将随机数转化成字符型,同时生成字符串
                checkStr = checkStr + Convert.ToChar(rndNum);
                //字符串的长度达到要求后,结束循环
                if (checkStr.Length == this.textNum) stayInLoop = false;

            }

            // The same lower-cased string is stored and drawn, so the image and RndNum always show
            // identical text.
            this.madeRndNum = checkStr.ToLower();
            return checkStr.ToLower();
        }
        #endregion

        #region GetGbStr()获取GB2312验证码文字
        /// <summary>
        /// Builds characters from byte pairs. Each of four passes picks hex digits from strarr to
        /// form two bytes, and all pairs are then decoded with the gb2312 encoding into one string
        /// stored in madeRndNum.
        /// </summary>
        private string GetGbStr()
        {
            string[] strarr = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "a", "b", "c", "d", "e", "f" };

            //生成汉字,包括,二级汉字，常用的符号，标点
            int number = this.textNum;
            //内层的索引
            int index = 0;
            System.Random r = new Random();
            object[] gb = new object[number];
            for (int i = 0; i < 4; i++)
            {//需要生成几个汉字。

                //随机数，数组共16，但是首位必须为11到14之间，因为它包含了所有的常用特殊符号
                //比如人民币,“,”等等，写出来的话可能会出现乱码，但是在编码规范表中的就没有问题

                index = r.Next(11, 14);

                //Trim(),使用用于在字符串的开头和结尾处移除特定的一组字符

                string str11 = strarr[index].Trim();
                // Each digit choice reseeds Random from the chosen index, the current tick count
                // and the pass number, so successive picks within the same tick use different
                // seeds.
                r = new Random((index * unchecked((int)DateTime.Now.Ticks)) + i);


                //因为第一位为11到14之间的随机数，所以如果第一次产生的是10,11,12的话，
                //后面的一位就可以从0到15这16个数中随机，
                //但如果是13的话（正好当中又包括了数字，小写字母及大写字母），就要减少。
                int index2;
                if (index == 13)
                {
                    //写文字的时候,不能形成汉字图片乱码
                    index2 = r.Next(0, 7);
                }
                else
                {
                    index2 = r.Next(0, 16);
                }
                string str12 = strarr[index2].Trim();
                r = new Random((index2 * unchecked((int)DateTime.Now.Ticks)) + i);

                //第三位由以下校验
                int index3 = r.Next(10, 16);
                string str21 = strarr[index3].Trim();
                r = new Random((index3 * unchecked((int)DateTime.Now.Ticks)) + i);
                int index4;
                if (index3 == 10)
                {    //a，第一位从1到15中随机选择
                    index4 = r.Next(1, 16);
                }
                else if (index3 == 15)
                {
                    index4 = r.Next(0, 15);
                }
                else
                {
                    index4 = r.Next(0, 16);
                }
                string str22 = strarr[index4].Trim();


                // Two hex digits form one byte, for example "b" and "0" give 0xB0.
                byte byte1 = Convert.ToByte(str11 + str12, 16);
                byte byte2 = Convert.ToByte(str21 + str22, 16);
                byte[] str = new byte[] { byte1, byte2 };
                gb.SetValue(str, i);
            }

            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder("");
            for (int j = 0; j < gb.Length; j++)
            {
                //这里拼出要随机的多个文字
                sb.Append(gb2312.GetString((byte[])Convert.ChangeType(gb[j], typeof(byte[]))));
            }


            this.madeRndNum = sb.ToString();
            return this.madeRndNum;

        }
        #endregion

        #region GetSimpleGb()获取简单的Gb2312文字
        private string GetSimpleGb()
        {
            string ss = "新浪体育讯北京时间月日凌晨齐达内在接受法国当地电视台采访就界杯决赛用头部撞击意大利后卫马特拉这举动第次作出了回应进行的中开场点球帮助队取得领先随扳平比分到钟盯防两人似乎发生口角丧失冷静突然顶胸声倒主裁判埃松通过和四官员交流向长示红牌最终战敌遗憾力神擦肩而前直处于攻态势但是为使本身局面占有优输掉也遭媒质疑首对道歉他表我希望那些机观看孩子们能够原谅激以任何理由来推脱责还补充里公并真诚家会感疚因旦则说明话忆情景关系私问题守住衣告诉让停如果想要可换便喋休侮辱母亲姐言语难始候自己听仍旧尝试着远离知退役解释没嘴你二甚至容详细透露争吵否种族歧目未证实据悉际足联席布正事件调查消息获金奖荣誉被剥夺把刚所切再重复心改变定确早已刘峰它共民党天成牛猪羊紧胡车儿区思水龙贝贴革命败赢网络五笔念青清辜眼睛手圈磊加乘减弄刑哈呵嘻咯哭笑呀牙爱啊昏运营安排跟撒射费收站脑文档标软技术资料搜索博客园厦门汉字个数其存放需申请免号码错现单验叫迪斯科假石蜡打夫坷副教授飞赖立刻偶尔认士咖啡碱佛反按入侵妇女序围绕完全愤怒厂血答期热服务器虚拟横评测建司团丰富外包项信此度篇幅介绍近闪吧论坛帝去转令悲哀幕只很尊严耐讨该鼓励老品或者堆帖源吗么什裸求高忙跪之类侠做西鄙谁都从走您钱买书程懂别好办绝才哪谓强付努每写哥觉询无非给男朋友送礼物招肯相吉晚必须抓算赶低气学找店又她惊喜即差怪键份待敢代多干象创样夹藏习几研究式借鉴路厚同忘记辛苦商像抢狂喊更欣赏光串拼搏支持年李宗盛馆演唱连秘嘉宾惜喝醉酒坚粗虽鞠躬众闹依满报嘘投称香港旅游损形祖名父识造影响起醒却兴奋讲太徒弟撑房断止傍娱乐闻播典批合约歌独护短宽庆功宴味性顺溜句格坦十兄音喻提超罚款搞快致票呢另展注小方等谈愿价康及化署组舞级制许元艺今古墓丽派工将截常恶劣易节睡眠段周疲惫堪吃准备室冬杀计晒黑瘦耶鲁压经照效控脂肪囤积显缺少阳户量况骤增尤张臀腰腹迅速累逐渐零食材婚姻精选活遇型述困扰勋读密针杂琐碎沟拓浓蜜山盟海誓胚胎夭折勉诞带结";
            string rndstr = "";
            for (int i = 0; i < this.textNum; i++)
            {
                char[] words = ss.ToCharArray();
                // Each of the textNum characters is an independent pick over every index of the
                // pool, so repeats are possible.
                rndstr += words[SecureNext(0, words.Length)].ToString();
            }
            this.madeRndNum = rndstr;
            return rndstr;

        }
        #endregion

        //属性
        /// <summary>
        /// 获取图片二进制
        /// </summary>
        public byte[] ImgByte
        {
            get { return imgByte; }
        }

        /// <summary>
        /// 设置验证码图片的宽
        /// </summary>
        public int ImgWidth
        {
            set { imgWidth = value; }
        }

        /// <summary>
        /// 设置验证码图片的高
        /// </summary>
        public int ImgHeight
        {
            set { imgHeight = value; }
        }

        /// <summary>
        /// 获取/设置图片混合度
        /// </summary>
        public int MixedNum
        {
            set { mixedNum = value; }
        }

        /// <summary>
        /// 获取/设置字体
        /// </summary>
        public string Font
        {
            set { font = value; }
        }

        /// <summary>
        /// 获取/设置字体大小
        /// </summary>
        public int FontSize
        {
            set { fontSize = value; }
        }

        /// <summary>
        /// 获取/设置验证码数量
        /// </summary>
        public int TextNum
        {
            // Sets how many characters GetRndStr and GetSimpleGb produce.
            set { textNum = value; }
        }

        /// <summary>
        /// 获取/设置验证码颜色
        /// </summary>
        public string FontColor
        {
            set
            {
                // JcColor converts the text, and the result becomes the color of both the code
                // text and the lines.
                JcColor jc = new JcColor(value);
                this.fontColor = jc.GetColor();
            }
        }

        /// <summary>
        /// 获取/设置随机数开始值
        /// </summary>
        public int BeginRndNum
        {
            set
            {
                beginRndNum = value;
            }
        }

        /// <summary>
        /// 获取/设置随机数结束值
        /// </summary>
        public int EndRndNum
        {
            set
            {
                // If EndRndNum is set below BeginRndNum, SecureNext returns BeginRndNum for every
                // character.
                endRndNum = value;
            }
        }
        /// <summary>
        /// 获取随机数字符串
        /// </summary>
        public string RndNum
        {
            // Null until GetCheckCode has run.
            get { return this.madeRndNum; }
        }

        /// <summary>
        /// 获取/设置验证码文字类型
        /// </summary>
        public ImgTextType TextType
        {
            set { textType = value; }
        }

    }
}

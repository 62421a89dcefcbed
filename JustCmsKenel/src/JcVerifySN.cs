/*
 * Checks this installation's SN against a licence service and exposes the answer through SNStatus.
 * The static constructor runs once, on first use of the class, and reads HttpContext.Current, so
 * that first use must happen inside a request. It records the request URL, the SN app setting and
 * the server's local address, then starts a thread running CheckSN so the caller does not wait on
 * the network. CheckSN asks the primary address and, only when that yields Timeout, the backup
 * address.
 */
using System;
using System.Threading;
using System.Web;

using Just.Web;

namespace Just.CmsKenel
{
	/// <summary>
	/// SN验证类
	/// </summary>
    public class JcVerifySN
    {
        /// <summary>
        /// 获取SN验证后的状态
        /// </summary>
        public static SNStatusOption SNStatus
        {
            get
            {
                return JcVerifySN._SNStatus;
            }
        }

        private static SNStatusOption _SNStatus = SNStatusOption.Common;
        private static readonly string sUrl = "";
        private static readonly string sSN = "";
        private static readonly string sServerIP = "";

        #region 构造函数
        static JcVerifySN()
        {
            sUrl = HttpContext.Current.Request.Url.ToString();
            sSN = JcWeb.GetAppSetting("SN");
            sServerIP = HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
            Thread th = new Thread(new ThreadStart(CheckSN));
            th.Start();
        }
        #endregion

        private static void CheckSN()
        {
            // SiteUrl takes the first argument, UserID the second (sSN) and ServerIP the third,
            // because the placeholders are numbered out of order.
            string qurl = string.Format("http://sn.license-primary.example/sn/ProductSN.aspx?type=vip&SiteUrl={0}&ServerIP={2}&UserID={1}"
                , sUrl, sSN, sServerIP);

            _SNStatus = PostSN(qurl);

            // A reply that matches none of the known words also stays Timeout, so it too sends the
            // query to the backup address.
            if (_SNStatus == SNStatusOption.Timeout)
            {
                qurl = string.Format("http://sn.license-backup.example/sn/ProductSN.aspx?type=vip&SiteUrl={0}&ServerIP={2}&UserID={1}"
                    , sUrl, sSN, sServerIP);

                _SNStatus = PostSN(qurl);
            }

        }

        private static SNStatusOption PostSN(string sSnUrl)
        {
            try
            {
                SNStatusOption sSnStatus = SNStatusOption.Timeout;

                string sResult = "";
                sResult = JcWebGather.GetWebHtml(sSnUrl,"utf-8");

                // The reply is matched case-insensitively against the five words, so VIP gives
                // Vip; anything else leaves Timeout in place.
                switch (sResult.ToLower())
                {
                    case "agent":
                        sSnStatus = SNStatusOption.Agent;
                        break;
                    case "vip":
                        sSnStatus = SNStatusOption.Vip;
                        break;
                    case "common":
                        sSnStatus = SNStatusOption.Common;
                        break;
                    case "free":
                        sSnStatus = SNStatusOption.Free;
                        break;
                    case "invalid":
                        sSnStatus = SNStatusOption.Invalid;
                        break;
                }

                return sSnStatus;

            }
            catch
            {
                // Any exception, such as a failed request, is reported as Timeout, so the checking
                // thread gets a status instead of an exception.
                return SNStatusOption.Timeout;
            }
        }


        /// <summary>
        /// SN状态取值
        /// </summary>
        public enum SNStatusOption
        {
            /// <summary>
            /// 代理
            /// </summary>
            Agent = 10,
            /// <summary>
            /// 官方vip
            /// </summary>
            Vip = 6,
            /// <summary>
            /// 官方普通
            /// </summary>
            Common = 3,
            /// <summary>
            /// 体验版
            /// </summary>
            Free = 0,
            /// <summary>
            /// 服务器连接失败
            /// </summary>
            Timeout = -1,
            /// <summary>
            /// SN无效
            /// </summary>
            Invalid = -4,
            /// <summary>
            /// 正式授权: only the licence server's "vip" answer. Neither Common (the value until
            /// the check ends) nor Timeout (a network error) passes.
            /// </summary>
            Legal = Vip
        }




    }
}

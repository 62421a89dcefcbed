/*
 * Handles member payments stored in JT_PayLog, where a row with Status -1 is an item in the
 * member's cart and a row with Status 0 is a completed purchase. AddToCart inserts cart rows and
 * RemoveCartProduct deletes them. PayCart can update quantities, then compares the cart total with
 * the logged-in member's balance; when the balance suffices it deducts JT_Member.JMoney and moves
 * the rows to Status 0. CheckMemberPayHistory counts those paid rows, and PrepaidForMember tops up
 * a balance. GetProductEncryptStr and GetProductDecryptInfo pack and unpack a product's five
 * fields as one string encrypted with the global EncryptKey.
 */
namespace Just.CmsKenel.DAL.Pay
{
    #region 命名空间引用

    using Just.CmsKenel.DAL.Member;
    using Just.DataBase;
    using Just.Security;
    using Just.Utility;
    using System;
    using System.Text.RegularExpressions;
    using System.Web;

    #endregion

    /// <summary>
    /// 类说明：支付记录操作类
    /// </summary>
    public class JcPayRecord:JcRecord
    {
        #region 枚举

        /// <summary>
        /// 功能说明：购物车状态
        /// </summary>
        public  enum CartStatus
        {
            /// <summary>
            /// 购物车已满
            /// </summary>
            Full,
            /// <summary>
            /// 购物车中已存在
            /// </summary>
            Already,
            /// <summary>
            /// 加入成功
            /// </summary>
            Success,
            /// <summary>
            /// FullCart and HasSame are aliases that share the values of Full and Already.
            /// Comparisons therefore treat each pair as the same status, and a switch cannot list
            /// both names of a pair.
            /// </summary>
            FullCart = Full,
            HasSame = Already
        }

        ///<summary>
        ///功能说明，支付结果
        ///</summary>
        public  enum PayResultOptions
        {
            /// <summary>
            /// 成功
            /// </summary>
            Success,
            /// <summary>
            ///资金不足
            /// </summary>
            NotEnouchMoney,
            /// <summary>
            /// 出现错误
            /// </summary>
            Error,
            /// <summary>
            /// ScoreNotEnough is an alias with the same value as NotEnouchMoney.
            /// </summary>
            ScoreNotEnough = NotEnouchMoney
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcPayRecord(int iID)
        {
            // Sets the table name and key value that the JcRecord base uses for this record.
            this.JTableName = "JT_PayLog";
            this.JKeyValue = iID;
        }

        /// <summary>
        /// 功能说明：会员充值
        /// </summary>
        /// <param name="sMemberID"></param>
        /// <param name="dMoney"></param>
        /// <returns></returns>
        public  static  double PrepaidForMember(string sMemberID, double dMoney)
        {
            double dMemberMoney = 0;
            using (JcDbFactory dbFact = new JcDbFactory())
            {
                // The balance is raised first and then read back, so the returned value is the
                // stored balance after the top-up. It stays 0 when no JT_Member row has this
                // MemberID.
                dbFact.ExecuteSql("Update JT_Member Set JMoney = JMoney + " + dMoney.ToString() + " Where MemberID='" + sMemberID.Replace("'", "''") + "'");
                System.Data.DataTable tab = dbFact.GetTable("Select JMoney From JT_Member Where MemberID='" + sMemberID.Replace("'", "''") + "'");
                if (tab != null && tab.Rows.Count > 0)
                {
                    dMemberMoney = Convert.ToDouble(tab.Rows[0][0]);
                }
            }
            return dMemberMoney;
        }

        /// <summary>
        /// 功能说明：检查用户是否已经购买过该产品，若购物，返回次数及购买时间
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
        /// <param name="iProductID">产品ID</param>
        /// <param name="iModuleID">产品所属模块ID</param>
        /// <param name="tPayTime">生成日期</param>
        /// <returns>返回购物的次数</returns>
        public static int CheckMemberPayHistory(string sMemberID, int iProductID, int iModuleID, out DateTime tPayTime)
        {
            JcDbFactory dbFact = null;
            int iPayTimes = 0;
            try
            {
                // tPayTime must be assigned before any return, so it defaults to now and keeps
                // that value when the member has no paid row for this product.
                tPayTime = DateTime.Now;
                dbFact = new JcDbFactory();
                System.Data.DataTable tab = dbFact.GetTable("select AddTime from JT_PayLog where MemberID='" + sMemberID.Replace("'", "''") + "' and Status=0 and ProductID=" + iProductID.ToString() + " and ModuleID=" + iModuleID.ToString());
                if (tab != null && tab.Rows.Count > 0)
                {
                    // The number of matching paid rows is the purchase count, so three paid rows
                    // give 3. The date comes from the first row the query returns.
                    iPayTimes = tab.Rows.Count;
                    tPayTime = Convert.ToDateTime(tab.Rows[0][0]);
                }
                return iPayTimes;
            }
            catch (Exception ex)
            {
                throw new Exception("查看用户[" + sMemberID + "]购买产品[模块:" + iModuleID.ToString() + "][" + iProductID.ToString() + "]次数：" + ex.Message);
            }
            finally
            {
                // The connection is released in finally, so it is closed both on return and on
                // rethrow.
                if (dbFact != null)
                {
                    dbFact.DisposeConn();
                    dbFact = null;
                }
            }
        }

        /// <summary>
        /// 功能说明：获取产品编码
        /// </summary>
        /// <param name="sProductName"></param>
        /// <param name="iModuleID"></param>
        /// <param name="iProductID"></param>
        /// <param name="iSinglePrice"></param>
        /// <param name="iProductNum"></param>
        /// <returns></returns>
        public static string GetProductEncryptStr(string sProductName, int iModuleID, int iProductID, int iSinglePrice, int iProductNum)
        {
            try
            {
                JcPBKEncrypt encrypt = new JcPBKEncrypt();
                // The five fields are joined with a five-dollar separator that
                // GetProductDecryptInfo splits on. A product named Book with module 3, product 12,
                // price 50 and number -1 gives "Book$$$$$3$$$$$12$$$$$50$$$$$-1" before
                // encryption.
                string sTmpStr = string.Format("{0}$$$$${1}$$$$${2}$$$$${3}$$$$${4}", sProductName.ToString(), iModuleID, iProductID, iSinglePrice, iProductNum);
                return encrypt.Encrypt(sTmpStr, JcGlobalMessage.GetMessage().EncryptKey);
            }
            catch (Exception ex)
            {
                throw new Exception("获取购物车产品[模块" + iModuleID.ToString() + "][" + iProductID.ToString() + "]加密信息时异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 功能说明：产品信息解密
        /// </summary>
        /// <param name="sEncryptCode"></param>
        /// <returns></returns>
        public static JcCartProduct GetProductDecryptInfo(string sEncryptCode)
        {
            try
            {
                JcPBKEncrypt encrypt = new JcPBKEncrypt();
                string sTmp = encrypt.Decrypt(sEncryptCode, JcGlobalMessage.GetMessage().EncryptKey);
                // The pattern escapes each dollar sign so that it matches the same five-dollar
                // separator.
                string[] arrTmp = JcString.Split(sTmp, "\\$\\$\\$\\$\\$");
                JcCartProduct cp = new JcCartProduct();
                // Any other part count leaves a JcCartProduct with default values. This happens,
                // for example, when the product name itself contains the separator.
                if (arrTmp.Length == 5)
                {
                    cp.ProductName = arrTmp[0];
                    cp.ModuleID = Convert.ToInt32(arrTmp[1]);
                    cp.ProductID = Convert.ToInt32(arrTmp[2]);
                    cp.SinglePrice = Convert.ToInt32(arrTmp[3]);
                    // A number of -1 marks a product that may be bought only once: the quantity
                    // becomes 1 and IsOnly is set. The Book example above therefore decodes to
                    // ProductNum 1 and IsOnly true.
                    cp.ProductNum = Convert.ToInt32(arrTmp[4])==-1 ? 1:Convert.ToInt32(arrTmp[4]);
                    cp.IsOnly = Convert.ToInt32(arrTmp[4]) == -1;
                }
                return cp;
            }
            catch (Exception ex)
            {
                throw new Exception("获取解密后的产品信息[" + sEncryptCode.ToString() + "]时失败" + ex.Message);
            }
        }

        /// <summary>
        /// 功能说明：支付购物车中商品
        /// </summary>
        /// <param name="sMemberID"></param>
        /// <param name="sProductIDList"></param>
        /// <param name="sProductNumList"></param>
        /// <returns></returns>
        public PayResultOptions PayCart(string sMemberID, string sProductIDList, string sProductNumList)
        {
            JcDbFactory dbFact = null;
            PayResultOptions retValue = PayResultOptions.Error;
            try
            {
                // The escaped ID is reused by every query below, including the error message.
                sMemberID = sMemberID.Replace("'", "''");
                dbFact = new JcDbFactory();
                // Quantity updates run only when both lists hold nothing but digits, whitespace
                // and commas and have the same number of items. Otherwise they are skipped, and
                // payment still proceeds with the stored quantities.
                if (Regex.IsMatch(sProductIDList, @"^[\d\s\,]+$") && Regex.IsMatch(sProductNumList, @"^[\d\s\,]+$"))
                {
                    string[] arrIDList = sProductIDList.Split(',');
                    string[] arrNumList = sProductNumList.Split(',');
                    if (arrIDList.Length == arrNumList.Length)
                    {
                        for (int iIndex =0; iIndex<arrIDList.Length; iIndex++)
                        {
                            // IDs and numbers pair by position: lists "5,8" and "2,1" set row 5 to
                            // quantity 2 and row 8 to quantity 1. Only this member's cart rows
                            // (Status -1) are touched.
                            dbFact.ExecuteSql("update JT_PayLog set ProductNum = "+arrNumList[iIndex]+" where ID="+arrIDList[iIndex]+" and Status=-1 and MemberID='"+sMemberID+"'");
                        }
                    }
                }

                // The login info is reloaded so the balance compared below reflects the database.
                // That balance belongs to the logged-in member, so sMemberID is expected to be
                // that member.
                JcMemberRecord.GetLoginInfo().ReLoad();
                // The total is unit price times quantity summed over the cart, read as an integer
                // through GetCount.
                int iMoneyTotal = dbFact.GetCount("SELECT sum(newprice*productnum) AS price from JT_PayLog Where MemberID='" + sMemberID + "' and Status=-1");
                // Payment needs a balance strictly greater than the total, so a total of 100
                // against a balance of 100 returns NotEnouchMoney.
                if (iMoneyTotal < JcMemberRecord.GetLoginInfo().Money)
                {
                    // The session balance and the stored JMoney are both reduced by the same
                    // total. Then every cart row becomes a paid row stamped with the current time.
                    JcMemberRecord.GetLoginInfo().Money = JcMemberRecord.GetLoginInfo().Money - iMoneyTotal;
                    dbFact.ExecuteSql("Update JT_Member Set JMoney=JMoney-" + iMoneyTotal.ToString() + " Where MemberID='" + sMemberID + "'");
                    dbFact.ExecuteSql("Update JT_PayLog Set AddTime='" + DateTime.Now + "',Status=0 Where MemberID='" + sMemberID + "' and Status=-1");
                    retValue = PayResultOptions.Success;
                }
                else
                {
                    retValue = PayResultOptions.NotEnouchMoney;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("会员[" + sMemberID + "]在支付购物车时出现异常:" + ex.Message);
            }
            finally
            {
                if (dbFact != null)
                {
                    dbFact.DisposeConn();
                    dbFact = null;
                }
            }
            return retValue;
        }

        /// <summary>
        /// 功能说明：加入产品到购物车
        /// </summary>
        /// <param name="sMemberID"></param>
        /// <param name="sPayerIP"></param>
        /// <param name="iModuleID"></param>
        /// <param name="iProductID"></param>
        /// <param name="sProductName"></param>
        /// <param name="iProductNum"></param>
        /// <param name="iOldPrice"></param>
        /// <param name="iNewPrice"></param>
        /// <returns></returns>
        public CartStatus AddToCart(string sMemberID, string sPayerIP, int iModuleID, int iProductID, string sProductName, int iProductNum, int iOldPrice, int iNewPrice, bool isOnly)
        {
            JcDbFactory dbFact = null;
            // Starting at Full means the path where the cart limit is reached needs no assignment
            // of its own.
            CartStatus retValue = CartStatus.Full;
            try
            {
                dbFact = new JcDbFactory();
                // If a cart row for the same module and product already exists, the method returns
                // Already before the size limit is checked.
                if (dbFact.GetCount("select count(id) from JT_PayLog Where MemberID='" + sMemberID.Replace("'", "''") + "' and ModuleID=" + iModuleID.ToString() + " and ProductID=" + iProductID.ToString() + " and Status = -1") < 1)
                {
                    // The insert happens only while the member's cart holds fewer rows than
                    // MaxCartProductNum. With a limit of 10 and 10 rows already present, the
                    // result stays Full.
                    if (dbFact.GetCount("select count(id) from JT_PayLog Where MemberID='" + sMemberID.Replace("'", "''") + "' and Status = -1") < JcGlobalMessage.GetMessage().MaxCartProductNum)
                    {
                        // The row starts with Status -1, which makes it a cart item; isOnly is
                        // stored as 1 or 0.
                        dbFact.ExecuteSql(string.Format("Insert into JT_PayLog (MemberID, PayerIP, ModuleID, ProductID, ProductName, ProductNum, OldPrice, NewPrice, Status, AddTime, IsOnly) values ('{0}', '{1}', {2}, {3}, '{4}', {5}, {6}, {7}, -1, '{8}', {9})", sMemberID == null ? null : sMemberID.Replace("'", "''"), sPayerIP == null ? null : sPayerIP.Replace("'", "''"), iModuleID.ToString(), iProductID.ToString(), sProductName == null ? null : sProductName.Replace("'", "''"), iProductNum.ToString(), iOldPrice.ToString(), iNewPrice.ToString(), DateTime.Now.ToString(),isOnly?"1":"0"));
                        retValue = CartStatus.Success;
                    }
                }
                else
                {
                    retValue = CartStatus.Already;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("添加商品到购物车中出现异常:模块ID;[" + iModuleID.ToString() + "],产品ID[" + iProductID.ToString() + "],产品名[" + sProductName + "],异常:" + ex.Message);
            }
            finally
            {
                if (dbFact != null)
                {
                    dbFact.DisposeConn();
                    dbFact = null;
                }
            }
            return retValue;
        }
        /// <summary>
        /// 功能说明：从购物车中移除选定的产品
        /// </summary>
        /// <param name="sMemberID">购物的会员ID</param>
        /// <param name="iCartProductID">被移除的产品ID</param>
        /// <returns>影响行数</returns>
        public int RemoveCartProduct(string sMemberID, int iCartProductID)
        {
            try
            {
                // iCartProductID is matched against the JT_PayLog row ID, and Status=-1 keeps paid
                // rows out of reach. The return value is the number of deleted rows, or 0 when
                // nothing matches.
                return JcDbFactory.ExecuteNonQuery("delete from JT_PayLog Where MemberID='" + sMemberID.Replace("'", "''") + "' and ID=" + iCartProductID.ToString() + " and Status=-1");
            }
            catch (Exception ex)
            {
                throw new Exception("会员[" + sMemberID + "]从购物车移除篇号为[" + iCartProductID.ToString() + "]产品时出现异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 功能说明：从购物车中移除所有产品
        /// </summary>
        /// <param name="sMemberID"></param>
        /// <returns></returns>
        public int RemoveCartProduct(string sMemberID)
        {
            try
            {
                // Clears every cart row of the member and leaves paid rows in place.
                return JcDbFactory.ExecuteNonQuery("delete from JT_PayLog Where MemberID='" + sMemberID.Replace("'", "''") + "' and Status=-1");
            }
            catch (Exception ex)
            {
                throw new Exception("会员[" + sMemberID + "]清空购物车时出现异常:" + ex.Message);
            }
        }

        #endregion
    }
}

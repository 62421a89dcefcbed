/*
 * Shows a member's shopping cart and payment history. On the first request Page_Load picks a view
 * from the "type" query value: PayLog shows paged history, delCartProduct removes one item,
 * addCartProduct decodes ProductParam and adds it to the cart, and any other or missing value
 * shows the cart. On postback btnPay pays for the posted products and btnClearCart empties the
 * cart, and both rebind the cart list afterwards. Every operation is keyed by the logged-in
 * member's MemberID and uses a new JcPayRecord(0) or JcPayRSet. Outcomes and exceptions are
 * reported through ShowResult.
 */
namespace RalviRio.member
{
    using System;
    using Just.CmsKenel;
    using Just.CmsKenel.DAL.Member;
    using Just.CmsKenel.DAL.Pay;
    using Just.Web;
    using Just.WebControls;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
    public class Member_PayCenter : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Panel pnlPayLog;
        protected DataList dlPayHistory;
        protected JcPageButton pbPayHistory;
        protected Panel pnlPayCart;
        protected DataList dlCart;
        protected Button btnPay;
        protected Button btnClearCart;

        protected void btnClearCart_Click(object sender, EventArgs e)
        {
            try
            {
                // The instance is not filled; it only serves to call the cart methods.
                JcPayRecord record = new JcPayRecord(0);
                int num = record.RemoveCartProduct(JcMemberRecord.GetLoginInfo().MemberID);
                // num counts the removed items; 0 means the cart was already empty.
                if (num > 0)
                {
                    base.ShowResult("清空购物车成功，总共移出<span>[" + num.ToString() + "]</span>个商品");
                }
                else
                {
                    base.ShowResult("购物车中没有任商品存在。");
                }
                // The cart list is rebound in both cases so it matches the store.
                this.InitPayCart();
            }
            catch (Exception exception)
            {
                base.ShowResult(exception.Message, 3);
            }
        }

        protected void btnPay_Click(object sender, EventArgs e)
        {
            try
            {
                // If either posted field is missing, nothing happens: no payment, no message, no
                // rebind.
                if ((base.Request.Form["txtProductID"] != null) && (base.Request.Form["txtProductNum"] != null))
                {
                    JcPayRecord record = new JcPayRecord(0);
                    // Only ScoreNotEnough and Success get their own messages; every other result
                    // falls to the generic error.
                    switch (record.PayCart(JcMemberRecord.GetLoginInfo().MemberID, base.Request.Form["txtProductID"], base.Request.Form["txtProductNum"]))
                    {
                        case JcPayRecord.PayResultOptions.ScoreNotEnough:
                            // The currency name comes from the site's global settings.
                            base.ShowResult("您没有足够的<span>" + JcGlobalMessage.GetMessage().MoneyName + "</span>来完成本次交易。");
                            break;

                        case JcPayRecord.PayResultOptions.Success:
                            base.ShowResult("祝贺您，成功完成了本次交易，您可以在您的交易中心中查看本次交易记录。");
                            // A redirect happens only on success and only to a BackUrl that
                            // IsLocalUrl accepts; otherwise the page stays with the success
                            // message.
                            if ((base.Request.QueryString["BackUrl"] != null) && IsLocalUrl(base.Request.QueryString["BackUrl"]))
                            {
                                base.Redirect("祝贺您，成功完成了本次交易，现在页面将转向至您上次访问的位置。", base.Request.QueryString["BackUrl"]);
                            }
                            break;

                        default:
                            base.ShowResult("交易过程中出现错误，您可以稍后重试，或联系管理员");
                            break;
                    }
                    // Rebinds after every PayCart outcome so paid items leave the list.
                    this.InitPayCart();
                }
            }
            catch (HttpException)
            {
            }
            catch (Exception exception)
            {
                base.ShowResult(JcMemberRecord.GetLoginInfo().MemberID + "付款出现异常:" + exception.Message, 3);
            }
        }

        /// <summary>
        /// Loads the member's cart rows and binds them to dlCart. Errors are shown rather than
        /// thrown, so callers carry on.
        /// </summary>
        private void InitPayCart()
        {
            try
            {
                JcPayRSet rSet = new JcPayRSet();
                rSet.LoadCartProduct(JcMemberRecord.GetLoginInfo().MemberID);
                this.dlCart.DataSource = rSet.DataSource;
                this.dlCart.DataBind();
            }
            catch (Exception exception)
            {
                base.ShowResult("初始化购物车时出现异常:" + exception.Message, 3);
            }
        }

        /// <summary>
        /// Loads one page of 20 payment records and feeds the pager.
        /// </summary>
        private void InitPayHistory()
        {
            try
            {
                JcPayRSet rSet = new JcPayRSet();
                rSet.AllowPaging = true;
                rSet.PageSize = 20;
                // A missing Page value converts to 0; a non-numeric one throws and is reported by
                // the catch below.
                rSet.Page = Convert.ToInt32(base.Request.QueryString["Page"]);
                rSet.LoadPayLog(JcMemberRecord.GetLoginInfo().MemberID);
                this.dlPayHistory.DataSource = rSet.DataSource;
                this.dlPayHistory.DataBind();
                // PageCount and Page are read back from the set after loading rather than taken
                // from the query.
                this.pbPayHistory.PageCount = rSet.PageCount;
                this.pbPayHistory.Page = rSet.Page;
            }
            catch (Exception exception)
            {
                base.ShowResult("载入会员[" + JcMemberRecord.GetLoginInfo().MemberID + "]支付记录历史时出现异常" + exception.Message, 3);
            }
        }

        /// <summary>
        /// Removes one cart item, matched on both member and item ID. It does not rebind the list;
        /// Page_Load calls InitPayCart afterwards.
        /// </summary>
        private void RemoveCartProduct(int iCartProductID)
        {
            try
            {
                JcPayRecord record = new JcPayRecord(0);
                int num = record.RemoveCartProduct(JcMemberRecord.GetLoginInfo().MemberID, iCartProductID);
                if (num > 0)
                {
                    base.ShowResult("从购物车中移除编号为[" + iCartProductID.ToString() + "]的商品成功");
                }
                else
                {
                    base.ShowResult("购物车中找不到编号为[" + iCartProductID.ToString() + "]的商品");
                }
            }
            catch (Exception exception)
            {
                base.ShowResult(exception.Message, 3);
            }
        }
        private void AddNewCartProduct()
        {
            try
            {
                // A decoded product whose name equals the fixed unknown-product name is treated as
                // information that failed to arrive.
                JcCartProduct product = JcPayRecord.GetProductDecryptInfo(base.Request.QueryString["ProductParam"]);
                if (!product.ProductName.Equals("未知产品"))
                {
                    // Only HasSame, FullCart and Success produce a message; any other status adds
                    // no message.
                    switch (new JcPayRecord(0).AddToCart(JcMemberRecord.GetLoginInfo().MemberID, JcWeb.GetIP(), product.ModuleID, product.ProductID, product.ProductName, product.ProductNum, product.SinglePrice, product.SinglePrice, product.IsOnly))
                    {
                        case JcPayRecord.CartStatus.HasSame:
                            base.ShowResult("购物车中已存在相同产品。");
                            break;

                        case JcPayRecord.CartStatus.FullCart:
                            // The limit shown comes from the global MaxCartProductNum setting.
                            base.ShowResult("购物车已满，您的购物车最多可以存放<span>[" + JcGlobalMessage.GetMessage().MaxCartProductNum.ToString() + "]</span>件商品。");
                            break;

                        case JcPayRecord.CartStatus.Success:
                            base.ShowResult("成功将商品添加至购物车中。");
                            break;
                    }
                }
                else
                {
                    base.ShowResult("往购物车中增加商品失败，由url传递过来的产品信息丢失。");
                }
                // Rebinds whether or not the product was added.
                this.InitPayCart();
            }
            catch (Exception exception)
            {
                base.ShowResult("往购物车中增加一个新商品时出现异常：" + exception.Message, 3);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Enforces member login on every request, before the button handlers use GetLoginInfo.
            base.CheckMemberPage("");
            // The type dispatch runs only on first requests; postbacks rely on the button
            // handlers, which rebind the cart themselves.
            if (!this.IsPostBack)
            {
                string str = base.Request.QueryString["type"];
                if (str != null)
                {
                    string str2 = str;
                    
                    if(str2.Equals("PayLog"))
                    {
                        this.InitPayHistory();
                        this.pnlPayLog.Visible = true;
                    }
                    else if (str2.Equals("delCartProduct"))
                    {
                        // A missing CartProductID converts to 0 and is passed to the remove call.
                        this.RemoveCartProduct(Convert.ToInt32(base.Request.QueryString["CartProductID"]));
                        this.InitPayCart();
                        this.pnlPayCart.Visible = true;
                    }
                    else if (str2.Equals("addCartProduct"))
                    {
                        // AddNewCartProduct already rebinds the cart, so it is not called again
                        // here.
                        this.AddNewCartProduct();
                        this.pnlPayCart.Visible = true;
                    }
                    else
                    {
                        // Unrecognized type values behave the same as no type at all.
                        this.InitPayCart();
                        this.pnlPayCart.Visible = true;
                    }
                }
                else
                {
                    this.InitPayCart();
                    this.pnlPayCart.Visible = true;
                }
            }
        }
    }
}

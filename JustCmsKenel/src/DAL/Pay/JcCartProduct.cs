/*
 * Holds one product line in a shopping cart: its name, the module and product IDs it comes from,
 * its unit price, its quantity and an IsOnly flag.
 */
namespace Just.CmsKenel.DAL.Pay {
    public class JcCartProduct {
        public string ProductName{
            get {
                return sProductName;
            }
            set {
                sProductName = value;
            }
        }
        public int ModuleID{
            get {
                return iModuleID;
            }
            set {
                iModuleID = value;
            }
        }
        public int ProductID{
            get {
                return iProductID;
            }
            set {
                iProductID = value;
            }
        }
        public int SinglePrice{
            get {
                return iSinglePrice;
            }
            set {
                iSinglePrice = value;
            }
        }
        public int ProductNum{
            get {
                return iProductNum;
            }
            set {
                iProductNum = value;
            }
        }
        public bool IsOnly{
            get {
                return isOnly;
            }
            set {
                isOnly = value;
            }
        }
        /// <summary>
        /// These defaults describe an unset item: a placeholder name, IDs of -1, zero price and
        /// quantity, and IsOnly false.
        /// </summary>
        private string sProductName = "未知产品";
        private int iModuleID = -1;
        private int iProductID = -1;
        private int iSinglePrice = 0;
        private int iProductNum = 0;
        private bool isOnly = false;
        /// <summary>
        /// The parameterless constructor leaves every field at the defaults above until properties
        /// are assigned.
        /// </summary>
        public JcCartProduct() {
        }
    }
}

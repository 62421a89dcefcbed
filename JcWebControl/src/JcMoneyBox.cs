/*
 * A JcTextBox preset to accept only an optional minus sign followed by digits.
 */
namespace Just.WebControls
{
    /// <summary>
    /// 金额输入框:只接受整数
    /// </summary>
    public class JcMoneyBox : JcTextBox
    {
        public JcMoneyBox()
        {
            Type = emTextType.Numeric;
        }
    }
}

using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Nano3Protection
{
    static class Nano3ProtectionUtilities
    {
        /// <summary>
        /// The device keeps a code from 1 to 9999; 0 means none.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            return Regex.IsMatch(password, @"^[0-9]{1,4}\z") && int.Parse(password) != 0;
        }
    }
}

namespace Nano3ProtectionUtilities
{
    /// <summary>
    /// A TextBox that takes digits only.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }
    }
}

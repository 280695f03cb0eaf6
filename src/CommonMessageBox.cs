/*
 * Shows a set of text lines in a Windows Forms message box. MsgConf carries the title, icon and
 * buttons, and ShowModal joins the lines and casts these enums straight to the Windows Forms
 * types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DD.SysDev.Architecture;

namespace Nano3SystemServices.Common
{
    /// <summary>
    /// Each member takes its value from MessageBoxIcon, so the cast in ShowModal gives back that
    /// same icon.
    /// </summary>
    public enum MsgIco { Information = MessageBoxIcon.Information }

    public enum MsgStyle { WinDarkBlue }

    /// <summary>
    /// Each member takes its value from MessageBoxButtons, for the same cast in ShowModal.
    /// </summary>
    public enum MsgBt { Ok = MessageBoxButtons.OK }

    public class MsgConf
    {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            this.Icon = icon;
            this.Buttons = buttons;
            this.Title = title;
        }

        public MsgIco Icon { get; }
        public MsgBt Buttons { get; }
        public string Title { get; }
    }

    public static class CommonMessageBox
    {
        /// <summary>
        /// Shows the lines in a modal message box and returns when the user closes it.
        /// </summary>
        public static void ShowModal(MsgConf msgConf, List<string> lines, Kernel kernel)
        {
            // The lines are joined with Environment.NewLine, so an empty list shows an empty text
            // and one line shows as is.
            MessageBox.Show(string.Join(Environment.NewLine, lines), msgConf.Title, (MessageBoxButtons)msgConf.Buttons, (MessageBoxIcon)msgConf.Icon);
        }
    }
}

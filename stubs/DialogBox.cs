// Stand-in of the host's GUI library: only the members that the plug-in calls.
using System;
using System.Windows.Forms;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    public enum OperationValue { ChangeTo }

    public class PropertySetting
    {
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.DialogBox
{
    using GUILibraryInterfaces.Common.PropertyModel;

    public enum DialogBoxResult { None, OK, Cancel }

    [Flags]
    public enum DialogBoxStyle { OK = 1, Cancel = 2, OKCancel = OK | Cancel, Help = 4 }

    public class CommandBar : FlowLayoutPanel
    {
        public Button buttonOK = new Button { Text = "OK" };
        public Button buttonCancel = new Button { Text = "Cancel" };
        public Button buttonHelp = new Button { Text = "Help" };
        DialogBoxStyle dialogBoxStyle;

        public CommandBar()
        {
            Dock = DockStyle.Bottom;
            Height = 35;
            FlowDirection = FlowDirection.RightToLeft;
            Controls.AddRange(new Control[] { buttonHelp, buttonCancel, buttonOK });
        }

        public DialogBoxStyle DialogBoxStyle
        {
            get { return dialogBoxStyle; }
            set
            {
                dialogBoxStyle = value;
                buttonOK.Visible = value.HasFlag(DialogBoxStyle.OK);
                buttonCancel.Visible = value.HasFlag(DialogBoxStyle.Cancel);
                buttonHelp.Visible = value.HasFlag(DialogBoxStyle.Help);
            }
        }
    }

    public class ComplexDialogBox : UserControl
    {
        public ComplexDialogBox()
        {
            Controls.Add(CommandBar);
            CommandBar.buttonOK.Click += (sender, e) => OnButtonClicked(sender, DialogBoxResult.OK);
            CommandBar.buttonCancel.Click += (sender, e) => OnButtonClicked(sender, DialogBoxResult.Cancel);
        }

        public string Title { get; set; }
        public CommandBar CommandBar { get; } = new CommandBar();
        public PropertySetting PSBackColor { get; } = new PropertySetting();
        public PropertySetting PSVisible { get; } = new PropertySetting();
        public PropertySetting PSWidgetIdentifer { get; } = new PropertySetting();
        public object Result { get; } = new object[2];

        protected virtual bool ValidateDialog()
        {
            return true;
        }

        protected virtual void CloseDialogBox()
        {
            FindForm()?.Close();
        }

        public virtual void BuildLayout(string context)
        {
        }

        public virtual void SetUserData(params object[] userData)
        {
        }

        /// <summary>
        /// Puts the result in slot 0, validates an OK, then lets CloseDialogBox decide whether to close.
        /// </summary>
        protected void OnButtonClicked(object sender, DialogBoxResult result)
        {
            ((object[])Result)[0] = result;
            if (result == DialogBoxResult.OK)
            {
                ValidateDialog();
            }
            CloseDialogBox();
        }
    }
}

/*
 * Collects a new numeric password that is typed twice in masked boxes, and validates it before the
 * dialog may close. ValidateDialog first checks that both entries are non-empty and equal, then
 * applies IsValidPassword. On success it writes mrOk and the password into slots 0 and 1 of the
 * Result array. On failure ShowError clears the boxes and shows a red message chosen from two
 * status flags, and CloseDialogBox reads the same flags to keep the dialog open.
 */
using System.ComponentModel;
using System.Windows.Forms;

using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;

using Nano3Protection.Properties;
using Nano3ProtectionUtilities;

using ArchitectureLayer.PropertyNotifier;
using Nano3FactorySettings;

namespace Nano3Protection
{
    class CreateDialogBox : DeferredCloseDialogBox
    {
        public enum ModalResult
        {
            mrCancel,
            mrOk,
            mrError,
            mrNone
        };

        private NumericTextBox passwordTextBox;
        private Label passwordFormatTextBox;
        private Label newPasswordAgainLabel;
        private NumericTextBox newPasswordAgaintextBox;
        private Label changePasswordExplanationTextBox;
        private Label textBox1;
        private Label label1;
        private Label label4;
        /// <summary>
        /// Set by ValidateDialog when both entries are non-empty and identical, and reset to false
        /// at the start of every validation.
        /// </summary>
        private bool isPasswordConfirmed;
        /// <summary>
        /// Set only when the confirmed password also passes IsValidPassword; CloseDialogBox closes
        /// on OK only while it is true.
        /// </summary>
        private bool isPasswordValid;

        /// <summary>
        /// Places the command bar and its buttons after the two text boxes in tab order (2 to 5)
        /// and gives the OK button initial focus.
        /// </summary>
        public CreateDialogBox()
        {
            InitializeComponent();
            this.Title = Nano3Protection.Properties.Resources.TITLE_DIALOG_BOX;
            this.CommandBar.TabIndex = 2;
            this.CommandBar.buttonOK.TabIndex = 3;
            this.CommandBar.buttonCancel.TabIndex = 4;
            this.CommandBar.buttonHelp.TabIndex = 5;
            this.CommandBar.buttonOK.Focus();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateDialogBox));
            this.passwordTextBox = new NumericTextBox();
            this.label4 = new Label();
            this.passwordFormatTextBox = new Label();
            this.newPasswordAgainLabel = new Label();
            this.newPasswordAgaintextBox = new NumericTextBox();
            this.changePasswordExplanationTextBox = new Label();
            this.textBox1 = new Label();
            this.label1 = new Label();

            this.SuspendLayout();

            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.KeyDown += passwordTextBox_KeyDown;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // passwordFormatTextBox
            // 
            resources.ApplyResources(this.passwordFormatTextBox, "passwordFormatTextBox");
            this.passwordFormatTextBox.Name = "passwordFormatTextBox";
            // 
            // newPasswordAgainLabel
            // 
            resources.ApplyResources(this.newPasswordAgainLabel, "newPasswordAgainLabel");
            this.newPasswordAgainLabel.Name = "newPasswordAgainLabel";
            // 
            // newPasswordAgaintextBox
            // 
            resources.ApplyResources(this.newPasswordAgaintextBox, "newPasswordAgaintextBox");
            this.newPasswordAgaintextBox.Name = "newPasswordAgaintextBox";
            this.newPasswordAgaintextBox.UseSystemPasswordChar = true;
            this.newPasswordAgaintextBox.KeyDown += newPasswordAgaintextBox_KeyDown;
            // 
            // changePasswordExplanationTextBox
            // 
            resources.ApplyResources(this.changePasswordExplanationTextBox, "changePasswordExplanationTextBox");
            this.changePasswordExplanationTextBox.Name = "changePasswordExplanationTextBox";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.label1.Name = "label1";
            // 
            // CreateDialogBox
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.changePasswordExplanationTextBox);
            this.Controls.Add(this.newPasswordAgaintextBox);
            this.Controls.Add(this.newPasswordAgainLabel);
            this.Controls.Add(this.passwordFormatTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.passwordTextBox);
            this.Name = "CreateDialogBox";
            // 
            // PSBackColor
            // 
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ChangeTo;
            // 
            // PSVisible
            // 
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ChangeTo;
            // 
            // PSWidgetIdentifer
            // 
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ChangeTo;

            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.passwordFormatTextBox, 0);
            this.Controls.SetChildIndex(this.newPasswordAgainLabel, 0);
            this.Controls.SetChildIndex(this.newPasswordAgaintextBox, 0);
            this.Controls.SetChildIndex(this.changePasswordExplanationTextBox, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.CommandBar.DialogBoxStyle = DialogBoxStyle.OKCancel | DialogBoxStyle.Help;
        }

        protected override bool ValidateDialog()
        {
            this.isPasswordConfirmed = false;
            this.isPasswordValid = false;
            bool value = true;

            // An empty first entry or a mismatch, such as "1234" and "1243", leaves both flags
            // false and takes the outer else branch.
            if (!string.IsNullOrEmpty(this.passwordTextBox.Text) && this.passwordTextBox.Text == this.newPasswordAgaintextBox.Text)
            {
                isPasswordConfirmed = true;
                if (Nano3ProtectionUtilities.IsValidPassword(this.passwordTextBox.Text))
                {
                    isPasswordValid = true;
                    ((object[])this.Result)[0] = ModalResult.mrOk;
                    ((object[])this.Result)[1] = this.passwordTextBox.Text;
                }
                else
                {
                    ShowError();
                    value = false;
                }
            }
            else
            {
                ShowError();
                value = false;
            }

            return value;
        }

        protected override void CloseDialogBox()
        {
            // Any answer other than OK closes at once; OK without a valid password keeps the
            // dialog open and sets slot 0 to mrCancel.
            DialogBoxResult dialogBoxResult = (DialogBoxResult)((object[])this.Result)[0];
            if (this.isPasswordValid || dialogBoxResult != DialogBoxResult.OK)
            {
                base.CloseDialogBox();
                return;
            }
            ((object[])this.Result)[0] = ModalResult.mrCancel;
        }

        private void ShowError()
        {
            // Both boxes are cleared before the message is set, so after any error both entries
            // must be typed again.
            CleanDialogBox();

            if (!isPasswordConfirmed)
            {
                label1.Text = Resources.pswValuesIdent;
            }

            // The two flag checks exclude each other, so at most one message is set.
            if (isPasswordConfirmed && !isPasswordValid)
            {
                label1.Text = Resources.pswValueNotValid;
            }
        }

        private void CleanDialogBox()
        {
            this.passwordTextBox.Clear();
            this.newPasswordAgaintextBox.Clear();
            this.label1.Text = "";
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // Each layout build starts from empty boxes and no message.
            this.CleanDialogBox();
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            this.Cursor = Cursors.Default;
            // Only a ModalParam in the first position is kept; missing or other user data leaves
            // modalParam unchanged.
            if (userData != null && userData.Length > 0 && userData[0] is ModalParam)
            {
                modalParam = (ModalParam)userData[0];
            }
        }

        private void passwordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData is compared whole, so Enter with a modifier such as Shift does not trigger
            // OK.
            if (e.KeyData == Keys.Enter)
            {
                OnButtonClicked(sender, DialogBoxResult.OK); 
            }
        }

        private void newPasswordAgaintextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                OnButtonClicked(sender, DialogBoxResult.OK);
            }
        }
    }
}

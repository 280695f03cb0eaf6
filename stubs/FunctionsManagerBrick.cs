// Stand-in of the host's functions manager: shows a registered dialog modally in a window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GUILibraryInterfaces.DialogBox;

namespace DD.FM
{
    public class FunctionsManagerBrick
    {
        readonly Dictionary<string, string> dialogTypeNames = new Dictionary<string, string>();

        public void RegisterDialog(string id, string dialogTypeName)
        {
            dialogTypeNames[id] = dialogTypeName;
        }

        public object[] DisplayComplexDialogBox(string id, object[] userData)
        {
            ComplexDialogBox dialog = (ComplexDialogBox)Activator.CreateInstance(Type.GetType(dialogTypeNames[id], true));
            dialog.BuildLayout(id);
            dialog.SetUserData(userData);
            using (Form window = new Form { Text = dialog.Title, ControlBox = false, ClientSize = dialog.Size, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                window.Controls.Add(dialog);
                window.ShowDialog();
            }
            return (object[])dialog.Result;
        }
    }
}

/*
 * Runs the create-password function: it shows the password dialog on a separate thread, waits for
 * the user's answer, writes the password to the device and reports the outcome in a message box.
 * Parameter synchronization is suspended for the whole exchange and restored at the end. The two
 * threads coordinate through one ModalParam. The dialog thread fills Result and Param and signals
 * BeforeClosing, then this thread does its work and sets CloseDialogBox before joining the dialog
 * thread.
 */
using System.Collections.Generic;
using System.Threading;

using DD.FM;
using DD.FM.Architecture;
using DD.SysDev.Device;
using DD.SysDev.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;

using GUILibraryInterfaces.DialogBox;

using Nano3FactorySettings;
using Nano3SystemServices.Common;

namespace Nano3Protection
{
    public class Nano3ProtectionCreatePassword : FunctionService
    {
        public const string _FunctionModelId = "CreatePasswordService";
        public const string _ServiceId = "CreatePasswordService";
        readonly DeviceBrick deviceBrick = null;
        readonly Nano3ProtectionManager nano3ProtectionManager = null;
        readonly FunctionsManagerBrick functionManager = null;
        object[] createPasswordResult = null;


        public Nano3ProtectionCreatePassword(IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            // The owner must be a DeviceBrick or the cast throws; the functions manager, found by
            // a fixed element id, later displays the dialog.
            deviceBrick = (DeviceBrick)serviceOwner;
            functionManager = this.deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATV12#FunctionModule#FunctionModule.DD.UserFunctions");
            nano3ProtectionManager = new Nano3ProtectionManager(deviceBrick);
            // Lock status is registered once, at construction, not on each execution.
            nano3ProtectionManager.RegisterLockStatus();
        }

        protected override bool ExecuteFunction()
        {
            bool result = false;
            string password = null;
            bool writePasswordIsSuccess = false;

            nano3ProtectionManager.SuspendParameterSynchro();

            DeferredCloseDialogBox.ModalParam modalParam = new DeferredCloseDialogBox.ModalParam(CreateDialogBox.ModalResult.mrOk);
            Thread threadCreateDialog = new Thread(new ParameterizedThreadStart(this.ShowDialogBox));
            threadCreateDialog.Start(modalParam);

            // Blocks until the dialog signals BeforeClosing, so Result and Param are read only
            // after the user has answered.
            modalParam.BeforeClosing.WaitOne();

            // A null Result skips writing and leaves result false.
            if (modalParam.Result != null)
            {
                if ((CreateDialogBox.ModalResult)modalParam.Result == CreateDialogBox.ModalResult.mrOk)
                {
                    password = (string)((object[])modalParam.Param)[0];
                    writePasswordIsSuccess = this.nano3ProtectionManager.WritePassword(password);

                    // writePassword used twice to detect wrong password given by user (if a previous password already exists in device)
                    writePasswordIsSuccess = this.nano3ProtectionManager.WritePassword(password);

                    // Only the second WritePassword return value decides which message is shown.
                    if (writePasswordIsSuccess)
                    {
                        MsgConf titleMesPopOp = new MsgConf(MsgIco.Information, MsgStyle.WinDarkBlue, MsgBt.Ok, Nano3Protection.Properties.Resources.PROTECTION_TITLE_CREATE_PASSWORD);
                        List<string> messageMesPopOp = new List<string>() { Nano3Protection.Properties.Resources.PROTECTION_PASSWORD_CREATION_SUCCESSFULL };
                        CommonMessageBox.ShowModal(titleMesPopOp, messageMesPopOp, this.kernel);
                    }
                    else
                    {
                        MsgConf titleMesPopOp = new MsgConf(MsgIco.Information, MsgStyle.WinDarkBlue, MsgBt.Ok, Nano3Protection.Properties.Resources.PROTECTION_TITLE_CREATE_PASSWORD);
                        List<string> messageMesPopOp = new List<string>() { Nano3Protection.Properties.Resources.PROTECTION_PASSWORD_CREATION_FAILED};
                        CommonMessageBox.ShowModal(titleMesPopOp, messageMesPopOp, this.kernel);
                    }

                    // True once the user confirmed, even when writing failed; false only for a
                    // non-mrOk answer or a null Result.
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            // Lets the dialog thread finish closing; Join then waits for it, so synchronization is
            // restored only after the dialog is gone.
            modalParam.CloseDialogBox.Set();
            threadCreateDialog.Join();

            nano3ProtectionManager.RestoreParameterSynchro();

            return result;
        }

        private void ShowDialogBox(object param)
        {
            // Runs on the dialog thread; the shared ModalParam is passed wrapped in a one-element
            // array.
            this.createPasswordResult = this.functionManager.DisplayComplexDialogBox("CreatePasswordServiceId", new object[] {  param });
        }

        private delegate int UnlockDel();
    }
}

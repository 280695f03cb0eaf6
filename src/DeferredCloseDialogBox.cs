using System.Linq;
using System.Threading;

using GUILibraryInterfaces.DialogBox;

namespace Nano3FactorySettings
{
    /// <summary>
    /// A dialog that hands its result to a waiting thread as it closes and, on the deferred result,
    /// stays open until that thread lets it close.
    /// </summary>
    public class DeferredCloseDialogBox : ComplexDialogBox
    {
        public class ModalParam
        {
            public ModalParam(object deferredResult)
            {
                this.DeferredResult = deferredResult;
            }

            public object DeferredResult { get; }
            public object Result { get; set; }
            public object Param { get; set; }
            public ManualResetEvent BeforeClosing { get; } = new ManualResetEvent(false);
            public ManualResetEvent CloseDialogBox { get; } = new ManualResetEvent(false);
        }

        protected ModalParam modalParam;

        protected override void CloseDialogBox()
        {
            if (this.modalParam != null)
            {
                object[] result = (object[])this.Result;
                this.modalParam.Result = result[0];
                this.modalParam.Param = result.Skip(1).ToArray();
                this.modalParam.BeforeClosing.Set();
                if (Equals(result[0], this.modalParam.DeferredResult))
                {
                    this.modalParam.CloseDialogBox.WaitOne();
                }
            }
            base.CloseDialogBox();
        }
    }
}

/*
 * xUnit tests that join the create-password service as Program.CreateService does. Start runs
 * Execute on a pool thread, WaitForWindow polls the open forms for the dialog's title, and the
 * test thread then acts on controls through BeginInvoke, so each action runs on the thread that
 * owns the window. Helpers find controls by name and raise protected handlers by reflection. The
 * last two tests check the password rule and the digit-only box directly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DD.SysDev.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using Nano3Protection.Properties;
using Nano3ProtectionUtilities;
using Xunit;

/// <summary>
/// The service runs as the example joins it, on another thread, while the test thread plays the
/// user; every wait is bounded.
/// </summary>
public class CreatePasswordTests : IDisposable
{
    /// <summary>
    /// A broken job may leave windows open: closing them lets the next test and the run go on.
    /// </summary>
    public void Dispose()
    {
        // ToArray snapshots the forms first, because closing one changes Application.OpenForms
        // during the loop, and BeginInvoke runs Close on the window's own thread.
        foreach (Form window in Application.OpenForms.Cast<Form>().ToArray())
        {
            window.BeginInvoke((Action)window.Close);
        }
    }

    /// <summary>
    /// Execute runs on a thread-pool thread, so its modal windows run there while the test thread
    /// stays free to act and assert.
    /// </summary>
    static Task<bool> Start(DeviceBrick device)
    {
        Nano3Protection.Nano3ProtectionCreatePassword service = Program.CreateService(device);
        return Task.Run(() => service.Execute());
    }

    static Form WaitForWindow(Form other = null)
    {
        // The sleep sits in the increment step: 100 tries 100 ms apart, so about 10 seconds pass
        // before TimeoutException.
        for (int i = 0; i < 100; i++, Thread.Sleep(100))
        {
            // Leaving out other lets a second call find a new visible form with the same title
            // while the first one is still open.
            Form window = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(form => form != other && form.Visible && form.Text == Resources.TITLE_DIALOG_BOX);
            if (window != null)
            {
                return window;
            }
        }
        throw new TimeoutException();
    }

    /// <summary>
    /// Single throws when the window holds no dialog or more than one.
    /// </summary>
    static ComplexDialogBox Dialog(Form window) => window.Controls.OfType<ComplexDialogBox>().Single();

    static Control Find(Form window, string name) => window.Controls.Find(name, true).Single();

    /// <summary>
    /// Calls a protected Control handler such as OnKeyDown or OnKeyPress by reflection, as a key
    /// would, with no real keystroke.
    /// </summary>
    static void Raise(Control control, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

    /// <summary>
    /// Setting Text directly skips NumericTextBox's key filter. The callers run this inside
    /// BeginInvoke, on the window's thread.
    /// </summary>
    static void Type(Form window, string password, string again)
    {
        Find(window, "passwordTextBox").Text = password;
        Find(window, "newPasswordAgaintextBox").Text = again;
    }

    /// <summary>
    /// Types 1234 twice, confirms with Enter or OK, waits for the second window, closes it, then
    /// expects Execute to return true and the sync to be back on.
    /// </summary>
    static DeviceBrick CreatePassword(int keptCode, bool pressEnter)
    {
        DeviceBrick device = new DeviceBrick(new Kernel(), keptCode);
        Task<bool> execute = Start(device);
        Form window = WaitForWindow();
        window.BeginInvoke((Action)(() =>
        {
            Type(window, "1234", "1234");
            if (pressEnter)
            {
                Raise(Find(window, "newPasswordAgaintextBox"), "OnKeyDown", new KeyEventArgs(Keys.Enter));
            }
            else
            {
                Dialog(window).CommandBar.buttonOK.PerformClick();
            }
        }));
        Form messageBox = WaitForWindow(window);
        // The dialog must still be open while the second window shows.
        Assert.True(window.Visible);
        messageBox.BeginInvoke((Action)messageBox.Close);
        // The && reads Result only after the wait of at most 10 seconds has succeeded.
        Assert.True(execute.Wait(10000) && execute.Result);
        Assert.True(device.ParameterSynchro);
        return device;
    }

    [Fact]
    public void CreatesThePasswordOnADeviceThatKeepsNone()
    {
        // With no code kept the device takes 1234, so LockStatus reads true. The read also needs
        // the service to have registered LockStatus, since a missing name throws here.
        DeviceBrick device = CreatePassword(0, false);
        Assert.Equal(1234, device.Password);
        Assert.Equal(true, device.Kernel.PropertyNotifier.Read("LockStatus"));
    }

    [Fact]
    public void LeavesTheCodeOfADeviceThatKeepsAnother()
    {
        // A device keeping 4321 refuses 1234 and keeps its code. This case also confirms with
        // Enter instead of OK.
        Assert.Equal(4321, CreatePassword(4321, true).Password);
    }

    [Fact]
    public void CancelWritesNothing()
    {
        DeviceBrick device = new DeviceBrick(new Kernel(), 0);
        Task<bool> execute = Start(device);
        Form window = WaitForWindow();
        window.BeginInvoke((Action)Dialog(window).CommandBar.buttonCancel.PerformClick);
        Assert.True(execute.Wait(10000));
        Assert.False(execute.Result);
        Assert.Equal(0, device.Password);
        Assert.True(device.ParameterSynchro);
    }

    [Fact]
    public void AWrongEntryShowsItsErrorClearsBothBoxesAndKeepsTheDialogOpen()
    {
        Task<bool> execute = Start(new DeviceBrick(new Kernel(), 0));
        Form window = WaitForWindow();
        // Each entry gives both typed codes and the expected result. The boxes must be cleared, so
        // the label text alone must equal the concatenation: "12" and "13", or two empty boxes,
        // give pswValuesIdent, and "0" twice gives pswValueNotValid.
        foreach (string[] entry in new[] { new[] { "12", "13", Resources.pswValuesIdent }, new[] { "", "", Resources.pswValuesIdent }, new[] { "0", "0", Resources.pswValueNotValid } })
        {
            IAsyncResult typed = window.BeginInvoke((Func<string>)(() =>
            {
                Type(window, entry[0], entry[1]);
                Dialog(window).CommandBar.buttonOK.PerformClick();
                return Find(window, "label1").Text + Find(window, "passwordTextBox").Text + Find(window, "newPasswordAgaintextBox").Text;
            }));
            Assert.True(typed.AsyncWaitHandle.WaitOne(10000));
            Assert.Equal(entry[2], window.EndInvoke(typed));
            // A running task shows that the wrong entry left the dialog open.
            Assert.False(execute.IsCompleted);
        }
        // Cancel ends the service, so no window outlives the test.
        window.BeginInvoke((Action)Dialog(window).CommandBar.buttonCancel.PerformClick);
        Assert.True(execute.Wait(10000));
    }

    /// <summary>
    /// 9999 is the top of the range. 0000 has four digits but parses to 0, 12345 has five digits,
    /// and 1a holds a letter.
    /// </summary>
    [Theory]
    [InlineData("9999", true)]
    [InlineData("0000", false)]
    [InlineData("12345", false)]
    [InlineData("1a", false)]
    public void APasswordIsOneToFourDigitsAndNotZero(string password, bool valid)
    {
        Assert.Equal(valid, Nano3Protection.Nano3ProtectionUtilities.IsValidPassword(password));
    }

    [Fact]
    public void ANumericTextBoxTakesDigitsOnly()
    {
        // 'a' is neither a digit nor a control key, so it is marked handled and dropped, while '1'
        // passes.
        KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('1');
        Raise(new NumericTextBox(), "OnKeyPress", letter);
        Raise(new NumericTextBox(), "OnKeyPress", digit);
        Assert.True(letter.Handled);
        Assert.False(digit.Handled);
    }
}

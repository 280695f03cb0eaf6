// The start: does the host's part, and no more, then runs the plug-in's service once.
using System;

using DD.FM;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using Nano3Protection;

public static class Program
{
    /// <summary>
    /// Joins the service to the device as the host does: the functions manager at the path that the
    /// service looks up, with the dialog that it displays.
    /// </summary>
    public static Nano3ProtectionCreatePassword CreateService(DeviceBrick device)
    {
        FunctionsManagerBrick functionsManager = new FunctionsManagerBrick();
        functionsManager.RegisterDialog("CreatePasswordServiceId", "Nano3Protection.CreateDialogBox, Nano3Protection");
        device.Kernel.ElementsProvider.AddElement("ATV12#FunctionModule#FunctionModule.DD.UserFunctions", functionsManager);
        return new Nano3ProtectionCreatePassword(device);
    }

    static void Main(string[] args)
    {
        // An optional argument is the code that the device already keeps.
        DeviceBrick device = new DeviceBrick(new Kernel(), args.Length > 0 ? int.Parse(args[0]) : 0);
        bool result = CreateService(device).Execute();
        Console.WriteLine($"Execute: {result}, code: {device.Password}, lock status: {device.Kernel.PropertyNotifier.Read("LockStatus")}, sync: {device.ParameterSynchro}");
    }
}

using DD.SysDev.Device;

namespace Nano3Protection
{
    /// <summary>
    /// The device's protection: its lock status, its parameter sync and the password write.
    /// </summary>
    class Nano3ProtectionManager
    {
        readonly DeviceBrick deviceBrick;
        bool parameterSynchro;

        public Nano3ProtectionManager(DeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
        }

        public void RegisterLockStatus()
        {
            this.deviceBrick.Kernel.PropertyNotifier.Register("LockStatus", () => this.deviceBrick.IsLocked);
        }

        public void SuspendParameterSynchro()
        {
            this.parameterSynchro = this.deviceBrick.ParameterSynchro;
            this.deviceBrick.ParameterSynchro = false;
        }

        public void RestoreParameterSynchro()
        {
            this.deviceBrick.ParameterSynchro = this.parameterSynchro;
        }

        /// <summary>
        /// Returns whether the device took the password.
        /// </summary>
        public bool WritePassword(string password)
        {
            return this.deviceBrick.WritePassword(int.Parse(password));
        }
    }
}

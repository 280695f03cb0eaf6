// Stand-in of the host framework and the device: only the members that the plug-in calls.
using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using DD.SysDev.Architecture;

namespace ArchitectureLayer.Architecture
{
    public interface IArchitectureElement
    {
        Kernel Kernel { get; }
    }
}

namespace DD.SysDev.Architecture
{
    public class Kernel
    {
        public DD.FM.Architecture.ElementsProvider ElementsProvider { get; } = new DD.FM.Architecture.ElementsProvider();
        public ArchitectureLayer.PropertyNotifier.PropertyNotifier PropertyNotifier { get; } = new ArchitectureLayer.PropertyNotifier.PropertyNotifier();
    }
}

namespace DD.FM.Architecture
{
    public class ElementsProvider
    {
        readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void AddElement(string path, object element)
        {
            elements[path] = element;
        }

        public T GetElement<T>(string path) where T : class
        {
            return elements.TryGetValue(path, out object element) ? element as T : null;
        }
    }
}

namespace ArchitectureLayer.PropertyNotifier
{
    public class PropertyNotifier
    {
        readonly Dictionary<string, Func<object>> properties = new Dictionary<string, Func<object>>();

        public void Register(string name, Func<object> read)
        {
            properties[name] = read;
        }

        public object Read(string name)
        {
            return properties[name]();
        }
    }
}

namespace ArchitectureLayer.Services
{
    public abstract class FunctionService
    {
        protected Kernel kernel;

        protected FunctionService(string functionModelId, string serviceId, IArchitectureElement owner)
        {
            kernel = owner.Kernel;
        }

        protected abstract bool ExecuteFunction();

        public bool Execute()
        {
            return ExecuteFunction();
        }
    }
}

namespace DD.SysDev.Device
{
    public class DeviceBrick : IArchitectureElement
    {
        public DeviceBrick(Kernel kernel, int password)
        {
            Kernel = kernel;
            Password = password;
        }

        public Kernel Kernel { get; }
        public bool ParameterSynchro { get; set; } = true;
        /// <summary>The code the device keeps, 1 to 9999; 0 means none.</summary>
        public int Password { get; private set; }
        public bool IsLocked => Password != 0;

        /// <summary>
        /// With no code kept the new one is kept; the kept code is taken again; any other is refused.
        /// </summary>
        public bool WritePassword(int password)
        {
            if (Password == 0)
            {
                Password = password;
            }
            return Password == password;
        }
    }
}

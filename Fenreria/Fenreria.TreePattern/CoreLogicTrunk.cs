using System.Collections.Generic;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.TreePattern
{
    /// <summary>
    /// A plain trunk: the interfaces are registered on it by name and handed out unchanged.
    /// </summary>
    public class CoreLogicTrunk : ICoreLogicTrunk, ISupportGetInterfaceX
    {
        private readonly Dictionary<string, object> _interfaces = new Dictionary<string, object>();

        public void Register(string name, object implementation)
        {
            _interfaces[name] = implementation;
        }

        public object GetInterfaceX(string interfaceX)
        {
            object implementation;
            return _interfaces.TryGetValue(interfaceX, out implementation) ? implementation : null;
        }

        public T GetInterface<T>(string name) where T : class
        {
            return (T)GetInterfaceX(name);
        }
    }
}

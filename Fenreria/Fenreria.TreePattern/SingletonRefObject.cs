using System;

namespace Fenreria.TreePattern
{
    /// <summary>
    /// An object handed out by reference that lives as long as its process: its remoting lease
    /// never runs out.
    /// </summary>
    public class SingletonRefObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

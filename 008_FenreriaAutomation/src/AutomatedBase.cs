using System;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Automation
{
    /// <summary>
    /// An automated application instance: _clt hands out its automation interfaces by name.
    /// </summary>
    public abstract class AutomatedBase : IDisposable
    {
        protected ISupportGetInterfaceX _clt;

        public IAutomationInstance Instance { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// What a LabVIEW caller passes to start an automated instance.
    /// </summary>
    public class AutomationLabViewInjector
    {
        public string Name { get; set; }
        public bool LaunchUI { get; set; }
    }

    public interface IAutomationInstance
    {
    }

    public interface IAResultsPowerEnergy
    {
    }

    public interface IAResultsFrameInfo
    {
    }

    public interface IAResultsSpatial
    {
    }
}

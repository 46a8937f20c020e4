/*
 * Base types for an application instance's automation side: a client that turns interface names
 * into objects, a base for the instance's interface set, three results bases that each keep the
 * core trunk, and an exception for a trunk that lacks a needed interface. Lookups go through
 * GetInterfaceX, which reads a dictionary that derived classes may also fill.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Fenreria.TreePattern;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Automation
{
    /// <summary>
    /// Hands out the automation interfaces of one application instance over its core trunk; each
    /// interface is created once and kept in _interfaceDict.
    /// </summary>
    public abstract class AutomationBaseCLT :
        SingletonRefObject, ISupportGetInterfaceX
    {
        /// <summary>
        /// Keyed by interface name. It is protected, so derived classes can register more
        /// interfaces that GetInterfaceX then returns.
        /// </summary>
        protected readonly Dictionary<string, object> _interfaceDict = new Dictionary<string, object>();
        protected readonly ICoreLogicTrunk _v5Core;

        protected AutomationBaseCLT(ICoreLogicTrunk v5Core)
        {
            _v5Core = v5Core;
        }

        /// <summary>
        /// Only "AUTOMATION_INSTANCE" is created on demand. Any other name returns what is already
        /// stored, or null if nothing is. A repeated "AUTOMATION_INSTANCE" call returns the object
        /// made by the first call.
        /// </summary>
        public virtual object GetInterfaceX(string interfaceX)
        {
            if (interfaceX == "AUTOMATION_INSTANCE" && !_interfaceDict.ContainsKey(interfaceX))
                _interfaceDict[interfaceX] = new AutomationInterfaces();
            object found;
            return _interfaceDict.TryGetValue(interfaceX, out found) ? found : null;
        }
    }

    /// <summary>
    /// The base set of an automated instance's interfaces.
    /// </summary>
    public abstract class AutomationBaseInterfaces :
        SingletonRefObject, IAutomationInstance
    {
        protected AutomationBaseInterfaces()
        {
        }
    }

    public abstract class AutomationResultsPowerEnergyBase : SingletonRefObject
    {
        protected readonly ICoreLogicTrunk _v5Core;

        protected AutomationResultsPowerEnergyBase(ICoreLogicTrunk trunk)
        {
            _v5Core = trunk;
        }
    }

    public abstract class AutomationResultsFrameInfoBase : SingletonRefObject
    {
        protected readonly ICoreLogicTrunk _v5Core;

        protected AutomationResultsFrameInfoBase(ICoreLogicTrunk trunk)
        {
            _v5Core = trunk;
        }
    }

    public abstract class AutomationResultsSpatialBase : SingletonRefObject
    {
        protected readonly ICoreLogicTrunk _v5Core;

        protected AutomationResultsSpatialBase(ICoreLogicTrunk trunk)
        {
            _v5Core = trunk;
        }
    }

    /// <summary>
    /// The core trunk lacks an interface that automation needs; the message names it.
    /// </summary>
    [Serializable]
    public class AutomationCoreCorruptionException : Exception
    {
        /// <summary>
        /// For example, "LOGGER_TRUNK" gives the message "The core logic trunk has no
        /// LOGGER_TRUNK."
        /// </summary>
        public AutomationCoreCorruptionException(string missingInterface)
            : base("The core logic trunk has no " + missingInterface + ".")
        {
        }

        /// <summary>
        /// [Serializable] needs this constructor so the exception can be rebuilt from serialized
        /// data.
        /// </summary>
        protected AutomationCoreCorruptionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

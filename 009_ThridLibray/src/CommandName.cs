using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// A class for defining a command parameter name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class CommandName : ICommandName
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="name">The name to assign to the parameter.</param>
        public CommandName(string name)
            : this(name, true)
        { }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="name">The name to assign to the parameter.</param>
        /// <param name="custom">True if a customer defines this instance.</param>
        internal CommandName(string name, bool custom)
        {
            // The name is stored as passed, unchecked, so a null or empty name reaches Name
            // unchanged. The public constructor always sets custom to true; only this assembly can
            // create a built-in name.
            m_name = name;
            m_custom = custom;
        }

        /// <summary>
        /// The name the instance is assigned.
        /// </summary>
        public string Name { get { return m_name; } }

        /// <summary>
        /// Returns true if the instance was created by a customer.
        /// </summary>
        internal bool IsCustom { get { return m_custom; } }

        #region Member Variables

        /// <summary>
        /// Every constructor overwrites these defaults before use.
        /// </summary>
        private string m_name = string.Empty;
        private bool m_custom = true;
        #endregion
    }
}

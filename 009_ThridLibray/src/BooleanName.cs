/*
 * Pairs a name string with a flag marking it as custom; callers outside the assembly can only
 * create custom names, while code inside the assembly can also create non-custom ones.
 */
using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// No class interface is generated, so COM clients reach this type only through IBooleanName.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class BooleanName : IBooleanName
    {
        private String m_name = String.Empty;
        private Boolean m_custom = true;

        /// <summary>
        /// Outside callers always get a custom name here.
        /// </summary>
        public BooleanName(String name) : this(name, true) { }

        internal BooleanName(String name, Boolean custom)
        {
            this.m_name = name;
            this.m_custom = custom;
        }


        public virtual String Name
        {
            get { return this.m_name; }
        }

        internal Boolean IsCustom
        {
            get { return this.m_custom; }
        }
    }
}

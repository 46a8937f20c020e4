/*
 * Gives an Interface its name and lets it be opened. Each call goes through NativeMethods on the
 * handle in m_tInternalCppClass and throws a VimbaException carrying the status when that status
 * is nonzero.
 */
using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        public unsafe partial class Interface
        {
            /// <summary>Gets the name of the interface.</summary>
            public String Name
            {
                get
                {
                    String name;
                    // Unlike Feature.Name, nothing is cached here, so every read asks the native
                    // side again.
                    int nError = NativeMethods.InterfaceGetName(m_tInternalCppClass.GetNative(), out name);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Interface.GetName failed.");
                    }
                    return name;
                }
            }

            /// <summary>Opens the interface.</summary>
            /// <exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public void Open()
            {
                int nError = NativeMethods.InterfaceOpen(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Interface.Open failed.");
                }
            }
        }
    }
}

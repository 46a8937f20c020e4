/*
 * Reads and writes one native feature. Each member calls the matching NativeMethods function on
 * the handle kept in m_tInternalCppClass. A nonzero status becomes a VimbaException naming the
 * call; otherwise the native result is returned as is. Name is the only member that caches, in
 * m_sFeatureName, so later reads skip the native side. IntValue, StringValue and IsCommandDone
 * query it on every use.
 */
using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        public unsafe sealed partial class Feature
        {
            /// <summary>Gets the name of the feature; it is read once and kept.</summary>
            public String Name
            {
                get
                {
                    // A null field means the name has not yet been read; FeatureCollection's name
                    // lookup relies on this, so repeated scans cost one native call per feature in
                    // total.
                    if (null == m_sFeatureName)
                    {
                        int nError = NativeMethods.FeatureGetName(m_tInternalCppClass.GetNative(), out m_sFeatureName);
                        if (0 != nError)
                        {
                            throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.GetName failed.");
                        }
                    }
                    return m_sFeatureName;
                }
            }

            /// <summary>Gets the value of an integer feature.</summary>
            public long IntValue
            {
                get
                {
                    long value;
                    int nError = NativeMethods.FeatureGetIntValue(m_tInternalCppClass.GetNative(), out value);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.GetValue failed.");
                    }
                    return value;
                }
            }

            /// <summary>Sets the value of a string or enumeration feature.</summary>
            public String StringValue
            {
                set
                {
                    // One setter serves both string and enumeration features, so an enumeration
                    // entry is chosen by passing its text.
                    int nError = NativeMethods.FeatureSetStringValue(m_tInternalCppClass.GetNative(), value);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.SetValue failed.");
                    }
                }
            }

            /// <summary>Checks whether the last run of a command feature has completed.</summary>
            ///©<exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public bool IsCommandDone()
            {
                bool isDone;
                // The status is checked before the flag is used, so a failed query throws rather
                // than reading as not done.
                int nError = NativeMethods.FeatureIsCommandDone(m_tInternalCppClass.GetNative(), out isDone);
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.IsCommandDone failed.");
                }
                // False means a command started earlier is still running; callers poll this until
                // it turns true.
                return isDone;
            }
        }
    }
}

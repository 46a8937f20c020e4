/*
 * Wraps a native feature handle for a camera, an interface or ancillary data. Value writes and
 * commands go through NativeMethods, and any nonzero return code is turned into a VimbaException
 * carrying that code. Change notifications use a single delegate field whose add and remove
 * accessors are synchronized on the instance, and the raise methods snapshot that field before
 * invoking it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        /// <summary>
        /// Class for accessing features of cameras, interfaces, inserting and extracting ancillary data.
        /// Features share the same list of attributes, for details plase refer to the enum VmbFeatureData_t
        /// </summary>
        public unsafe sealed partial class Feature
        {
            private FeatureHandle m_tInternalCppClass;
            private OnFeatureChangeHandler _onFeatureChangeHandler;
            private uint m_featureChangedHandlerCount;
            private FeatureObserver* m_poFeatureObserver;
            private String m_sFeatureName;
            private void* m_pFeatureObs;

            /// <summary>Handler for feature changes.</summary>
            /// <param name="feature"> The changed feature.</param>
            public delegate void OnFeatureChangeHandler(Feature feature);

            /// <summary>
            /// The observer pointers start null and the handler count starts at 0. No change
            /// handler or observer is registered at construction.
            /// </summary>
            internal Feature(GARVIDEX.VmbAPI.Feature* poFeature)
            {
                m_tInternalCppClass = new FeatureHandle(poFeature);
                m_featureChangedHandlerCount = 0;
                m_poFeatureObserver = null;
                m_pFeatureObs = null;
            }

            internal GARVIDEX.VmbAPI.Feature* GetNative()
            {
                return (m_tInternalCppClass.GetNative());
            }

            private event OnFeatureChangeHandler InternalOnFeatureChanged
            {
                // Synchronized locks this instance, so concurrent add and remove calls on the same
                // feature take turns.
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    _onFeatureChangeHandler = (OnFeatureChangeHandler)Delegate.Combine(_onFeatureChangeHandler, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    _onFeatureChangeHandler = (OnFeatureChangeHandler)Delegate.Remove(_onFeatureChangeHandler, value);
                }
            }

            /// <summary>Method for raising OnFeatureChanged.</summary>
            /// <param name = "feature"> The changed feature.</param>
            protected void raise_InternalOnFeatureChanged(Feature feature)
            {
                // The local copy keeps a concurrent unsubscribe from making the delegate null
                // between the check and the call.
                OnFeatureChangeHandler _event = _onFeatureChangeHandler;
                if (_event != null)
                {
                    _event(feature);
                }
            }

            public void raise_OnFeatureChanged(Feature feature)
            {
                OnFeatureChangeHandler tempHandler = _onFeatureChangeHandler;
                if (tempHandler != null)
                {
                    tempHandler(this);
                }
            }

            /// <summary>
            /// Write-only here. The value goes straight to the device and is not cached, so a
            /// failed write leaves nothing stale on this object.
            /// </summary>
            public bool BoolValue
            {
                set
                {
                    int nError;
                    nError = NativeMethods.FeatureSetBoolValue(m_tInternalCppClass.GetNative(), value);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.SetValue failed.");
                    }
                }
            }

            /// <summary>Commits the value of a command feature to the device.</summary>
            ///©<exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public void RunCommand()
            {
                // Commands such as AcquisitionStart and AcquisitionStop in Camera are run through
                // this method. Their failures reach the caller as VimbaException.
                int nError;
                nError = NativeMethods.FeatureRunCommand(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Feature.RunCommand failed.");
                }
            }

            /// ©<summary>Converts the current object to a human-readable format.</summary>
              public sealed override string ToString()
            {
                // Name is defined in another part of this partial class.
                return Name;
            }
        }
    }
}

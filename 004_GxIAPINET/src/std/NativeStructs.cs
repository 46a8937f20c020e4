/*
 * Gives fixed native-sized layouts to the driver's device-info record and sync object, whose
 * leading pointer-sized field holds the handle Module1 reads. Copying, releasing and initializing
 * are all delegated to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GxIAPINET.Emums;

[StructLayout(LayoutKind.Sequential, Size = 208)]
[UnsafeValueType, NativeCppClass]
internal struct DEV_INFO
{
    private long m_lData;

    public static unsafe void CopyFrom(DEV_INFO* pTarget, DEV_INFO* pSource)
    {
        Module1.CopyDeviceInfo(pTarget, pSource);
    }

    public static unsafe void Release(DEV_INFO* pInfo)
    {
        Module1.ReleaseDeviceInfo(pInfo);
    }
}

namespace std
{
    [UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct NativeSyncObject
    {
        private long m_lData;

        public static unsafe void Initialize(NativeSyncObject* pObject)
        {
            // Creates a manual-reset event that starts unsignaled, because the initial state
            // passed is 0.
            Module1.InitializeSyncObject(pObject, true, 0ul);
        }
    }
}

/*
 * Declares the enumerations the wrapper exchanges with native calls: access modes, list change
 * reasons, interface kinds, persistence scopes, feature visibility and pixel formats. Most members
 * carry explicit numbers. The pixel formats do not, so their values follow declaration order from
 * zero.
 */
using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>Access modes of a camera.</summary>
    public enum VmbAccessModeType
    {
        VmbAccessModeNone = 0,
        /// <summary>
        /// Camera.Open passes the chosen member straight to the native open call.
        /// </summary>
        VmbAccessModeFull = 1
    }

    /// <summary>Reasons of a camera or interface list change.</summary>
    public enum VmbUpdateTriggerType
    {
        VmbUpdateTriggerPluggedIn = 0,
        VmbUpdateTriggerPluggedOut = 1
    }

    /// <summary>Kinds of camera interface.</summary>
    public enum VmbInterfaceType
    {
        VmbInterfaceUnknown = 0,
        /// <summary>
        /// Camera.InterfaceType returns one of these as reported by the native getter; a kind not
        /// listed here would arrive as an unnamed number.
        /// </summary>
        VmbInterfaceEthernet = 1
    }

    /// <summary>Which features are persisted when settings are saved or loaded.</summary>
    public enum VmbFeaturePersistType
    {
        /// <summary>
        /// Being 0, this is also what default(VmbFeaturePersistType) yields.
        /// </summary>
        VmbFeaturePersistAll = 0,
        VmbFeaturePersistStreamable = 1,
        VmbFeaturePersistNoLUT = 2
    }

    /// <summary>Visibility levels of a feature or enumeration entry.</summary>
    public enum VmbFeatureVisibilityType
    {
        /// <summary>
        /// Only one level is declared, so any other number coming back has no name.
        /// </summary>
        VmbFeatureVisibilityUnknown = 0
    }

    /// <summary>Pixel formats of a camera image.</summary>
    public enum VmbPixelFormatType
    {
        /// <summary>
        /// With implicit values, Mono8 is 0, Mono10 is 1 and BayerGR8 is 8. Inserting or reordering
        /// a member shifts every later number.
        /// </summary>
        VmbPixelFormatMono8,
        VmbPixelFormatMono10,
        VmbPixelFormatMono10p,
        VmbPixelFormatMono12,
        VmbPixelFormatMono12Packed,
        VmbPixelFormatMono12p,
        VmbPixelFormatMono14,
        VmbPixelFormatMono16,
        VmbPixelFormatBayerGR8,
        VmbPixelFormatBayerRG8,
        VmbPixelFormatBayerGB8,
        VmbPixelFormatBayerBG8,
        VmbPixelFormatBayerGR10,
        VmbPixelFormatBayerRG10,
        VmbPixelFormatBayerGB10,
        VmbPixelFormatBayerBG10,
        VmbPixelFormatBayerGR10p,
        VmbPixelFormatBayerRG10p,
        VmbPixelFormatBayerGB10p,
        VmbPixelFormatBayerBG10p,
        VmbPixelFormatBayerGR12,
        VmbPixelFormatBayerRG12,
        VmbPixelFormatBayerGB12,
        VmbPixelFormatBayerBG12,
        VmbPixelFormatBayerGR12Packed,
        VmbPixelFormatBayerRG12Packed,
        VmbPixelFormatBayerGB12Packed,
        VmbPixelFormatBayerBG12Packed,
        VmbPixelFormatBayerGR12p,
        VmbPixelFormatBayerRG12p,
        VmbPixelFormatBayerGB12p,
        VmbPixelFormatBayerBG12p,
        VmbPixelFormatBayerGR16,
        VmbPixelFormatBayerRG16,
        VmbPixelFormatBayerGB16,
        VmbPixelFormatBayerBG16,
        VmbPixelFormatRgb8,
        VmbPixelFormatBgr8,
        VmbPixelFormatRgb12,
        VmbPixelFormatRgb16,
        VmbPixelFormatRgba8,
        VmbPixelFormatBgra8,
        VmbPixelFormatYuv411,
        VmbPixelFormatYCbCr411_8_CbYYCrYY,
        VmbPixelFormatYuv422,
        VmbPixelFormatYCbCr422_8_CbYCrY,
        VmbPixelFormatYuv444,
        /// <summary>
        /// As the 48th member, this one has the value 47.
        /// </summary>
        VmbPixelFormatYCbCr8_CbYCr
    }
}

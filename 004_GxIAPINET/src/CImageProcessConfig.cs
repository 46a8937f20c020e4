/*
 * Holds one set of image improvement options as plain fields. Each setter stores its value
 * unchecked and each getter returns it, with no effect beyond this object. The constructor calls
 * Reset, so a new object starts at the defaults.
 */
using GxIAPINET;

/// <summary>
/// The image improvement options of one device. It holds no native resource, so Destory has nothing
/// to free.
/// </summary>
internal class CImageProcessConfig : IImageProcessConfig
{
    private GX_VALID_BIT_LIST m_emValidBits;
    private bool m_bDefectivePixelCorrect;
    private bool m_bSharpen;
    private double m_dSharpenParam;
    private int m_nContrastParam;
    private double m_dGammaParam;
    private int m_nLightnessParam;
    private bool m_bDenoise;
    private bool m_bColorCorrection;
    private int m_nSaturationParam;
    private GX_BAYER_CONVERT_TYPE_LIST m_emConvertType;
    private bool m_bConvertFlip;
    private bool m_bAccelerate;

    /// <summary>
    /// Reset is the only place the defaults are set, so changing one there also changes what new
    /// objects start with.
    /// </summary>
    public CImageProcessConfig()
    {
        Reset();
    }

    /// <summary>
    /// No setter checks its range: a value such as a gamma of 0 is stored exactly as given.
    /// </summary>
    public override void SetValidBit(GX_VALID_BIT_LIST emValidBits) { m_emValidBits = emValidBits; }
    public override void EnableDefectivePixelCorrect(bool bEnable) { m_bDefectivePixelCorrect = bEnable; }
    public override void EnableSharpen(bool bEnable) { m_bSharpen = bEnable; }
    public override void SetSharpenParam(double dParam) { m_dSharpenParam = dParam; }
    public override void SetContrastParam(int nParam) { m_nContrastParam = nParam; }
    public override void SetGammaParam(double dParam) { m_dGammaParam = dParam; }
    public override void SetLightnessParam(int nParam) { m_nLightnessParam = nParam; }
    public override void EnableDenoise(bool bEnable) { m_bDenoise = bEnable; }
    public override void EnableColorCorrection(bool bEnable) { m_bColorCorrection = bEnable; }
    public override bool IsColorCorrection() { return m_bColorCorrection; }
    public override void SetSaturationParam(int nParam) { m_nSaturationParam = nParam; }
    public override void SetConvertType(GX_BAYER_CONVERT_TYPE_LIST emConvertType) { m_emConvertType = emConvertType; }
    public override void EnableConvertFlip(bool bFlip) { m_bConvertFlip = bFlip; }
    public override void EnableAccelerate(bool bAccelerate) { m_bAccelerate = bAccelerate; }
    public override GX_VALID_BIT_LIST GetValidBit() { return m_emValidBits; }
    public override bool IsDefectivePixelCorrect() { return m_bDefectivePixelCorrect; }
    public override bool IsSharpen() { return m_bSharpen; }
    public override bool IsAccelerate() { return m_bAccelerate; }
    public override double GetSharpenParam() { return m_dSharpenParam; }
    public override int GetContrastParam() { return m_nContrastParam; }
    public override double GetGammaParam() { return m_dGammaParam; }
    public override int GetLightnessParam() { return m_nLightnessParam; }
    public override bool IsDenoise() { return m_bDenoise; }
    public override int GetSaturationParam() { return m_nSaturationParam; }
    public override GX_BAYER_CONVERT_TYPE_LIST GetConvertType() { return m_emConvertType; }
    public override bool IsConvertFlip() { return m_bConvertFlip; }

    /// <summary>
    /// Every option back to its default: no processing, gamma 1, saturation 64.
    /// </summary>
    public override void Reset()
    {
        m_emValidBits = GX_VALID_BIT_LIST.GX_BIT_0_7;
        // One chained assignment turns every on/off option off.
        m_bDefectivePixelCorrect = m_bSharpen = m_bDenoise = m_bColorCorrection = m_bConvertFlip = m_bAccelerate = false;
        // This value is kept while sharpening is off, so enabling sharpening without setting a
        // parameter uses 0.1.
        m_dSharpenParam = 0.1;
        m_nContrastParam = 0;
        m_dGammaParam = 1.0;
        m_nLightnessParam = 0;
        m_nSaturationParam = 64;
        // The default Bayer conversion is GX_RAW2RGB_NEIGHBOUR, the member with value 0 in its
        // enum.
        m_emConvertType = GX_BAYER_CONVERT_TYPE_LIST.GX_RAW2RGB_NEIGHBOUR;
    }

    /// <summary>
    /// Changes no field, so the object still returns its settings after this call.
    /// </summary>
    public override void Destory()
    {
    }
}

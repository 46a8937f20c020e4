/*
 * Wraps GenApi integer, float, enumeration, string, command and register nodes behind the
 * GxIAPINET feature interfaces. Each call goes straight to the native node, so a read gives the
 * node's state at that moment and nothing is cached. Writes and Execute hand the native status to
 * CGXFactory.CheckStatus. Text is copied from native characters into new managed strings on read
 * and passed through a marshal_context on write. Register buffers are pinned for the length of the
 * native call.
 */
using System;
using System.Collections.Generic;
using GxIAPINET;
using msclr.interop;

/// <summary>
/// One accessor class per feature kind beside CBoolFeature. Each holds a raw GenApi node pointer
/// owned by the node map of m_objCGXFeatureControl; a failed write throws CGalaxyException.
/// </summary>
internal unsafe class CIntFeature : IIntFeature
{
    /// <summary>
    /// Every member dereferences this pointer, so the wrapper works only while the owning node map
    /// is alive.
    /// </summary>
    private GenApi_3_0.IInteger* m_pIntFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CIntFeature(GenApi_3_0.IInteger* pIntFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pIntFeature = pIntFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    /// <summary>
    /// The three limits describe the value grid: for example, min 16 and inc 8 give 16, 24, 32 and
    /// so on up to the maximum.
    /// </summary>
    public override long GetMin() { return m_pIntFeature->GetMin(); }
    public override long GetMax() { return m_pIntFeature->GetMax(); }
    public override long GetInc() { return m_pIntFeature->GetInc(); }
    public override long GetValue() { return m_pIntFeature->GetValue(); }

    public override void SetValue(long nValue)
    {
        CGXFactory.CheckStatus(m_pIntFeature->SetValue(nValue));
    }
}

internal unsafe class CFloatFeature : IFloatFeature
{
    private GenApi_3_0.IFloat* m_pFloatFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CFloatFeature(GenApi_3_0.IFloat* pFloatFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pFloatFeature = pFloatFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    public override double GetMin() { return m_pFloatFeature->GetMin(); }
    public override double GetMax() { return m_pFloatFeature->GetMax(); }
    /// <summary>
    /// HasInc is the node's own answer to whether a step exists; GetInc is forwarded without
    /// consulting it.
    /// </summary>
    public override bool HasInc() { return m_pFloatFeature->HasInc(); }
    public override double GetInc() { return m_pFloatFeature->GetInc(); }
    /// <summary>
    /// Each call copies the unit text into a new managed string.
    /// </summary>
    public override string GetUnit() { return new string(m_pFloatFeature->GetUnit()); }
    public override double GetValue() { return m_pFloatFeature->GetValue(); }

    public override void SetValue(double dValue)
    {
        CGXFactory.CheckStatus(m_pFloatFeature->SetValue(dValue));
    }
}

internal unsafe class CEnumFeature : IEnumFeature
{
    private GenApi_3_0.IEnumeration* m_pEnumFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CEnumFeature(GenApi_3_0.IEnumeration* pEnumFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pEnumFeature = pEnumFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    /// <summary>
    /// Names are read by index from 0 to GetNumEntries()-1 in node order, and the count is read
    /// again on each pass. Three entries give indices 0, 1 and 2; a node with none gives an empty
    /// list.
    /// </summary>
    public override List<string> GetEnumEntryList()
    {
        List<string> listEntry = new List<string>();
        for (uint nIndex = 0; nIndex < m_pEnumFeature->GetNumEntries(); nIndex++)
        {
            listEntry.Add(new string(m_pEnumFeature->GetEntryName(nIndex)));
        }
        return listEntry;
    }

    public override string GetValue() { return new string(m_pEnumFeature->GetValue()); }

    public override void SetValue(string strValue)
    {
        // The context owns the native copy of strValue and frees it on disposal, so that copy
        // lives only for the SetValue call.
        using (marshal_context objContext = new marshal_context())
        {
            CGXFactory.CheckStatus(m_pEnumFeature->SetValue(objContext.marshal_as(strValue)));
        }
    }
}

internal unsafe class CStringFeature : IStringFeature
{
    private GenApi_3_0.IString* m_pStringFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CStringFeature(GenApi_3_0.IString* pStringFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pStringFeature = pStringFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    public override string GetValue() { return new string(m_pStringFeature->GetValue()); }
    public override long GetStringMaxLength() { return m_pStringFeature->GetMaxLength(); }

    public override void SetValue(string strValue)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CGXFactory.CheckStatus(m_pStringFeature->SetValue(objContext.marshal_as(strValue)));
        }
    }
}

internal unsafe class CCommandFeature : ICommandFeature
{
    private GenApi_3_0.ICommand* m_pCommandFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CCommandFeature(GenApi_3_0.ICommand* pCommandFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pCommandFeature = pCommandFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    public override void Execute()
    {
        CGXFactory.CheckStatus(m_pCommandFeature->Execute());
    }
}

internal unsafe class CRegisterFeature : IRegisterFeature
{
    private GenApi_3_0.IRegister* m_pRegisterFeature;
    private CGXFeatureControl m_objCGXFeatureControl;

    public CRegisterFeature(GenApi_3_0.IRegister* pRegisterFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pRegisterFeature = pRegisterFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    /// <summary>
    /// Byte count of the register, the size a buffer for GetBuffer or SetBuffer needs to cover all
    /// of it.
    /// </summary>
    public override long GetLength() { return m_pRegisterFeature->GetLength(); }

    public override void GetBuffer(byte[] ptrBuffer)
    {
        // fixed pins the array so the collector can't move it while native code fills it. The
        // length passed is the array's own, and an empty array pins to a null pointer with length
        // 0.
        fixed (byte* pBuffer = ptrBuffer)
        {
            m_pRegisterFeature->Get(pBuffer, ptrBuffer.Length);
        }
    }

    public override void SetBuffer(byte[] ptrBuffer)
    {
        // Writes the whole array, pinned the same way, so the array's length sets how many bytes
        // are sent.
        fixed (byte* pBuffer = ptrBuffer)
        {
            CGXFactory.CheckStatus(m_pRegisterFeature->Set(pBuffer, ptrBuffer.Length));
        }
    }
}

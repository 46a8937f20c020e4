/*
 * Wraps a native GenApi boolean node pointer so callers can read and write one on/off camera
 * feature through the IBoolFeature interface. Reads return the node's value directly, and writes
 * pass the node's returned status through the factory's status check.
 */
using System;
using GenApi_3_0;
using System.Runtime.ExceptionServices;
using GxIAPINET;
using GxIAPINET.Emums;

internal unsafe class CBoolFeature : IBoolFeature, IDisposable
{
    public CBoolFeature(GenApi_3_0.IBoolean* pBoolFeature, CGXFeatureControl objCGXFeatureControl)
    {
        m_pBoolFeature = pBoolFeature;
        m_objCGXFeatureControl = objCGXFeatureControl;
    }

    public override bool GetValue()
    {
        return m_pBoolFeature->GetValue();
    }

    public override void SetValue(bool bValue)
    {
        // The result code of the write goes to CGXFactory.CheckStatus instead of being returned,
        // so any failure surfaces from there.
        CGXFactory.CheckStatus(m_pBoolFeature->SetValue(bValue));
    }

    #region public
    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="disposing">释放状态</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    private GenApi_3_0.IBoolean* m_pBoolFeature;
    private CGXFeatureControl m_objCGXFeatureControl;
}

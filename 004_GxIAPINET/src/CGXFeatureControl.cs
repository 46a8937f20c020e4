/*
 * Gives name-based access to the GenApi nodes of one node map. Each lookup marshals the name and
 * asks the node map for the node, throwing NOT_IMPLEMENTED when it is missing. The typed getters
 * also demand an exact principal interface type, throwing ERROR_TYPE otherwise, and wrap the cast
 * pointer in a feature object that keeps a reference to this control. Change notifications go
 * through CCLRFeatureCallbackHandle, which holds the user delegate and parameter and forwards each
 * node callback to them.
 */
using System;
using System.Collections.Generic;
using GenApi_3_0;
using GxIAPINET;
using msclr.interop;

internal unsafe class CGXFeatureControl : IGXFeatureControl
{
    /// <summary>
    /// The driver's node map; the feature objects handed out point into it.
    /// </summary>
    private INodeMap* m_pNodeMap;

    public CGXFeatureControl(INodeMap* pNodeMap)
    {
        m_pNodeMap = pNodeMap;
    }

    public override void GetFeatureNameList(List<string> listFeatureNameList)
    {
        // Names are appended to the caller's list in node-map index order, without clearing the
        // list first.
        for (uint nIndex = 0; nIndex < m_pNodeMap->GetNumNodes(); nIndex++)
        {
            listFeatureNameList.Add(new string(m_pNodeMap->GetNodeName(nIndex)));
        }
    }

    public override GX_FEATURE_TYPE GetFeatureType(string strFeatureName)
    {
        // Any interface not listed below, such as a category node, is reported as a command.
        switch (__GetNode(strFeatureName)->GetPrincipalInterfaceType())
        {
            case EInterfaceType.intfIInteger: return GX_FEATURE_TYPE.GX_FEATURE_INT;
            case EInterfaceType.intfIFloat: return GX_FEATURE_TYPE.GX_FEATURE_FLOAT;
            case EInterfaceType.intfIEnumeration: return GX_FEATURE_TYPE.GX_FEATURE_ENUM;
            case EInterfaceType.intfIBoolean: return GX_FEATURE_TYPE.GX_FEATURE_BOOL;
            case EInterfaceType.intfIString: return GX_FEATURE_TYPE.GX_FEATURE_STRING;
            // Register nodes are reported as buffers, and GetRegisterFeature accepts only this
            // interface.
            case EInterfaceType.intfIRegister: return GX_FEATURE_TYPE.GX_FEATURE_BUFFER;
            default: return GX_FEATURE_TYPE.GX_FEATURE_COMMAND;
        }
    }

    public override bool IsImplemented(string strFeatureName)
    {
        // Unlike the other queries, this one does not throw for an unknown name; it returns false.
        return null != __FindNode(strFeatureName);
    }

    public override bool IsReadable(string strFeatureName)
    {
        return __GetNode(strFeatureName)->IsReadable();
    }

    public override bool IsWritable(string strFeatureName)
    {
        return __GetNode(strFeatureName)->IsWritable();
    }

    public override IIntFeature GetIntFeature(string strFeatureName)
    {
        // The type must match exactly: asking for an integer feature on a float node throws
        // ERROR_TYPE, even when the value is whole.
        return new CIntFeature((IInteger*)__GetNode(strFeatureName, EInterfaceType.intfIInteger), this);
    }

    public override IFloatFeature GetFloatFeature(string strFeatureName)
    {
        return new CFloatFeature((IFloat*)__GetNode(strFeatureName, EInterfaceType.intfIFloat), this);
    }

    public override IEnumFeature GetEnumFeature(string strFeatureName)
    {
        return new CEnumFeature((IEnumeration*)__GetNode(strFeatureName, EInterfaceType.intfIEnumeration), this);
    }

    public override IBoolFeature GetBoolFeature(string strFeatureName)
    {
        return new CBoolFeature((IBoolean*)__GetNode(strFeatureName, EInterfaceType.intfIBoolean), this);
    }

    public override IStringFeature GetStringFeature(string strFeatureName)
    {
        return new CStringFeature((IString*)__GetNode(strFeatureName, EInterfaceType.intfIString), this);
    }

    public override ICommandFeature GetCommandFeature(string strFeatureName)
    {
        return new CCommandFeature((ICommand*)__GetNode(strFeatureName, EInterfaceType.intfICommand), this);
    }

    public override IRegisterFeature GetRegisterFeature(string strFeatureName)
    {
        return new CRegisterFeature((IRegister*)__GetNode(strFeatureName, EInterfaceType.intfIRegister), this);
    }

    /// <summary>
    /// The callback runs on the thread that changed the feature, after the change.
    /// </summary>
    public override GX_FEATURE_CALLBACK_HANDLE RegisterFeatureCallback(string strFeatureName, object objUserParam, FeatureDelegate delFeatureNotify)
    {
        // An unknown name throws here, before anything is registered.
        return new CCLRFeatureCallbackHandle(__GetNode(strFeatureName), strFeatureName, objUserParam, delFeatureNotify);
    }

    public override void UnregisterFeatureCallback(GX_FEATURE_CALLBACK_HANDLE hCallback)
    {
        // A null handle, or a handle of another type, fails the cast and is rejected.
        CCLRFeatureCallbackHandle objHandle = hCallback as CCLRFeatureCallbackHandle;
        if (null == objHandle)
        {
            throw new CGalaxyException((int)GX_STATUS.INVALID_PARAMETER, "Not a feature callback handle");
        }
        objHandle.Unregister();
    }

    private INode* __FindNode(string strFeatureName)
    {
        using (marshal_context objContext = new marshal_context())
        {
            // GetNode returns before the using block frees the marshaled name.
            return m_pNodeMap->GetNode(objContext.marshal_as(strFeatureName));
        }
    }

    private INode* __GetNode(string strFeatureName)
    {
        INode* pNode = __FindNode(strFeatureName);
        if (null == pNode)
        {
            throw new CGalaxyException((int)GX_STATUS.NOT_IMPLEMENTED, "Feature " + strFeatureName + " is not implemented");
        }
        return pNode;
    }

    private INode* __GetNode(string strFeatureName, EInterfaceType emType)
    {
        INode* pNode = __GetNode(strFeatureName);
        // Only the principal interface is compared, so a node whose principal type differs fails
        // even if it offers the requested one as well.
        if (emType != pNode->GetPrincipalInterfaceType())
        {
            throw new CGalaxyException((int)GX_STATUS.ERROR_TYPE, "Feature " + strFeatureName + " is not of the type " + emType);
        }
        return pNode;
    }
}

internal unsafe class CCLRFeatureCallbackHandle : GX_FEATURE_CALLBACK_HANDLE
{
    private INode* m_pNode;
    private IntPtr m_hCallback;
    private string m_strFeatureName;
    private object m_objUserParam;
    private FeatureDelegate m_delFeatureNotify;

    public CCLRFeatureCallbackHandle(INode* pNode, string strFeatureName, object objUserParam, FeatureDelegate delFeatureNotify)
    {
        m_pNode = pNode;
        m_strFeatureName = strFeatureName;
        m_objUserParam = objUserParam;
        m_delFeatureNotify = delFeatureNotify;
        // Registered last, so a notification that fires at once finds every field already set.
        m_hCallback = pNode->RegisterCallback(__OnFeatureChanged);
    }

    private void __OnFeatureChanged(INode* pNode)
    {
        // The node passed in is not used; the delegate receives the stored name and user
        // parameter.
        m_delFeatureNotify(m_objUserParam, m_strFeatureName);
    }

    public void Unregister()
    {
        // Zeroed after deregistering, so unregistering twice does nothing.
        if (IntPtr.Zero != m_hCallback)
        {
            m_pNode->DeregisterCallback(m_hCallback);
            m_hCallback = IntPtr.Zero;
        }
    }
}

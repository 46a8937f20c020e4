/*
 * Defines the choice of Direct3D or GDI rendering and the result codes that video rendering
 * operations report.
 */
using System;

namespace ThridLibray
{
    [Serializable]
    [FlagsAttribute]
    enum VideoRenderMode
    {
        VR_MODE_D3D = 0,
        VR_MODE_GDI
    }
    [Serializable]
    [FlagsAttribute]
    enum VideoRenderErr
    {
        /// <summary>
        /// Success is 0, and each following code takes the next integer, so the error codes run
        /// from 1 for an illegal parameter to 7 for a missing font.
        /// </summary>
        VR_SUCCESS = 0,            // 操作成功 
        VR_ILLEGAL_PARAM,          // 错误参数 
        VR_ERROR_ORDER,            // 错误操作，当调用顺序错误时返回  
        VR_NO_MEMORY,              // 内存不足  
        VR_NOT_SUPPORT,            // 功能不支持
        VR_D3D_PRESENT_FAILED,     // D3D画图失败
        VR_GDI_CREATE_OBJ_FAILED,  // 创建图形对象失败 
        VR_DEFAULT_FONT_NOT_EXIT,  // OSD中默认字体文件没有找到  
    }
}

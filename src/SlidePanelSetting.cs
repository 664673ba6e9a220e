/*
 * Holds one panel's size, index and load-finished flag, plus optional callbacks that
 * SlidePanelObject invokes when the panel loads and unloads.
 */
using UnityEngine;
using System.Collections;
public class SlidePanelSetting
{
    public int mIndex      = 0;
    public int mWidth      = 0;
    public int mHeight     = 0;
    public bool mIsLoadFinished = false;
    public SlidePanelSetting(int _width, int _height, int _index = -1)
    {
        this.mWidth  = _width;
        this.mHeight = _height;
        // Omitting the index stores -1, replacing the field's 0 initializer.
        this.mIndex  = _index;
    }
    // callback list
    public delegate IEnumerator OnLoad(SlidePanelObject a_panel);
    public delegate void        OnUnload(SlidePanelObject a_panel);
    public delegate void        OnLayout(SlidePanelObject a_panel, ScreenOrientation o);
    // callback setter
    public void             SetLoadCallback(OnLoad a_callback)       { this.mOnLoadCallback      = a_callback; }
    public void             SetUnloadCallback(OnUnload a_callback)   { this.mOnUnloadCallback    = a_callback; }
    public void             SetLayoutCallback(OnLayout a_callback)   { this.mOnSetLayoutCallback = a_callback; }
    /// <summary>
    /// Run as a coroutine on the panel, so loading may span several frames; when null, Load marks
    /// the setting finished immediately.
    /// </summary>
    public OnLoad           mOnLoadCallback      = null;
    public OnUnload         mOnUnloadCallback    = null;
    public OnLayout         mOnSetLayoutCallback = null;
}

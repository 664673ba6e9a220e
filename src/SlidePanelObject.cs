/*
 * Creates a child object holding a panel bound to a shared setting, and runs that setting's load
 * and unload callbacks. Make must run first so the setting is assigned; Unload tears down the
 * tracked children before the unload callback runs and the panel's own object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
public class SlidePanelObject : MonoBehaviour
{
    public int                                        mPanelIndex;
    public SlidePanelSetting                          mPanelSetting;
    public Dictionary<string, MonoBehaviour>          mChildren = new Dictionary<string, MonoBehaviour>();
    public GameObject                                 mParent;
    public static SlidePanelObject Make(SlidePanelSetting a_setting, int i, GameObject a_parent)
    {
        SlidePanelObject a_panel   = Util.CreateGameObject("SlidePanel" + i, a_parent).AddComponent<SlidePanelObject>();
        a_panel.mPanelIndex   = i;
        a_panel.mParent       = a_parent;
        a_panel.mPanelSetting = a_setting;
        return a_panel;
    }
    public void Load()
    {
        if(this.mPanelSetting.mOnLoadCallback != null)
        {
            this.mPanelSetting.mIsLoadFinished = false;
            StartCoroutine(this.mPanelSetting.mOnLoadCallback(this));
        }
        else
        {
            this.mPanelSetting.mIsLoadFinished = true;
        }
    }
    public void Unload()
    {
        // Keys are copied first because assigning null into the dictionary while enumerating its
        // live key collection would invalidate the enumerator.
        List<string> keys = new List<string>(this.mChildren.Keys);
        for(int i=0; i<keys.Count; i++)
        {
            Destroy(this.mChildren[keys[i]].gameObject);
            this.mChildren[keys[i]] = null;
        }
        this.mChildren.Clear();
        if(this.mPanelSetting.mOnUnloadCallback != null)
        {
            this.mPanelSetting.mOnUnloadCallback(this);
        }
        // Destroyed last so the unload callback still receives a live panel.
        Destroy(gameObject);
    }
}

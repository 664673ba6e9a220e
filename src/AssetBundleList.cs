/*
 * Indexes bundle records by name: AddABInfoData fills the dictionary, lookups return a record or
 * its asset list, and a scan collects the names of bundles that list a given scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zip;
using System.Linq;


public class AssetBundleList
{
    public AssetBundleList()
    {
        mDict = new Dictionary<string, AssetBundleInfo>();
    }

    public Dictionary<string, AssetBundleInfo> mDict { get; set; }

    public void AddABInfoData(AssetBundleInfo aData)
    {
        // Dictionary.Add throws on a duplicate name, so each bundle can be registered only once.
        this.mDict.Add(aData.AssetBundleName, aData);
    }

    public AssetBundleInfo GetAssetBundleInfo(string a_bundleName)
    {
        AssetBundleInfo info = null;
        if (this.mDict.ContainsKey(a_bundleName))
            info = this.mDict[a_bundleName];

        return info;
    }

	public List< string > GetResouecesFromAssetBundle( string a_bundleName )
	{
        AssetBundleInfo ab_info = null;
        // An unknown name yields null rather than an empty list, so callers must check before
        // iterating.
        if( mDict.TryGetValue( a_bundleName, out ab_info ) )
            return ab_info.AssetList;

	    return null;
	}

    public List<string> GetAssetBundleListFromScene(string a_scene)
    {
        List<string> ret = new List<string>();
        // The public setter can replace the dictionary with null; an empty list is returned then
        // instead of throwing.
        if (this.mDict == null)
            return ret;
        List<AssetBundleInfo> abInfos = new List<AssetBundleInfo>(this.mDict.Values);
        for (int i = 0; i < abInfos.Count; i++)
        {
            AssetBundleInfo abInfo = abInfos[i];
            if (abInfo.HasSceneName(a_scene) == false)
            {
               continue;
            }

            string abName = abInfo.AssetBundleName;
            // Keeps each bundle name once in the result.
            if (ret.Contains(abName) == false)
            {
                ret.Add(abName);
            }
        }
        return ret;
    }
}

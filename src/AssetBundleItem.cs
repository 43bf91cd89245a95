/*
 * Plain holder pairing a loaded AssetBundle with its bundle name and asset names.
 */
using UnityEngine;
using System.Collections.Generic; 

public class AssetbundleItem
{
    //번들명
    public string Name;

    //번들내의 에셋네임들
    public List<string> AssetNames;

    //에셋번들
    public AssetBundle AssetbunbleItem;
    
    public AssetbundleItem() 
	{		
	}
}

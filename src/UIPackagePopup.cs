using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Package shop with PackageItem rows per tab: tab 0 the packages, tab 1 the voice packs. Used by
/// both the package prefab and the package ad ("Fad") prefab.
/// </summary>
public class UIPackagePopup : HPopup
{
	// Package category shown on each tab.
	private static readonly string[] TAB_CATEGORIES = { "1", "2" };

	public static UIPackagePopup current = null;

	public PackageItem Item;
	public Transform List;

	private DataManager.AppData m_appData;
	private int m_nTabIndex = 0;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	/// <summary>
	/// Called right after Instantiate, before the push, so the popup opens on the given tab.
	/// </summary>
	public void OnBtnTab( int a_nTabIndex )
	{
		m_nTabIndex = a_nTabIndex;
		UpdateView();
	}

	/// <summary>
	/// Rebuilds the rows of the current tab, so bought or expired packages show their new state.
	/// </summary>
	public void UpdateView()
	{
		DestroyChildren( List );

		List<AppValues.PackageItem> ltPackageItems = m_appData.appValue.GetPackageItems( TAB_CATEGORIES[m_nTabIndex] );
		for( int i = 0; i < ltPackageItems.Count; i++ )
		{
			PackageItem objItem = Instantiate( Item );
			objItem.transform.SetParent( List );
			objItem.transform.localScale = Vector3.one;
			objItem.SetItem( ltPackageItems[i] );
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}

/*
 * Tip popup that fills an HPageView with one page per sprite name in m_strPageItems and builds the
 * pages at Start. The back button pops it from the SuperView stack.
 */
using UnityEngine;
using UnityEngine.UI;


using P31;
using P31.Wave;

public class UIPopupTip : HPopup
{

	// /////////////////////////////////////////////////////////////////////////
	// Member variables.
	// /////////////////////////////////////////////////////////////////////////

	public delegate void CallbackFuncBool( bool a_bOK );
	
	/// <summary>
	/// Set in Awake. OnDestroy clears it only while it still points to this instance.
	/// </summary>
	public static UIPopupTip current = null;

	public CallbackFuncBool Callback;

	public HPageView m_pageView;
	public string[] m_strPageItems;

	DataManager.AppData m_appData;

	// /////////////////////////////////////////////////////////////////////////
	// Functions.
	// /////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	// /////////////////////////////////////////////////////////////////////////
	void Start()
	{
		OnInit();
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnInit()
	{
		// Clearing first keeps pages from an earlier OnInit or a prefab from piling up ahead of
		// the new list.
		m_pageView.ltItemList.Clear();

		for( int i = 0 ; i < m_strPageItems.Length ; ++i )
		{
			// PrepareSprite is called for every name, and the returned item is added in array
			// order, so the page order matches m_strPageItems.
			ResManager.LoadSpriteItem lsi = ResManager.shared().PrepareSprite( m_strPageItems[i], null );
			m_pageView.ltItemList.Add( lsi );
		}

		m_pageView.InitPageView();

	}

	// /////////////////////////////////////////////////////////////////////////
	void UpdateView()
	{

	}


	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnBack()
	{
		SuperView.current.PopPopup( this );
	}

}

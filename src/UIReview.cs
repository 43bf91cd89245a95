using UnityEngine;

/// <summary>
/// Asks for a store review (scene promotion): OK opens the store page, both buttons close it.
/// </summary>
public class UIReview : HPopup
{
	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	public void OnBtnOK()
	{
		if( DataManager.bIsAndroid )
		{
			Application.OpenURL( m_appData.appValue.strMarketUrlAnd );
		}
		else if( DataManager.bIsIOS )
		{
			Application.OpenURL( m_appData.appValue.strMarketUrlIos );
		}
		SuperView.current.PopPopup( this );
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the ending illustration of EndingResItem. SuperView sets EndingResItem after Awake, so
/// the illustration is loaded in Start.
/// </summary>
public class UIPopupEnding : HPopup
{
	public static UIPopupEnding current = null;

	public Image Photo;

	public IllustItem EndingResItem = null;

	void Awake()
	{
		current = this;
		InitCanvas();
	}

	void Start()
	{
		ResManager.LoadSpriteItem lsi = ResManager.shared().LoadSprite( EndingResItem.strResName );
		if( lsi != null && lsi.sprite != null )
		{
			Photo.sprite = lsi.sprite;
			Photo.SetNativeSize();
		}
	}

	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}

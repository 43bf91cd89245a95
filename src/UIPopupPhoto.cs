/*
 * Popup that shows one sprite, named by LoadResName, at its native pixel size. The caller must set
 * LoadResName before Start. OnInit runs at Start and again each time the view becomes visible.
 */
using UnityEngine;
using UnityEngine.UI;


using P31;

public class UIPopupPhoto : HPopup
{

	// /////////////////////////////////////////////////////////////////////////
	// Member variables.
	// /////////////////////////////////////////////////////////////////////////

	public static UIPopupPhoto current = null;


	public Image Photo;

	/// <summary>
	/// Set by whoever opens the popup. An empty or unknown name makes OnInit close the popup.
	/// </summary>
	public string LoadResName = string.Empty;


	// /////////////////////////////////////////////////////////////////////////
	// Functions.
	// /////////////////////////////////////////////////////////////////////////

	void Awake()
	{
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

    public override void OnViewVisible()
    {
        OnInit();
    }

	// /////////////////////////////////////////////////////////////////////////
	void Update()
	{
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnInit()
	{
		ResManager.LoadSpriteItem lsi = ResManager.shared().LoadSprite( LoadResName );
		// A failed load closes the popup at once instead of leaving the previous or empty image on
		// screen.
		if( lsi == null || lsi.sprite == null )
		{
			OnBtnClose();
			return;
		}

		Photo.sprite = lsi.sprite;
		// Resizes the Image to the sprite's pixel dimensions, so the layout follows the photo.
		Photo.SetNativeSize();
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}

}

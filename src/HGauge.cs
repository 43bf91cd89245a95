/*
 * Fills a bar to CurrentGauge, clamped to 0..1, by cropping the gauge sprite and moving an
 * optional cursor to the fill edge. Update recrops only when the value differs from the last one
 * applied, so assigning CurrentGauge is enough.
 */
using UnityEngine;

public class HGauge : HSprite
{
    private Sprite m_sprCurGaugeSprite = null;
	public Sprite		SpriteGauge		= null;
	public GameObject	ObjectCursor	= null;

	public bool			IsInverse		= false;


	public bool			IsHorizontal	= true;
	public float		CurrentGauge	= 0.5f;
	/// <summary>
	/// Starts at -1 so the first Update always applies the value.
	/// </summary>
	private float		m_fCurrentGauge	= -1f;

	void Update ()
	{
		if(SpriteGauge != null && m_sprCurGaugeSprite != SpriteGauge)
		{
			m_sprCurGaugeSprite = SpriteGauge;
			SpriteRendererObject.sprite = SpriteGauge;
		}

		if(m_fCurrentGauge != CurrentGauge)
		{
			CurrentGauge = CurrentGauge < 0 ? 0 : CurrentGauge;
			CurrentGauge = CurrentGauge > 1 ? 1 : CurrentGauge;

			if(IsHorizontal)
			{
				base.Crop(new Rect(0, 0, CurrentGauge, 1), SpriteGauge, new Vector2(IsInverse == false ? 0f : 1f, 0.5f));
				
				if(ObjectCursor != null)
				{
					float fGauge = 0;
					// Pixel width over 100, an assumed 100 pixels per unit, times the fill; for
					// example, 200 pixels at 0.5 gives local x = 1, or -1 when inverse, at the
					// bar's left end.
					fGauge = SpriteGauge.texture.width / 100f * CurrentGauge * (IsInverse == false ? 1f : -1f);
					ObjectCursor.transform.localPosition = new Vector3(fGauge, ObjectCursor.transform.localPosition.y, ObjectCursor.transform.localPosition.z);
				}
			}

			else
			{
				// The vertical bar always fills from the bottom; IsInverse is used only in the
				// horizontal case.
				base.Crop(new Rect(0, 0, 1, CurrentGauge), SpriteGauge, new Vector2(0.5f, 0f));

				if(ObjectCursor != null)
				{
					float fGauge = 0;
					fGauge = SpriteGauge.texture.height / 100f * CurrentGauge;
					ObjectCursor.transform.localPosition = new Vector3(ObjectCursor.transform.localPosition.x, fGauge, ObjectCursor.transform.localPosition.z);
				}
			}


			m_fCurrentGauge = CurrentGauge;
		}
	}
}

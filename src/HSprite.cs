using UnityEngine;

/// <summary>
/// Sprite object that can show a cropped part of a sprite.
/// </summary>
public class HSprite : HObject
{
	/// <summary>
	/// The rect is a 0..1 fraction of the source texture; the cropped sprite gets the given pivot.
	/// For example, (0, 0, 0.5, 1) on a 200x20 texture shows its left 100x20 pixels.
	/// </summary>
	protected void Crop(Rect a_rcRate, Sprite a_sprSource, Vector2 a_vtPivot)
	{
		if (a_sprSource == null)
			return;

		Texture2D tex = a_sprSource.texture;
		Rect rc = new Rect(tex.width * a_rcRate.x, tex.height * a_rcRate.y, tex.width * a_rcRate.width, tex.height * a_rcRate.height);

		SpriteRendererObject.sprite = Sprite.Create(tex, rc, a_vtPivot);
	}
}

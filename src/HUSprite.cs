using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI image that switches between indexed sprites.
/// </summary>
public class HUSprite : MonoBehaviour
{
	public Image ImageTarget = null;
	public Sprite[] Sprites = null;

	public void SetSprite(int a_nIndex)
	{
		if (ImageTarget == null)
			ImageTarget = GetComponent<Image>();

		ImageTarget.sprite = Sprites[a_nIndex];
	}
}

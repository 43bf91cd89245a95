using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the image at ResourceUrl into the Image on its own object, through ResManager's sprite
/// loader (URLs are downloaded and cached there).
/// </summary>
public class ResLoader : MonoBehaviour
{
	public string[] ResourceUrl;

	public void LoadImage()
	{
		for (int i = 0; i < ResourceUrl.Length; i++)
		{
			ResManager.shared().LoadSpriteAsync(ResourceUrl[i], GetComponent<Image>());
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title card on UIGame's SceneInfo object: the episode text of the hero's scene, or the
/// side story's name. UIGame shows and hides the object.
/// </summary>
public class SceneInfoManager : MonoBehaviour
{
	public Text TextTitle;

	public void SetSceneInfo(int a_nHeroNo, int a_nSceneNo, bool a_bSubStory = false)
	{
		TextTitle.text = string.Empty;

		if(a_bSubStory == true)
		{
			SubStoryInfoItem[] subStoryItems = ResManager.shared().SubStoryInfoItems;
			for(int i = 0; i < subStoryItems.Length; i++)
			{
				if(subStoryItems[i].nResNo == a_nSceneNo)
				{
					TextTitle.text = subStoryItems[i].strName;
					break;
				}
			}
		}
		else
		{
			EpisodeTextItem[] episodeTextItems = ResManager.shared().EpisodeTextItems;
			for(int i = 0; i < episodeTextItems.Length; i++)
			{
				if(episodeTextItems[i].nHeroNo == a_nHeroNo && episodeTextItems[i].nEpisodeTextItemNo == a_nSceneNo)
				{
					TextTitle.text = episodeTextItems[i].strText;
					break;
				}
			}
		}
	}
}

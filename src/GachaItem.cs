/*
 * A gacha reward row. Title, comment, icon resource name and reward text are parsed from the
 * item's strExtra through HString.ParsingXml. The row counts how many of the linked shop items the
 * user owns to build the reward suffix and the badge. For sub-story items it enables the button to
 * open that story only when the first item is owned.
 */
using UnityEngine;
using UnityEngine.UI;
using P31RestKit;

public class GachaItem : MonoBehaviour 
{
    private AppValues.GachaSubDataItem m_selGachaSubDataItem;
    public Image Icon;
    public Text Title;
    public Text Comment;
    public Text Reward;
    public Image Badge;

    public void SetItem(AppValues.GachaSubDataItem a_item)
	{
		DataManager.AppData appData = DataManager.shared().appData;

        // 현재 아이템 데이터
        m_selGachaSubDataItem = a_item;

        // Extra파싱해서 아이템 리소스 타이틀이랑 코멘트 표시하기;
        Title.text = HString.ParsingXml(m_selGachaSubDataItem.strExtra, "title").ToString();
        Comment.text = HString.ParsingXml(m_selGachaSubDataItem.strExtra, "comment").ToString();

        // 리소스 네임 파싱해서 어떤 이미지 리소스인지 찾기 ( 예 : ANGEL.HEAD00001, ANGEL.A00111 )
        string resname = HString.ParsingXml(m_selGachaSubDataItem.strExtra, "resname").ToString();

        // 이미지 리소스 매니저 에게서 이미지 리스소 얻기(리소스네임파싱:resName)
		ResManager.LoadSpriteItem sprItem = ResManager.shared().LoadSprite(resname);
        if (sprItem != null && sprItem.sprite != null)
            Icon.sprite = sprItem.sprite;

		// 뱃지 처리
		bool isAllHaveItem = true;
		// With an empty nShopItemNos the loop never runs, so isAllHaveItem stays true and the
		// badge is shown.
		int nHaveCnt = 0;
		for(int i=0; i<m_selGachaSubDataItem.nShopItemNos.Length; i++) {
			if(appData.user.HasItem(m_selGachaSubDataItem.nShopItemNos[i]) == true) {
				nHaveCnt++;
			}
			else {
				isAllHaveItem = false;
			}
		}

        // 보상 표시
		Reward.text = HString.ParsingXml(m_selGachaSubDataItem.strExtra, "reward").ToString()+
					((m_selGachaSubDataItem.nShopItemNos.Length < 2) ? string.Empty : "("+nHaveCnt+"/"+(m_selGachaSubDataItem.nShopItemNos.Length)+")");

        // 보상 IDX에 맞는 서브스토리만 활성화
		if (m_selGachaSubDataItem.nShopItemNos.Length > 0 && m_selGachaSubDataItem.nShopItemNos[0] >= 11003 && m_selGachaSubDataItem.nShopItemNos[0] <= 11033) {
			if(appData.user.HasItem(m_selGachaSubDataItem.nShopItemNos[0])) {
				gameObject.GetComponent<Button>().interactable = true;
				// Old listeners are removed first so that repeated SetItem calls on the same row
				// do not stack click handlers.
				gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
				gameObject.GetComponent<Button>().onClick.AddListener( 
					()=> 
					{
						// UIGacha is looked up by its clone name when the button is clicked, not
						// when the row is set.
						GameObject.Find("UIGacha(Clone)").GetComponent<UIGacha>().ShowSubStory(m_selGachaSubDataItem.nShopItemNos[0]);
					}
				);
			}
			else {
				gameObject.GetComponent<Button>().interactable = false;
			}
		}

		Badge.gameObject.SetActive(isAllHaveItem);
    }
}

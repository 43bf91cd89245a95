/*
 * Runs an endless horizontal hero carousel: HERO_COUNT item copies sit 480 units apart inside
 * Scroll. As Scroll moves, Update works out the centred index and, for each index crossed, moves
 * the farthest item to the opposite end. currentIndex can go negative or past the hero count;
 * SetIconScale and PlayAnimation fold it into a 1-based hero number, which picks the selected
 * sprite and scale. After a drag ends, that number is passed to UISelectHero.SetHero and Scroll
 * snaps to the slot. SetLeftPos and SetRightPos let UISelectHero move the strip by one slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIShop : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private GameObject[] Items;
    public GameObject Item;
    public Sprite[] SelectedSprites;
    public Sprite[] NotSelectedSprites;

    public GameObject Scroll;
    bool isOnDrag;
    int currentIndex;
    /// <summary>
    /// One item is created per hero; the index math assumes every item keeps the ItemLenght
    /// spacing.
    /// </summary>
    int maxObject = DataManager.HERO_COUNT;

    float ItemLenght = 480.0f;
    public GameObject Preview;

    private DataManager.AppData m_appData = null;

    private ResManager.LoadSpriteItem originalItem;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        SetShop();
    }

    /// <summary>
    /// when click leftbutton or rightbutton
    /// </summary>

    public void SetLeftPos()
    {
        // Moving the strip right by one item width brings the item on the left into the centre;
        // Update then sees the index change and recycles items.
        RectTransform rect = Scroll.GetComponent<RectTransform>();
        rect.localPosition = rect.localPosition + new Vector3(ItemLenght, 0, 0);
    }
    public void SetRightPos()
    {
        RectTransform rect = Scroll.GetComponent<RectTransform>();
        rect.localPosition = rect.localPosition - new Vector3(ItemLenght, 0, 0);
    }

    void Update()
    {
        // The centred index is the scroll offset rounded to the nearest slot and negated. With
        // ItemLenght 480, x = -500 gives (int)(-740/480) = -1, so index 1, and x = -200 gives 0. x
        // = 300 uses the positive branch, (int)(540/480) = 1, so index -1.
        int _currentIndex = (int)((Scroll.GetComponent<RectTransform>().localPosition.x - (ItemLenght / 2.0f)) / ItemLenght);
        if (Scroll.GetComponent<RectTransform>().localPosition.x > 0)
        {
            _currentIndex = (int)((Scroll.GetComponent<RectTransform>().localPosition.x + (ItemLenght / 2.0f)) / ItemLenght);
        }
        _currentIndex *= -1;

        if (_currentIndex != currentIndex)
        {
            // Moves one item for each index passed, so a jump of several items in one frame
            // recycles as many items.
            if (_currentIndex - currentIndex > 0)
            {
                for (int n = currentIndex; n < _currentIndex; n++)
                    SetRightPosition();
            }
            else if (_currentIndex - currentIndex < 0)
            {
                for (int n = _currentIndex; n < currentIndex; n++)
                    SetLeftPosition();
			}

			currentIndex = _currentIndex;
			PlayAnimation();
		}

        
    }

    void SetLeftPosition()
    {
        int nRightmostIndex = 0;
        // Finds the item with the largest x and moves it left by the width of the whole set, so it
        // lands just before the leftmost item.
        for (int i = 1; i < Items.Length; i++)
        {
            if (Items[nRightmostIndex].transform.localPosition.x < Items[i].transform.localPosition.x)
            {
                nRightmostIndex = i;
            }
        }
        Items[nRightmostIndex].transform.localPosition = new Vector2(Items[nRightmostIndex].transform.localPosition.x - (ItemLenght * Items.Length), 0);
    }

    void SetRightPosition()
    {
        int nLeftmostIndex = 0;
        for (int i = 1; i < Items.Length; i++)
        {
            if (Items[nLeftmostIndex].transform.localPosition.x > Items[i].transform.localPosition.x)
            {
                nLeftmostIndex = i;
            }
        }
        Items[nLeftmostIndex].transform.localPosition = new Vector2(Items[nLeftmostIndex].transform.localPosition.x + (ItemLenght * Items.Length), 0);
    }


    /// <summary>
    /// Maps currentIndex to a 1-based hero number with wraparound. With maxObject 5, index -1 gives
    /// 5 - 1 = 4, then 5; index -5 gives 5, which resets to 0, then 1; index 7 gives 3.
    /// </summary>
    void SetIconScale()
    {
        int nHeroNo = 0;
        if (currentIndex < 0)
        {
            nHeroNo = maxObject - (Mathf.Abs(currentIndex) % maxObject);  // 음수일떄 %연산
            if (nHeroNo == maxObject)
            {
                nHeroNo = 0;
            }
            nHeroNo++;
        }
        else
        {
            nHeroNo = (currentIndex % maxObject) + 1;            
        }
        // Needs an object named UISelectHero(Clone) in the scene; Find returns null when there is
        // none.
        GameObject.Find("UISelectHero(Clone)").GetComponent<UISelectHero>().SetHero(nHeroNo);

        // Snaps the strip so the centred slot sits exactly at x = -currentIndex * 480.
        Scroll.transform.localPosition = new Vector2(-currentIndex * ItemLenght, 0);
    }


    public void SetShop()
    {
        Items = new GameObject[maxObject];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = GameObject.Instantiate(Item);
            Items[i].name = "ShopItem_" + (i + 1);
            Items[i].transform.SetParent(Scroll.transform);
            Items[i].transform.localScale = Vector3.one;

            // All but the last two items go right from 0, and the last two go left. With 5 items
            // the positions are 0, 480, 960, -960 and -480, so item 1 is centred with neighbours
            // on both sides.
            if (i < Items.Length - 2)
                Items[i].transform.localPosition = new Vector2(ItemLenght * i, 0);
            else
                Items[i].transform.localPosition = new Vector2(-ItemLenght * (Items.Length-i), 0);

            // Item 1 starts selected at full scale; the rest start at 0.8.
            if (i == 0)
            {
                Items[i].transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[i];
            }
            else
            {
                Items[i].transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[i];
            }
        }
    }

    void PlayAnimation()
    {
        int nHeroNo = 0;
        if (currentIndex < 0)
        {
            nHeroNo = maxObject - (Mathf.Abs(currentIndex) % maxObject);
            if (nHeroNo == maxObject)
            {
                nHeroNo = 0;
            }
            nHeroNo++;
        }
        else
        {
            nHeroNo = (currentIndex % maxObject) + 1;
        }

        for (int i = 0; i < Items.Length; i++)
        {
            // The scale checks stop an item that is already at its target scale from restarting
            // its animation.
            if (i == nHeroNo - 1 && Items[i].transform.GetChild(0).localScale != new Vector3(1f, 1f, 1f))
            {
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(0.8f, 0.8f, 1, 0.1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[i];
            }
            else if (Items[i].transform.GetChild(0).localScale != new Vector3(0.8f, 0.8f, 1f))
            {
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(1f, 1f, 0.8f, 0.1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[i];
            }
        }
        Debug.Log("currentIndex : " + currentIndex);
    }

    private void PreviewItem(int a_index)
    {

        // C# % keeps the sign, so a negative remainder is lifted into 0 to maxObject-1 before it
        // is compared with the 1-based a_index.
        int _current = currentIndex % maxObject;
        _current = _current + ((_current < 0) ? maxObject : 0);

        if (a_index - 1 != _current) return;

        GameObject.Find("UISelectHero(Clone)").SendMessage("SelectHero");
    }
    private void UnPreviewItem()
    {
    }

public void OnDrag(PointerEventData eventData)
    {
        isOnDrag = true;        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Selection and snapping happen only when a drag ends; OnDrag just sets isOnDrag.
        SetIconScale();
    }



}

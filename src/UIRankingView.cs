/*
 * Shows a rank screen: SetRank picks a title sprite and a block of slot sprites for a 1-based
 * rank, and closing pops the view, first showing a notice when the rank is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankingView : HView
{
    public static UIRankingView current = null;

    public Image Title;
    public Image[] Ranks;

    public Sprite[] rankSprites;
    public Sprite[] titleSprites;

    int now_num = 0;
    public GameObject[] Btns;


    void Start()
    {
        current = this;

        InitCanvas();
    }

    public override bool OnBtnEscape()
    {
        CloseBtn();
        return false;
    }

    void Update()
    {
    }

    /// <summary>
    /// For num 2 with three Ranks images, Title uses rankSprites[1] and the slots use
    /// titleSprites[3] to [5]; num below 1 or past the arrays throws.
    /// </summary>
    public void SetRank(int num)
    {
        now_num = num;
        Title.sprite = rankSprites[num-1];

        for (int i=0;i<Ranks.Length;i++)
        {
            Ranks[i].sprite = titleSprites[Ranks.Length * (num - 1) + i];
        }
    }      

    public void ShowBoard()
    {
        SuperView.current.PushThreadView(-1);
    }

    public void CloseBtn()
    {
        if(now_num == 1)
        {
            SuperView.current.PushPopupAlert("팬 게시판은 앨범에서 다시 볼수 있습니다.", null, Language.GetString("POPUP_OK"), string.Empty, null);
        }
        SuperView.current.PopView();
    }
}

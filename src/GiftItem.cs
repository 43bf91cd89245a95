// 선물 정보 담는 꾸러미
public class GiftItem
{
    public int GiftID;
    public string strSender;
    public string strMessage;
    /// <summary>
    /// The end time stays a raw string; nothing here parses it.
    /// </summary>
    public string EndTime;
    public int RewardNo;
    public string RewardType;
    public string RewardData;
    public string RewardExtra;
}

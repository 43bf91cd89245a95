/// <summary>
/// One messenger message: who sent it, to whom, its text and type (MessageItem.LoadMSG fills it,
/// ServerData.SetNewMessages sends it).
/// </summary>
public class KaTalkMessage
{
	public int		SendIndex;
	public int		RecIndex;
	public string	message = string.Empty;
	public string	strName = string.Empty;
	public int		num;
	public string	time = string.Empty;
	public int		messageType;
	public string	url = string.Empty;
}

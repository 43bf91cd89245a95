/*
 * Holds the header of one message thread. LoadMSG rebuilds the thread's messages from a tagged
 * string saved under a key for that thread.
 */
using System.Collections.Generic;
using System.Text;

//모든 메시지의 시작 지점을 담당한다.
public class MessageItem
{
	public int	msgNo;
	public int  msgSender;// 0 히어로 1 유저
	public string   msgName;
	public string 	msgCond;
	public int 		msgVer;
	public string 	msgComment;
	public string 	msgIconUrl;
	public bool		msgisHas;
	public bool		isActive;
	public List<KaTalkMessage> messages;//데이터
	
	public static List<KaTalkMessage> LoadMSG(int a_num)
	{
		// The key is "MSG_" plus the number, so 5 gives MSG_5. A missing key yields an empty
		// string to parse.
		HString data = new HString (DataManager.GetString("MSG_" + a_num, string.Empty));
		List<KaTalkMessage> result = new List<KaTalkMessage> ();
		List<HString> messageNodes = data.ParsingXmlAllNodes("message", 0, -1);
		for (int i = 0; i < messageNodes.Count; i++) 
		{
			HString node = messageNodes[i];
			// Each message node supplies the sender index, text, number, send time and type;
			// strName is left empty.
			result.Add(new KaTalkMessage()
			           {
				SendIndex = node.ParsingXml("SendUserNo", 0, -1, string.Empty).ToAtoi(),
				message = node.ParsingXml("Data", 0, -1, string.Empty).ToString(),
				strName = string.Empty,
				num = node.ParsingXml("MessageNo", 0, -1, string.Empty).ToAtoi(),
				time = node.ParsingXml("SendDt", 0, -1, string.Empty).ToString(),
				messageType = node.ParsingXml("Type", 0, -1, string.Empty).ToAtoi()
			});
		}
		
		return result;
	}
}

/// <summary>
/// One story line as StoryManager.LoadStory reads it; lines are linked in file order through
/// nextLine and beforeLine. Numbers of -1 mean none.
/// </summary>
public class StorydataItem
{
	public int		nScene;
	public int		nLineNum;
	public int		nTalkType;									// 0: 대사, 그 외: 선택지
	public int		nBG = -1;
	public int[]	nFace;
	public int[]	nPose;
	public int[]	nActor;
	public int		nDiologActor = -1;
	public int		nDiologFace = -1;
	public string	strName = string.Empty;
	public string	strDialog = string.Empty;
	public int		nBgmNum = -1;
	public int		nEffectNum = -1;
	public int		nNextDialog = -1;
	public string	strDevComment = string.Empty;
	public string[]	strSelect;
	public int[]	nSelectPoint;
	public int[]	nSelectGotoLine;
	public string	strVoiceName = string.Empty;
	public int		nIilluNum = -1;

	public StorydataItem nextLine;
	public StorydataItem beforeLine;
}

/// <summary>
/// Button index a popup reports to its callback; 0 is OK, as with the alert popup.
/// </summary>
public enum BtnIndexes
{
	BtnOK = 0,
	BtnClose,
}

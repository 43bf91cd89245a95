/// <summary>
/// The same alert popup as UIPopupAlert, under the name SuperView's second alert prefab uses.
/// </summary>
public class UIPopupAlert2 : UIPopupAlert
{
}

/// <summary>
/// A screen on HSuperView's popup stack, above all views.
/// </summary>
public class HPopup : HView
{
}

/// <summary>
/// The date picker's columns, in slot order.
/// </summary>
public enum DateTypes
{
	Year = 0,
	Month,
	Day,
}

using UnityEngine;

//Standing IMG Position
public class StandingData
{
	/// <summary>
	/// Read from the "D" field of the sprite position text, e.g. "x=1.5,y=-2".
	/// </summary>
	public Vector2 Position;
	public int Order;
}

/*
 * Sets the attached camera's orthographic size every frame to DefaultSize times the static Scale
 * shared by all instances.
 */
using UnityEngine;

public class HCamera : MonoBehaviour
{
	public static float Scale		= 1f;
	public static float DefaultSize	= 4f;
	
	void Update ()
	{
      GetComponent<Camera>().orthographicSize = DefaultSize * Scale;


    }
	
	public void SetCameraSize(float a_fSize)
	{
		Scale = a_fSize / DefaultSize;
	}
}

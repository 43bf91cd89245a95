// Stand-in for the Unity engine's built-in scene components: Camera, Canvas, Renderer, SpriteRenderer,
// ParticleSystem, Animator, AudioSource. Plain data; nothing is drawn or played (an Animator's Play puts its
// object where the clip ends).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The scene's camera; scenes are not written, so a placeholder "Main Camera" is made when there is none.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandIn.s_ltObjects)
				{
					if (go.isLive && go.activeInHierarchy)
					{
						foreach (Component comp in go.m_ltComponents)
						{
							if (comp is Camera && ((Camera)comp).enabled)
								return (Camera)comp;
						}
					}
				}
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		// Screen space equals world space here (no projection).
		public Vector3 WorldToScreenPoint(Vector3 a_vtPos) { return a_vtPos; }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component { }

	public class Animator : Behaviour
	{
		// The controller's clips by state name: the local position each leaves its object at (the scene sets them).
		public Dictionary<string, Vector3> clipEnds = new Dictionary<string, Vector3>();

		public void Play(string a_strStateName)
		{
			Vector3 vtEnd;
			if (clipEnds.TryGetValue(a_strStateName, out vtEnd))
				transform.localPosition = vtEnd;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool m_bPlaying;

		public bool isPlaying { get { return m_bPlaying; } }

		public void Play() { m_bPlaying = clip != null; }
		public void Stop() { m_bPlaying = false; }
		public void Pause() { m_bPlaying = false; }
		public void UnPause() { m_bPlaying = clip != null; }

		public static void PlayClipAtPoint(AudioClip a_clip, Vector3 a_vtPos, float a_fVolume) { }
	}
}

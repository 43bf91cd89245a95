/*
 * Turns mouse or touch input into button events for a sprite. Each late update it rebuilds a
 * screen-space touch polygon when none exists or the transform has moved or rescaled. It then
 * tests the pointer against that polygon and runs a small state machine in which m_bButtonDown
 * links a press that began to later held, release-inside and long-press callbacks. The static
 * HUIBUTTON_CHECK_MOUSE chooses the mouse path or the touch path for every button at once.
 * IsButtonSelected and IsButtonDown are polling queries that rebuild the same cached polygon, and
 * SpriteImages index 0 is the idle image while index 1 is the pressed or toggled-on image.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HButton : HObject
{
	/// <summary>
	/// Shared by all buttons: when true only mouse button 0 is read and touches are ignored, and
	/// when false only Input touches are read.
	/// </summary>
	public static bool HUIBUTTON_CHECK_MOUSE = true;

	public Color SpriteColor = new Color(1, 1, 1, 1);

	/// <summary>
	/// In toggle mode a release inside flips m_bButtonToggleActive, and the sprite stays on index 1
	/// while that flag is set.
	/// </summary>
	public bool BUTTON_MODE_TOGGLE = false;
	public bool ApplyUseSpriteColor = false;
	/// <summary>
	/// Offsets scaled by lossyScale and added to the object's screen position; an empty array
	/// selects the scaled sprite-size rectangle instead. Its Length is read on every rebuild, so it
	/// needs to be assigned, even if empty.
	/// </summary>
	public Vector2[] VectorTouchArea = null;
	/// <summary>
	/// When false, offsets are measured from the sprite's lower-left corner: half the scaled
	/// texture size is subtracted. For example, a 100x50 texture at scale 1 moves offset (0,0) to
	/// the screen position minus (50,25).
	/// </summary>
	public bool VectorTouchAreaFromCenter = false;
	/// <summary>
	/// The points written here are value copies taken before the rotation step, so they never
	/// include the z rotation applied to m_plTouchArea.
	/// </summary>
	public Vector2[] VectorCurTouchArea = null;

	public const int BUTTON_CHECK_TYPE_TOUCH_DOWN = 0;
	public const int BUTTON_CHECK_TYPE_TOUCH = 1;
	public const int BUTTON_CHECK_TYPE_TOUCH_UP_INSIDE = 2;
	public const int BUTTON_CHECK_TYPE_LONG_TOUCH = 3;

	private CallbackFunc m_cbOnTouchDown = null;
	private CallbackFunc m_cbOnTouch = null;
	private CallbackFunc m_cbOnTouchUpInside = null;
	private CallbackFunc m_cbOnLongTouch = null;
	/// <summary>
	/// Called when a release, or a held press, is seen while the pointer is outside the touch area.
	/// </summary>
	private CallbackFunc m_cbOnActiveEnd = null;
	/// <summary>
	/// Called whenever an armed press ends, inside or outside the area, and also when event
	/// checking is switched off or the button is inactive or paused.
	/// </summary>
	private CallbackFunc m_cbOnTouchUp = null;

	/// <summary>
	/// Each of these receives m_objCallbackArgument. When both a plain and an Arg callback are set,
	/// both fire, except for long touch.
	/// </summary>
	private CallbackFuncArg m_cbOnTouchDownArg = null;
	private CallbackFuncArg m_cbOnTouchArg = null;
	private CallbackFuncArg m_cbOnTouchUpInsideArg = null;
	private CallbackFuncArg m_cbOnLongTouchArg = null;

	/// <summary>
	/// A polygon with fewer than 2 points forces a rebuild on the next check; UpdateTouchRect
	/// relies on this.
	/// </summary>
	private HPolygon m_plTouchArea = new HPolygon();

	/// <summary>
	/// Seconds a press must be held inside the area before the long-touch callback fires.
	/// </summary>
	private float	m_fLongTouchRecTime	= 2.5f;

	/// <summary>
	/// Allows only one long-touch callback per press; it is re-armed on each accepted touch down.
	/// </summary>
	private bool m_bLongTouchReady = true;

	private bool m_bPlayButtonSound = true;

	private bool m_bCheckButtonEvent = true;

	/// <summary>
	/// When false, a press starting anywhere arms m_bButtonDown, so releasing inside still counts
	/// as up-inside.
	/// </summary>
	private bool m_bCheckOnlyTouchDownInsideEvent = true;

	/// <summary>
	/// When false, onLateUpdate keeps whatever polygon is present, for example one given by
	/// SetTouchRect; the two polling queries still rebuild it.
	/// </summary>
	private bool m_bTouchPolygonAutoUpdate = true;

	/// <summary>
	/// fingerId of the touch that began inside, or -1 when none is tracked; used as a filter only
	/// when m_bCheckFingerID is set.
	/// </summary>
	private int m_nCurFingerIndex = -1;

	/// <summary>
	/// Cache keys for the polygon. A rebuild happens when either one differs from the transform.
	/// </summary>
	private Vector3 m_vtLastPos = Vector3.zero;
	private Vector3 m_vtLastScale = new Vector3(1, 1, 1);


	private	bool			m_bButtonToggleActive		= false;
	
	private	bool			m_bCheckFingerID			= false;

	/// <summary>
	/// Armed by an accepted down and cleared by an up. Held and up-inside callbacks require it, and
	/// its clearing fires m_cbOnTouchUp.
	/// </summary>
	private bool m_bButtonDown = false;
	
	/// <summary>
	/// Minimum seconds between repeated hold callbacks. On down the counter is set to this value,
	/// so the first held frame fires at once. With 0.2, it then fires again after about 0.2 s of
	/// deltaTime.
	/// </summary>
	private	float			m_fTouchingDelay			= 0f;
	private	float			m_fCurTouchingDelay			= 0f;
	private	float			m_fLongTouchDeltaTime		= 0f;

	private AudioClip m_audioButtonSound = null;

	/// <summary>
	/// Gives every active child Canvas the main camera as its world camera.
	/// </summary>
	public void InitCanvas()
	{
		Canvas[] list = base.GetComponentsInChildren<Canvas>();
		for (int i = 0; i < list.Length; i++)
		{
			list[i].worldCamera = Camera.main;
		}
	}

	public void SetCheckOnlyTouchDownInsideEvent(bool a_bCheck)
	{
		m_bCheckOnlyTouchDownInsideEvent = a_bCheck;
	}


	public void SetCheckButtonEvent(bool a_bCheck)
	{
		m_bCheckButtonEvent = a_bCheck;
	}

	/// <summary>
	/// True while mouse button 0 is held over the area. In touch mode it is true when a Moved or
	/// Stationary touch is inside; a touch in its Began frame does not count.
	/// </summary>
	public bool IsButtonSelected()
	{
		if (gameObject.activeSelf == false)
			return false;

		// Rebuilds when the polygon is empty or the transform changed since the last build;
		// otherwise the cached screen polygon is reused.
		if (m_plTouchArea.size() < 2 || m_vtLastScale != base.transform.lossyScale || m_vtLastPos != this.transform.position)
		{
			// The object's x and y are projected with z forced to 0.
			Vector2 vtScreenPos = Camera.main.WorldToScreenPoint(new Vector3(base.transform.position.x, base.transform.position.y, 0));

			if (VectorTouchArea.Length > 0)
			{
				m_plTouchArea.clear();

				VectorCurTouchArea = new Vector2[VectorTouchArea.Length];


				for (int i = 0; i < VectorTouchArea.Length; i++)
				{
					// Scales first, then translates. Offset (10,20) at scale 2 with screen
					// position (300,200) gives (320,240) before any corner adjustment.
					Vector2 vtTemp = new Vector2(this.transform.lossyScale.x * VectorTouchArea[i].x, this.transform.lossyScale.y * VectorTouchArea[i].y);
					vtTemp.x += vtScreenPos.x;
					vtTemp.y += vtScreenPos.y;

					if (VectorTouchAreaFromCenter == false)
					{
						Vector3 vtSize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);
						vtTemp.x -= vtSize.x / 2;
						vtTemp.y -= vtSize.y / 2;
					}

					m_plTouchArea.addPoint(vtTemp.x, vtTemp.y);
					
					VectorCurTouchArea[i] = vtTemp;
				}
			}

			else
			{
				// The scaled texture size is also multiplied by the screen scale and divided by
				// HCamera.Scale. A 64-pixel texture with both scales at 1 and a camera Scale of 2
				// gives a 32-pixel square, centred on the screen point.
				Vector3 vtsize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);

				Rect rc = new Rect(vtScreenPos.x, vtScreenPos.y, vtsize.x, vtsize.y);
				rc.width *= (HScreen.GetScaleX() / HCamera.Scale);
				rc.height *= (HScreen.GetScaleY() / HCamera.Scale);
				rc.x -= (rc.width / 2);
				rc.y -= (rc.height / 2);

				m_plTouchArea.clear();
				// Corners are added bottom-left, bottom-right, top-right, top-left, in screen
				// coordinates where y grows upward.
				m_plTouchArea.addPoint(rc.x, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
				m_plTouchArea.addPoint(rc.x, rc.y + rc.height);

				VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
				for (int i = 0; i < m_plTouchArea.size(); i++)
				{
					VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
				}
			}

			// Runs for both branches, turning the area around the screen point. Compares the
			// quaternion's z component, not the angle; this is nonzero exactly when there is some
			// z rotation.
			if (this.transform.rotation.z != 0)
			{
				m_plTouchArea.Rotate(vtScreenPos, this.transform.rotation.eulerAngles.z);
			}

			// Stored only after a rebuild, so an unchanged transform skips the work on later
			// calls.
			m_vtLastScale = this.transform.lossyScale;
			m_vtLastPos = this.transform.position;
		}

		bool bTouch = false;
		if(HUIBUTTON_CHECK_MOUSE)
		{
			bool bMouseClickDown = Input.GetMouseButton(0);
			
			if (bMouseClickDown)
			{
				Vector2[] position = null;
				position = new Vector2[1];
				position[0].x = Input.mousePosition.x;
				position[0].y = Input.mousePosition.y;

				bTouch = false;
				for (int i = 0; i < position.Length; i++)
				{
					if (m_plTouchArea.IsContain(position[i]))
					{
						bTouch = true;
						break;
					}
				}
			}
		}

		else if (Input.touchCount > 0)
		{
			for (int n = 0; n < Input.touchCount; ++n)
			{
				Touch ti = Input.GetTouch(n);

				if (ti.phase.Equals(TouchPhase.Moved) || ti.phase.Equals(TouchPhase.Stationary))
				{
					Vector2 position;
					position = new Vector2();
					position.x = ti.position.x;
					position.y = ti.position.y;
				
					if (m_plTouchArea.IsContain(position))
					{
						bTouch = true;
					}
					
					if (bTouch)
					{
						break;
					}
				}
			}
		}
		
		return bTouch;
	}


	/// <summary>
	/// True only on the frame a press starts inside the area: a mouse-down with the cursor inside,
	/// or a touch in its Began phase inside.
	/// </summary>
	public bool IsButtonDown()
	{
		if (gameObject.activeSelf == false)
			return false;

		if (m_plTouchArea.size() < 2 || m_vtLastScale != base.transform.lossyScale || m_vtLastPos != this.transform.position)
		{
			Vector2 vtScreenPos = Camera.main.WorldToScreenPoint(new Vector3(base.transform.position.x, base.transform.position.y, 0));

			if (VectorTouchArea.Length > 0)
			{
				m_plTouchArea.clear();

				VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
				for (int i = 0; i < VectorTouchArea.Length; i++)
				{
					Vector2 vtTemp = new Vector2(this.transform.lossyScale.x * VectorTouchArea[i].x, this.transform.lossyScale.y * VectorTouchArea[i].y);
					vtTemp.x += vtScreenPos.x;
					vtTemp.y += vtScreenPos.y;

					if (VectorTouchAreaFromCenter == false)
					{
						Vector3 vtSize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);
						vtTemp.x -= vtSize.x / 2;
						vtTemp.y -= vtSize.y / 2;
					}

					m_plTouchArea.addPoint(vtTemp.x, vtTemp.y);
					
					VectorCurTouchArea[i] = vtTemp;
				}
			}
			
			else
			{
				Vector3 vtsize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);

				Rect rc = new Rect(vtScreenPos.x, vtScreenPos.y, vtsize.x, vtsize.y);
				rc.width *= (HScreen.GetScaleX() / HCamera.Scale);
				rc.height *= (HScreen.GetScaleY() / HCamera.Scale);
				rc.x -= (rc.width / 2);
				rc.y -= (rc.height / 2);

				m_plTouchArea.clear();
				m_plTouchArea.addPoint(rc.x, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
				m_plTouchArea.addPoint(rc.x, rc.y + rc.height);

				VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
				for (int i = 0; i < m_plTouchArea.size(); i++)
				{
					VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
				}
			}

			if (this.transform.rotation.z != 0)
			{
				m_plTouchArea.Rotate(vtScreenPos, this.transform.rotation.eulerAngles.z);
			}

			m_vtLastScale = this.transform.lossyScale;
			m_vtLastPos = this.transform.position;
		}
		
		bool bTouch = false;
		bool bTouchDown = false;
		if(HUIBUTTON_CHECK_MOUSE)
		{
			bTouchDown = Input.GetMouseButtonDown(0);
			
			Vector2[] position = null;
			position = new Vector2[1];
			position[0].x = Input.mousePosition.x;
			position[0].y = Input.mousePosition.y;
			
			bTouch = false;
			for (int i = 0; i < position.Length; i++)
			{
				if (m_plTouchArea.IsContain(position[i]))
				{
					bTouch = true;
					break;
				}
			}
		}
		
		else if (Input.touchCount > 0)
		{
			for (int n = 0; n < Input.touchCount; ++n)
			{
				Touch ti = Input.GetTouch(n);
				
				Vector2 position;
				position = new Vector2();
				position.x = ti.position.x;
				position.y = ti.position.y;
				
				// In touch mode, only a touch that begins inside the area this frame counts as the
				// down event; a finger beginning elsewhere does not.
				if (ti.phase.Equals(TouchPhase.Began) && m_plTouchArea.IsContain(position))
				{
					bTouchDown = true;
				}
				
				if (m_plTouchArea.IsContain(position))
				{
					bTouch = true;
				}
				
				// Stops at the first touch that qualifies; bTouch from earlier touches is kept.
				if (bTouchDown)
				{
					break;
				}
			}
		}
		
		if (bTouchDown && bTouch)
		{
			return true;
		}
		
		return false;
	}
	

	
	public void SetButtonSoundOn(bool a_bOn)
	{
		m_bPlayButtonSound = a_bOn;
	}


	public void SetCheckFingerID(bool a_bCheck)
	{
		m_bCheckFingerID = a_bCheck;
	}

	public void SetActiveEndFunc(CallbackFunc a_cbOnActiveEnd)
	{
		m_cbOnActiveEnd = a_cbOnActiveEnd;
	}
	public void SetTouchUpFunc(CallbackFunc a_cbOnTouchUp)
	{
		m_cbOnTouchUp = a_cbOnTouchUp;
	}

	public void SetCallbackFunc(CallbackFunc a_cbTouchDown, CallbackFunc a_cbTouch, CallbackFunc a_cbTouchUpInside, CallbackFunc a_cbOnLongTouch)
	{
		m_cbOnTouchDown = a_cbTouchDown;
		m_cbOnTouch = a_cbTouch;
		m_cbOnTouchUpInside = a_cbTouchUpInside;
		m_cbOnLongTouch = a_cbOnLongTouch;
	}

	public void SetCallbackFunc(CallbackFuncArg a_cbTouchDown, CallbackFuncArg a_cbTouch, CallbackFuncArg a_cbTouchUpInside, CallbackFuncArg a_cbOnLongTouch)
	{
		m_cbOnTouchDownArg = a_cbTouchDown;
		m_cbOnTouchArg = a_cbTouch;
		m_cbOnTouchUpInsideArg = a_cbTouchUpInside;
		m_cbOnLongTouchArg = a_cbOnLongTouch;
	}
	
	public void SetLongTouchRecTime(float a_fTime)
	{
		m_fLongTouchRecTime = a_fTime;
	}
	
	public void SetTouchingDelay(float a_fDelay)
	{
		m_fTouchingDelay = a_fDelay;
	}
	
	public void SetButtonToggleMode(bool a_bToggleMode)
	{
		BUTTON_MODE_TOGGLE = a_bToggleMode;
	}
	
	public void SetButtonToggleActive(bool a_bActive)
	{
		m_bButtonToggleActive = a_bActive;
	}
	
	public bool GetButtonToggleActive()
	{
		return m_bButtonToggleActive;
	}


	/// <summary>
	/// Empties the polygon so that the next check rebuilds it from the transform.
	/// </summary>
	public void UpdateTouchRect()
	{
		m_plTouchArea.clear();
	}

	/// <summary>
	/// Sets a screen-space rectangle. It stays until the transform moves or rescales; onLateUpdate
	/// then replaces it only while auto-update is on.
	/// </summary>
	public void SetTouchRect(Rect a_rcRect)
	{
		m_plTouchArea.clear();

		m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y);
		m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y);
		m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y + a_rcRect.height);
		m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y + a_rcRect.height);


	}

	public HPolygon GetTouchPolygon()
	{
		return m_plTouchArea;
	}

	public void SetTouchPolygonAutoUpdate(bool a_bUpdate)
	{
		m_bTouchPolygonAutoUpdate = a_bUpdate;
	}

	/// <summary>
	/// Loads the default clip lazily and then plays it at the origin with 0.15 passed; nothing
	/// plays if no clip is available.
	/// </summary>
	protected void PlayButtonSound()
	{
		if (m_audioButtonSound == null)
		{
			m_audioButtonSound = DataManager.GetDefaultButtonSound();
		}
		if (m_audioButtonSound != null)
		{
			HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0, 0, 0), 0.15f);
		}
	}
	
	/// <summary>
	/// Per-frame order: handle disabled checking, handle the inactive or paused state, refresh the
	/// polygon, read input into four flags, then handle down, up and held events and set the
	/// sprite. Held handling runs in the same frame as a down.
	/// </summary>
	protected override void onLateUpdate()
	{
		// With checking off, an armed press is ended with m_cbOnTouchUp, and the press and finger
		// tracking are reset.
		if (!m_bCheckButtonEvent)
		{
			if ((m_bButtonDown) && (m_cbOnTouchUp != null))
				m_cbOnTouchUp();
			m_bButtonDown = false;
			m_nCurFingerIndex = -1;
			return;
		}
		// When m_bActive is false, or time is paused and bUseRealTime is false, it shows the idle
		// or toggled sprite and ends any armed press.
		if(!m_bActive || (!bUseRealTime && Time.timeScale <= 0))
		{
			SpriteRendererObject.sprite = SpriteImages[ BUTTON_MODE_TOGGLE == true ? (m_bButtonToggleActive == true ? 1 : 0) : 0 ];
			
			if(ApplyUseSpriteColor)
			{
				SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
			}

			if ((m_bButtonDown) && (m_cbOnTouchUp != null))
				m_cbOnTouchUp();
			m_bButtonDown = false;
			
			return;
		}


		if (m_bTouchPolygonAutoUpdate)
		{
			if (m_plTouchArea.size() < 2 || m_vtLastScale != base.transform.lossyScale || m_vtLastPos != this.transform.position)
			{
				Vector2 vtScreenPos = Camera.main.WorldToScreenPoint(new Vector3(base.transform.position.x, base.transform.position.y, 0));

				if (VectorTouchArea.Length > 0)
				{
					m_plTouchArea.clear();

					VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
					for (int i = 0; i < VectorTouchArea.Length; i++)
					{
						Vector2 vtTemp = new Vector2(this.transform.lossyScale.x * VectorTouchArea[i].x, this.transform.lossyScale.y * VectorTouchArea[i].y);
						vtTemp.x += vtScreenPos.x;
						vtTemp.y += vtScreenPos.y;

						if (VectorTouchAreaFromCenter == false)
						{
							Vector3 vtSize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);
							vtTemp.x -= vtSize.x / 2;
							vtTemp.y -= vtSize.y / 2;
						}

						m_plTouchArea.addPoint(vtTemp.x, vtTemp.y);
						
						VectorCurTouchArea[i] = vtTemp;
					}
                }

                else
				{
					Vector3 vtsize = new Vector3(this.SpriteImages[0].texture.width * this.transform.lossyScale.x, this.SpriteImages[0].texture.height * this.transform.lossyScale.y, 0);

					Rect rc = new Rect(vtScreenPos.x, vtScreenPos.y, vtsize.x, vtsize.y);
					rc.width *= (HScreen.GetScaleX() / HCamera.Scale);
					rc.height *= (HScreen.GetScaleY() / HCamera.Scale);
					rc.x -= (rc.width / 2);
					rc.y -= (rc.height / 2);

					m_plTouchArea.clear();
					m_plTouchArea.addPoint(rc.x, rc.y);
					m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
					m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
					m_plTouchArea.addPoint(rc.x, rc.y + rc.height);

					VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
					for (int i = 0; i < m_plTouchArea.size(); i++)
					{
						VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
					}
				}

				if (this.transform.rotation.z != 0)
				{
					m_plTouchArea.Rotate(vtScreenPos, this.transform.rotation.eulerAngles.z);
				}

				m_vtLastScale = this.transform.lossyScale;
				m_vtLastPos = this.transform.position;
			}
		}

		bool	bTouch			= false;
		bool	bTouchDown		= false;
		bool	bTouching		= false;
		bool	bTouchUp		= false;

		if (HUIBUTTON_CHECK_MOUSE)
		{
			Vector2[] position = null;
			bTouchDown = Input.GetMouseButtonDown(0);
			bTouching = Input.GetMouseButton(0);
            // A press and a release reported in the same frame count only as a down.
            bTouchUp = bTouchDown == false && Input.GetMouseButtonUp(0) ? true : false;
			position = new Vector2[1];
			position[0].x = Input.mousePosition.x;
			position[0].y = Input.mousePosition.y;

			bTouch = false;
			for (int i = 0; i < position.Length; i++)
			{
				if (m_plTouchArea.IsContain(position[i]))
				{
					bTouch = true;
					break;
				}
			}
		}
		
		else if (Input.touchCount > 0)
		{
			// Flags from all touches are combined. Any one touch inside can set down, held or up.
			for (int n = 0; n < Input.touchCount; ++n)
			{
				Touch ti = Input.GetTouch(n);

				if (m_bCheckFingerID && m_nCurFingerIndex >= 0 && m_nCurFingerIndex != ti.fingerId)
					continue;
				Vector2 position;
				position = new Vector2();
				position.x = ti.position.x;
				position.y = ti.position.y;
				
				if (m_plTouchArea.IsContain(position))
				{
					bTouch = true;
				}
				
				// Phases of touches outside the area are ignored, so a finger lifted outside sets
				// no up here; that release is picked up below once no touches remain.
				if (m_plTouchArea.IsContain(position) == false)
					continue;

				if (ti.phase.Equals(TouchPhase.Began))
                {
                    bTouchDown = true;
                    bTouching = true;
                    m_nCurFingerIndex = ti.fingerId;
                }
                else if (ti.phase.Equals(TouchPhase.Stationary))
                {
                    bTouching = true;
                }
				else if (ti.phase.Equals(TouchPhase.Moved))
				{
					bTouching = true;
                }
				else if (ti.phase.Equals(TouchPhase.Canceled))
				{
					bTouchUp = true;
					m_nCurFingerIndex = -1;
                }
				else if (ti.phase.Equals(TouchPhase.Ended))
                {
                    bTouchUp = true;
                    m_nCurFingerIndex = -1;
                }
            }

        }
        else
		{
            // With no touches at all, a tracked finger produces a synthetic up. Otherwise the
            // press is dropped without calling m_cbOnTouchUp.
            if (m_nCurFingerIndex >= 0)
			{
				bTouchUp = true;
                m_nCurFingerIndex = -1;
            }
            else
                m_bButtonDown = false;
		}
        
		if (bTouchDown) // touch down
		{
			// Only the first down of a press is accepted, and only when it starts inside the area.
			if (bTouch && m_bButtonDown == false)
			{
                if (m_cbOnTouchDown != null)
				{
					m_cbOnTouchDown();
				}
				
				if (m_cbOnTouchDownArg != null)
				{
					m_cbOnTouchDownArg(this.m_objCallbackArgument);
				}
				
				m_fCurTouchingDelay = m_fTouchingDelay;
				m_fLongTouchDeltaTime = 0;
				
				
			if(m_bPlayButtonSound)
			{
   
				if (m_audioButtonSound == null)
				{
					m_audioButtonSound = DataManager.GetDefaultButtonSound();
				}
				if (m_audioButtonSound != null)
				{
					HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0, 0, 0), 0.15f);
				}
			}
			
				m_bLongTouchReady = true;
				m_bButtonDown = true;
		
			}
			// With inside-only checking off, any down arms the button, even one outside the area.
			if (m_bCheckOnlyTouchDownInsideEvent == false)
			{
				m_bLongTouchReady = true;
				m_bButtonDown = true;
			}
		}
		else if (bTouchUp) // touch down end
		{
			if (bTouch && m_bButtonDown) // UI상에서 TouchUp이 일어났으면
			{
				// The toggle flips before the up-inside callbacks, so they read the new state
				// through GetButtonToggleActive.
				if (BUTTON_MODE_TOGGLE == true)
				{
					m_bButtonToggleActive = (m_bButtonToggleActive == false) ? true : false;
				}
				
				if (m_cbOnTouchUpInside != null)
				{
					m_cbOnTouchUpInside();
				}
				
				if (m_cbOnTouchUpInsideArg != null)
				{
					m_cbOnTouchUpInsideArg(this.m_objCallbackArgument);
				}
				
				m_fCurTouchingDelay = 0;
				m_fLongTouchDeltaTime = 0;
			}
			else if(m_cbOnActiveEnd != null && !bTouch)
			{
				m_cbOnActiveEnd();
			}

			if ((m_bButtonDown) && (m_cbOnTouchUp != null))
				m_cbOnTouchUp();
			m_bButtonDown = false;
		}

        if (bTouching) // touching
		{
			if(bTouch && m_bButtonDown)
			{
				if(m_fCurTouchingDelay >= m_fTouchingDelay)
				{
					if (m_cbOnTouch != null)
					{
						m_cbOnTouch();
					}
					
					if (m_cbOnTouchArg != null)
					{
						m_cbOnTouchArg(this.m_objCallbackArgument);
					}
					
					m_fCurTouchingDelay = 0;
				}
				else
				{
					m_fCurTouchingDelay += Time.deltaTime;
				}
				
				// The long-touch counter accumulates while the press is held inside. If both
				// long-touch callbacks are set, the plain one fires and clears m_bLongTouchReady,
				// so the Arg one does not. The counter restarts every m_fLongTouchRecTime, but the
				// ready flag stops repeats until the next down.
				if(m_fLongTouchDeltaTime >= m_fLongTouchRecTime)
				{
					if (m_cbOnLongTouch != null && m_bLongTouchReady)
					{
						m_cbOnLongTouch();
						m_bLongTouchReady = false;
					}
					
					if (m_cbOnLongTouchArg != null && m_bLongTouchReady)
					{
						m_cbOnLongTouchArg(this.m_objCallbackArgument);
						m_bLongTouchReady = false;
					}
					m_fLongTouchDeltaTime = 0;
				}
				else
				{
					m_fLongTouchDeltaTime += Time.deltaTime;
				}
			}
			else
			{
				// Held outside the area, or without an armed press: active-end fires when outside,
				// and both counters restart.
				if(m_cbOnActiveEnd != null && !bTouch)
				{
					m_cbOnActiveEnd();
				}
				
				m_fCurTouchingDelay = 0;
				m_fLongTouchDeltaTime = 0;
			}
		}
		
		if(BUTTON_MODE_TOGGLE == false)
		{
			if (bTouch && bTouching)
			{
				// If index 1 is empty, index 0 is shown instead at 60 % alpha as the pressed look.
				SpriteRendererObject.sprite = SpriteImages[1];
				
				if (SpriteRendererObject.sprite == null && SpriteImages[0] != null)
				{
					SpriteRendererObject.sprite = SpriteImages[0];
					if (ApplyUseSpriteColor)
					{
						SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha * 0.6f);
					}
					else
					{
						SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha * 0.6f);
					}
				}
				else
				{
					if (ApplyUseSpriteColor)
					{
						SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
					}
					else
					{
						SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
					}
				}
			}
			else
			{
				SpriteRendererObject.sprite = SpriteImages[0];
				if (ApplyUseSpriteColor)
				{
					SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
				}
				else
				{
					SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
				}
			}
		}

		else
		{
			// While pressed inside, index 1 is shown; otherwise index 1 is shown when toggled on
			// and index 0 when off.
			SpriteRendererObject.sprite = (bTouch && bTouching) ? SpriteImages[BUTTON_MODE_TOGGLE == true ? (m_bButtonToggleActive == true ? 1 : 1) : 1] : SpriteImages[BUTTON_MODE_TOGGLE == true ? (m_bButtonToggleActive == true ? 1 : 0) : 0];
		
			if(ApplyUseSpriteColor)
			{
				SpriteRendererObject.color = SpriteColor;
			}
		}
	}
}

/*
 * A short-lived toast that destroys itself 1.2 seconds after Start, showing either a text message
 * or an attendance reward line with an icon.
 */
using UnityEngine;
using System;


public class ToastItemManager : MonoBehaviour
{
	public Sprite[] RewardIcons;

	void Start()
	{
		Destroy(gameObject, 1.2f);
	}

	void Update()
	{

	}

	void SetMSG(string a_msg)
	{
		// An empty message is replaced by a fixed fallback text.
		if (a_msg == string.Empty)
		{
			a_msg = "받은 선물이 하나도 없습니다.";
		}
		gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = a_msg;
	}

	void SetMSG(AttendanceItem a_item)
	{
		gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = a_item.Extra + "을 획득했습니다!";

		// A comma-separated type means several rewards and uses RewardIcons[3], as type 2 does.
		// Types 0, 1 and 10 map to icons 0, 1 and 2, and other numbers keep the current icon.
		if (a_item.ItemType.Contains(","))
		{
			transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[3];
		}
		else
		{
			switch (int.Parse(a_item.ItemType))
			{
				case 0:
					transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[0];
					break;
				case 1:
					transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[1];
					break;
				case 2:
					transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[3];
					break;
				case 10:
					transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[2];
					break;
			}
		}
	}
}

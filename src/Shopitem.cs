/*
 * Forwards a button click to the ShopScroll object's PreviewItem, passing the number after the
 * first underscore in the parent's name, so a parent named slot_4 sends 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shopitem : MonoBehaviour
{
	public int nItemNum;
	public int nItemValue;
	public int nStatusNum;
	public int nGetStatusrate;
	public string itemName;

	void Start()
	{
		this.gameObject.GetComponent<Button>().onClick.AddListener(() =>
		{
			OnPointerDown();
		});
	}

	void Update()
	{

	}

	public void OnPointerDown()
	{
		GameObject.Find("ShopScroll").SendMessage("PreviewItem", int.Parse(gameObject.transform.parent.name.Split('_')[1]));
	}
}

/*
 * Previews while pressed: pointer down sends the number after the first underscore in this
 * object's name to PreviewItem on UIHero(Clone), and pointer up sends UnPreviewItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StoryItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	void Start()
	{

	}

	void Update()
	{

	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		GameObject.Find("UIHero(Clone)").SendMessage("PreviewItem", int.Parse(name.Split('_')[1]));
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		GameObject.Find("UIHero(Clone)").SendMessage("UnPreviewItem");
	}
}

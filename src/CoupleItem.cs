using UnityEngine;
using UnityEngine.EventSystems;



/// <summary>
/// Holding down on this item sends preview to the cloned date view, and releasing sends unpreview.
/// It depends on the clone name "UIDate(Clone)" existing.
/// </summary>
public class CoupleItem : MonoBehaviour ,IPointerDownHandler,IPointerUpHandler{
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerDown(PointerEventData eventData )
    {
        GameObject.Find("UIDate(Clone)").SendMessage("PreviewItem");
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        GameObject.Find("UIDate(Clone)").SendMessage("UnPreviewItem");
    }
}

/*
 * Reveals chat messages one at a time. SetNum hides every message, shows the one at start and
 * records end. ShowNext reveals the next message until the one at endIndex is active, calls
 * UIGame.current.ShowNext twice, then scrolls the ScrollRect to the bottom on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdoleTalkManager : MonoBehaviour {

	public GameObject[] Talkmsgs;
	private int endIndex;
	/// <summary>
	/// Points at the next message to reveal. SetNum sets it to start + 1 after showing start.
	/// </summary>
	private int currentIndex = 1;

	public void ShowNext () {
		if (Talkmsgs [endIndex].activeSelf == false) {
			Talkmsgs [currentIndex].SetActive (true);
			currentIndex++;
		}
        UIGame.current.ShowNext();
        UIGame.current.ShowNext();
        // Deferred one frame so the scroll runs after the newly shown message has been laid out.
        HProcManager.RunNextFrameOnMainThread(OnScrollToDown);
	}

    void OnScrollToDown()
    {
        // A normalizedPosition of (0, 0) is the bottom-left, so the newest message comes into
        // view.
        this.GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0, 0);
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetNum(int start, int end){
		currentIndex = start;
		endIndex = end;
		for(int i=0;i<Talkmsgs.Length;i++){
			Talkmsgs[i].SetActive(false);
		}
		Talkmsgs [currentIndex].SetActive (true);
		currentIndex++;
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each heroine's love points (with dress and side-story points) against her sad and happy
/// ending points; row i is hero i + 1. Shown over the lobby or the game; back returns there.
/// </summary>
public class UILovePoint : HView
{

	public Text[] TextLovePoints;
	public Text[] TextEndPoints;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		UpdateView();
	}

	public override void OnViewVisible()
	{
		UpdateView();
	}

	void UpdateView()
	{
		for( int i = 0; i < TextLovePoints.Length; i++ )
		{
			HeroInfoItem heroInfoItem = ResManager.shared().HeroInfoItems[i];
			TextLovePoints[i].text = m_appData.game.GetLovePoint( i + 1, true ).ToString();
			TextEndPoints[i].text = heroInfoItem.nSadEndPoint + " / " + heroInfoItem.nHappyEndPoint;
		}
	}

	public void OnBackBtn()
	{
		SuperView.current.PopView( this, true );
	}
}

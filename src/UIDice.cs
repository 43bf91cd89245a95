using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily dice: each roll asks the server for a gold reward, at most DICE_MAX_COUNT_PER_DAY times a
/// day (AppManager.CallDice checks the day's count).
/// </summary>
public class UIDice : HPopup
{
	public static UIDice current = null;

	public DicePlayer Player;
	public Text TextGold;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start()
	{
		TextGold.text = HString.ToItoa( m_appData.user.nUserGold );
	}

	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	public void OnBtnRoll()
	{
		AppManager.current.CallDice();
	}

	/// <summary>
	/// A successful roll counts toward today's limit, moves the player and shows the gold won.
	/// </summary>
	public void OnDiceRewardResult( int a_nRcode, string a_strResponse )
	{
		if( a_nRcode == 1 )
		{
			DataManager.SetInt( "DICE_TODAY_COUNT", DataManager.GetInt( "DICE_TODAY_COUNT", 0 ) + 1 );

			Player.JumpAnimation();
			SoundManager.current.PlayRecvGoldEffect();

			string strMessage = Language.GetString( "DICE_REWARD_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ParsingXml( a_strResponse, "ag" ).ToString() );
			SuperView.current.PushPopupAlert( strMessage, null, "확인" );

			TextGold.text = HString.ToItoa( m_appData.user.nUserGold );
			AppManager.current.UpdateUserInfo();
		}
		else if( a_nRcode == 101 )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "LOGIN_KEY_FAIL_MESSAGE" ), null, "확인" );
		}
		else if( a_nRcode == 102 )
		{
			string strMessage = Language.GetString( "DICE_LIMIT_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa( m_appData.appValue.nDiceMaxCountPerDay ) );
			SuperView.current.PushPopupAlert( strMessage, null, "확인" );
		}
		else
		{
			SuperView.current.PushPopupAlert( Language.GetString( "EVENT_FAILED_MESSAGE" ), null, "확인" );
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}

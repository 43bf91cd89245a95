/*
 * Plays one story scene line by line. SetStory picks the hero and scene, shows a scene-info card,
 * loads the scene's line tree and starts a background scan for skip targets; OnDestroySceneInfo
 * waits for pending resources, then shows the saved line. ShowDialog renders a line (typed text,
 * background, music, standings, illustrations, choices and comment-driven effects), and ShowNext
 * advances through nNextDialog or nextLine. Auto-play and skip both call ShowNext from timers or a
 * coroutine, and auto-play pauses while any named hold sits in m_dicAutoPlayFlag. EndScene commits
 * love points and progress; OnPopView saves and pops the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIGame : HView
{
    /// <summary>
    /// Save slot being played. SetStory fills it from m_appData.game only when it is still null at
    /// start, so a slot assigned before Start is kept.
    /// </summary>
    public SaveDataItem gameData;
    /// <summary>
    /// Progress record of the hero being played, taken from HeroInfos at index nHeroIndex - 1.
    /// ShowDialog writes the current line, background and music into it, so it holds the resume
    /// point that OnPopView and EndScene save.
    /// </summary>
    private HeroInfo heroInfo;
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. DIalogTyping stops typing once this no longer points
    /// to the running instance.
    /// </summary>
    public static UIGame current;
    public static bool DEBUG_MODE = false;
    
    private DataManager.AppData m_appData;
    
    /// <summary>
    /// One-shot override: when above 0, the next ShowDialog call ignores its argument, shows this
    /// line instead and resets the value to -1.
    /// </summary>
    public int NextLineNum = -1;
    
    public int CurLineNum;
    
    /// <summary>
    /// Awake removes the code-added click listeners of every button listed here.
    /// </summary>
    public Button[] NoTouchSoundButtons;
    
    private HDecTree m_curScene;
    public StorydataItem m_curLineItem;

    /// <summary>
    /// ShowDialog reads this on lines with no dev comment: when it holds exactly 4 entries, the
    /// current effect is destroyed and the list starts empty again.
    /// </summary>
    private List<string> scraps = new List<string>();

	public RectTransform TransBannerShift;

	public GameObject View;

    /// <summary>
    /// Used as the one-second retry interval while auto-play is held, and passed to
    /// PlayAudioClipVoice when a backlog voice is replayed.
    /// </summary>
    public const float AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC = 1.0f;
    public Button AutoPlayBtn;
    public Sprite[] AutoPlaySprites;
    
    public Button AutoPlayTimeBtn;
    public Sprite[] AutoPlayTimeSprites;
    
    /// <summary>
    /// Seconds between auto-play steps. OnBtnAutoPlayTime cycles m_nAutoPlayTimeModeIndex 0, 1, 2,
    /// 0, and AutoPlayTimeSprites is read with the same index, so it needs at least three sprites.
    /// </summary>
    private float[] m_fAutoPlayTimeMode = { 1.0f, 2.0f, 3.0f };
    
    /// <summary>
    /// Auto-play on or off. SetAutoPlay changes it and refreshes the button sprite through
    /// UpdateView.
    /// </summary>
    private bool m_bAutoPlay;
    private int m_nAutoPlayTimeModeIndex;

	//Standing
	public HTranslateAnimation TransAniStanding;
	public HScaleAnimation ScaleAniStanding;
	public Image StandingBG;
	public HUAlphaAnimation AlphaAniFadeout;
	public Transform[] Standings;
	public HUAlphaAnimation[] AlphaAniStanding;

	public Text DialogText;
	public Text NameText;
	public Text BGText;

	public GameObject Dialog;
	public GameObject UpDialog;

	public GameObject StadingObj;
	public GameObject PlayerStanding;
	public GameObject PlayerBox;
	public GameObject SelectObj;
	public GameObject SelectItem;
	public Sprite UnSelesctSprite;
	public Sprite HintSprite;
	public GameObject IllustObj;
	public GameObject PlusEffect;
	public GameObject BackBtn;
	public GameObject SkipBtn;
	public GameObject HintBtn;

	public SpriteRenderer BG;
	public SpriteRenderer Iillust;

	//IntroPopup
	public GameObject NamePopup;
	public GameObject SceneInfo;
	public InputField NameBox;
	public InputField LastNameBox;

	//StandingData
	private Dictionary<string, StandingData> positionData;
	ResManager.LoadSpriteItem standingFace;
	ResManager.LoadSpriteItem standingFaceEffect;
	ResManager.LoadSpriteItem standingBody;
	ResManager.LoadSpriteItem standingFront;

	//CallImage
	private bool isCall = false;
	public GameObject Calleffect;
	public Image CallImage;
	public Sprite[] CallImages;

	public GameObject KatalkObj;
	private GameObject katalk;
	private IlluAnswer illu;
	public GameObject MiniIllu;

	//EffectObj
	public GameObject[] Effects;
	private GameObject effect;
	public Sprite[] MsgImages;

	public GameObject RivalObj;
	private GameObject rivalObj;
	
	/// <summary>
	/// Shared empty sprite, fetched once in Awake.
	/// </summary>
	Sprite m_EmptySprite;
	
	/// <summary>
	/// Illustration entry matched by the most recent line that showed an illustration. EndScene
	/// uses it to push the ending popup and unlock the illustration.
	/// </summary>
	private IllustItem illuItem;
	/// <summary>
	/// Set by ShowPre when stepping back had to clear the background; the next ShowDialog then
	/// reloads background and music from heroInfo and clears it.
	/// </summary>
	private bool isMidLoad = false;

	#region Backlog
	public GameObject BackLogPopup;
	public GameObject BackLogItem;
	public GameObject BackLogSelectItem;

	public Sprite[] Icons;

	public GameObject[] ExtraDialog;
	#endregion

	//DialogStyle
	private int isTyping = 0;

	//Controll
	private GameObject clock;

	public Image NameBoxImg;
	public Sprite[] NameBoxImgs;

	public GameObject FullBtn;

	public Image PastBG;
	public Sprite[] PastBGs;
	
	/// <summary>
	/// Highest line number already prepared by OnPreLoadResourceOnThread; SetStory resets it to 0
	/// for each scene.
	/// </summary>
	private int m_nPreloadedLineCur = 0;
	
	/// <summary>
	/// Choice button slots. Each slot index also indexes the current line's strSelect, so a choice
	/// line needs at least as many strSelect entries as there are slots.
	/// </summary>
	public GameObject[] m_ltAllocSelectItems;
	
	/// <summary>
	/// True when ShowDialog's first dev-comment switch recognized the line's comment, or after
	/// ShowEnding; a true value stops an empty line from being passed through automatically.
	/// </summary>
	private bool bDevActionProcessed;
	
	private bool m_bHappyEnding = false;
	
	/// <summary>
	/// Static, so both ad counters keep counting across scenes and view instances; OnCheckAd
	/// advances and resets them.
	/// </summary>
	static int MovieAdCountCur = 0;
	static int FadCountCur = 0;

	/// <summary>
	/// Previous line's dev comment. ShowDialog compares it with the new one to keep a zoomed
	/// standing between two scale-marker lines and to avoid restarting the same zoom.
	/// </summary>
	private string m_strBeforeDevComment = string.Empty;

    void Awake()
    {
		// The app data and empty sprite are cached before anything else reads them; OnInit and
		// SetStory depend on m_appData.
		m_appData = DataManager.shared().appData;
				
		m_EmptySprite = ResManager.shared().EmptySprite;
		
		// The key keeps this exact spelling because SetTypingLevel writes under the same string;
		// default level 2 gives 0.02 s per character with typingSpeed 0.01.
		typingSpeedlevel = DataManager.GetInt("TYTPING_SPEED", 2);

		current = this;
		
		InitCanvas();

		SuperView.current.PopPopup();
		
		for(int i = 0; i < NoTouchSoundButtons.Length; i++)
		{
			// Clears the code-added click listeners of each listed button.
			NoTouchSoundButtons[i].onClick.RemoveAllListeners();
		}
    }
    
    void Start()
    {
        OnInit();
    }

    void OnInit()
    {
		if(SceneInfo != null)
		{
			SceneInfo.SetActive(true);
		}
		
		// Re-created with five slots, one per hero number minus 1, so love points gained in an
		// earlier scene never carry into this one.
		m_nTmpAddLovePoint = new int[5];
		
		// Each promotion check type may fire once per scene; clearing the flags here re-arms both
		// before SetStory runs.
		for(int i = 0; i < m_bScenePromotionChecked.Length; i++)
		{
			m_bScenePromotionChecked[i] = false;
		}

		SetStory();
    }
    
    void OnDestroy()
    {
        // Only clears the static reference when it still points here, so a newer instance that
        // already registered is left alone.
        if(current == this)
        {
            current = null;
        }
    }
    
    /// <summary>
    /// Returns false in both cases. While the scene-info card is up the key is ignored; otherwise
    /// the leave-scene confirmation opens.
    /// </summary>
    public override bool OnBtnEscape()
    {
		if(SceneInfo.activeSelf == true) return false;

		OnBackBtn();
		return false;
    }
    
    private Dictionary<string, bool> m_dicAutoPlayFlag = new Dictionary<string, bool>();
    
    /// <summary>
    /// Maintains a set of named holds; auto-play only steps forward while the set is empty. An
    /// empty name is ignored, setting twice keeps one entry, and clearing an absent name does
    /// nothing. Names used here include "voice", "answer", "default", "Typing", "ExtreTyping" and
    /// "DIalogTyping".
    /// </summary>
    private void SetAutoPlayFlag(string a_strFlagName, bool a_bSet)
    {
        if(a_strFlagName.Length < 1) return;
        
        if(a_bSet == true)
        {
            if(m_dicAutoPlayFlag.ContainsKey(a_strFlagName) == false)
            {
                m_dicAutoPlayFlag.Add(a_strFlagName, true);
            }
        }
        else
        {
            if(m_dicAutoPlayFlag.ContainsKey(a_strFlagName) == true)
            {
                m_dicAutoPlayFlag.Remove(a_strFlagName);
            }
        }
    }

    void Update()
    {
    }
    
    public void UpdateView()
    {
        // AutoPlaySprites[0] shows the on state and [1] the off state; the delay button is shown
        // only while auto-play is on.
        AutoPlayBtn.GetComponent<Image>().sprite = m_bAutoPlay ? AutoPlaySprites[0] : AutoPlaySprites[1];
        
        if(m_bAutoPlay == true)
        {
            AutoPlayTimeBtn.gameObject.SetActive(true);
        }
        else
        {
            AutoPlayTimeBtn.gameObject.SetActive(false);
        }
		SetGold();

		if(m_appData.user.bBannerOff == false)
		{
			// Banner height arrives as a string in app values and is parsed to a float for the
			// vertical shift; with banners off the view sits at 0.
			TransBannerShift.localPosition = new Vector3(0, HString.ToAtof(m_appData.appValue.strAdmobBannerHeight), 0);
		}
		else
		{
			TransBannerShift.localPosition = new Vector3(0, 0, 0);
		}
    }
    
    public void OnBtnAutoPlay()
    {
		// Skip is switched off first because SetSkip toggles, and leaving both modes on would have
		// two sources calling ShowNext.
		if(isSkip == true) SetSkip();
        SetAutoPlay(!m_bAutoPlay);
    }
    
    public void OnBtnAutoPlayTime()
    {
        // Wraps at the array length: from index 2 the next press gives 0. The new delay applies
        // from the next queued step, since a step already queued keeps its old delay.
        m_nAutoPlayTimeModeIndex++;
        if(m_nAutoPlayTimeModeIndex >= m_fAutoPlayTimeMode.Length)
        {
            m_nAutoPlayTimeModeIndex = 0;
        }
        
        AutoPlayTimeBtn.GetComponent<Image>().sprite = AutoPlayTimeSprites[m_nAutoPlayTimeModeIndex];
    }
    
    private void SetAutoPlay(bool a_bAutoPlay)
    {
        m_bAutoPlay = a_bAutoPlay;
        
        UpdateView();
        
        if(m_bAutoPlay == true)
        {
            // Queues a single delayed call tagged "AUTO_PLAY"; turning auto-play off clears
            // everything under that tag, and ShowDialog clears and re-queues it on each line.
            HProcManager.RunOnMainThread(new HProcManager.CallbackFuncArg(OnAutoPlayNextLine), null, m_fAutoPlayTimeMode[m_nAutoPlayTimeModeIndex], 0, "AUTO_PLAY");
        }
        else
        {
            HProcManager.ClearProc("AUTO_PLAY");
        }
    }
    
    private void OnVoiceEnd(object a_obj)
    {
        // Voice-end callback from PlayVoice; releasing the hold lets auto-play continue.
        SetAutoPlayFlag("voice", false);
    }
	
	private void OnAutoPlayNextLine(object a_obj)
	{
        // While any hold is set, the step is re-queued every AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC
        // instead of advancing; for example a voice lasting 2.5 s is polled after 1, 2 and 3 s,
        // and the step runs on the third poll.
        if(m_dicAutoPlayFlag.Count > 0 && m_bAutoPlay == true)
        {
            HProcManager.RunOnMainThread(new HProcManager.CallbackFuncArg(OnAutoPlayNextLine), a_obj, AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC, 0, "AUTO_PLAY");
            return;
        }
		
        // In the chat-message view a step goes through that view, as a tap or skip does.
        if(m_bAutoPlay == true)
        {
            if(KatalkObj.activeSelf)
            {
                KatalkObj.GetComponent<IdoleTalkManager>().ShowNext();
            }
            else
            {
	            ShowNext();
            }
        }
	}
    
    void SetStory()
    {
		// Cached resources from the previous scene are dropped before this scene's ones are
		// prepared.
		ResManager.shared().ClearCache(true);
		
        if (gameData == null)
        {
            Debug.Log("gameData = null");
            // First entry: the slot comes from the app's game data. The hero index is raised to at
            // least 1 because HeroInfos is read at nHeroIndex - 1, and a prologue run always
            // starts at scene 1.
            gameData = m_appData.game;
			if(m_appData.game.nHeroIndex < 1)
			{
				m_appData.game.nHeroIndex = 1;
			}
			heroInfo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1];
			
			if(m_appData.game.bPrologue == true)
			{
				heroInfo.nScene = 1;
			}
        }

        if(heroInfo == null)
		{
			heroInfo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1];
            heroInfo.nLine = 1;
		}
        
		if(m_appData.game.isReplay == true || gameData.subStoryItem != null)
		{
			// Replays and side stories always start from the first line, never from a saved
			// position.
			heroInfo.nLine = 1;
		}

		bool bPlayingVoice = false;
		if(gameData.subStoryItem == null)
		{
			if(heroInfo.nScene < 1 || gameData.nHeroIndex < 1)
			{
				heroInfo.nScene = 1;
			}

			EpisodeTextItem[] ltEpisodeTextItems = ResManager.shared().EpisodeTextItems;
			
			// Scene 1 voices a random hero: the integer Random.Range excludes its upper bound, so
			// with 5 hero entries it returns 0 to 3 and the result is 1 to 4. Other scenes use the
			// current hero.
			int nHeroNo = heroInfo.nScene == 1 ? Random.Range(0, ResManager.shared().HeroInfoItems.Length - 1) + 1 : gameData.nHeroIndex;
			for(int lp_nItem = 0; lp_nItem < ltEpisodeTextItems.Length; lp_nItem++)
			{
				if(ltEpisodeTextItems[lp_nItem].nHeroNo != nHeroNo)
				{
					continue;
				}

				// Matches the replay scene during a replay and the current scene otherwise. The
				// loop stops at the first match, and only type 1 entries with a voice name play a
				// title voice, and only when voice volume is above 0.
				if(ltEpisodeTextItems[lp_nItem].nEpisodeTextItemNo == (m_appData.game.isReplay == true ? m_appData.game.nReplay : heroInfo.nScene))
				{
					if(ltEpisodeTextItems[lp_nItem].nType == 1)
					{
						if(ltEpisodeTextItems[lp_nItem].strVoiceResName.Length > 0 
						   && m_appData.option.VoiceVolume > 0.0f)
						{
							if(ResManager.shared().PlayAudioClipVoice(
								ltEpisodeTextItems[lp_nItem].strVoiceResName
								, 0
								, new SoundManager.CallbackFunc(OnPlayTitleVoiceEnd)
								, 0.5f))
							{
								// When the title voice starts, OnPlayTitleVoiceEnd dismisses the
								// scene card after the voice; otherwise the 2-second timer at the
								// end of this method does.
								bPlayingVoice = true;
							}
						}
					}
					break;
				} // End if
			} // End for
		}
		else
		{
			if(gameData.subStoryItem.nResNo == 20006)
			{
				// This side-story resource number always plays from scene 1.
				heroInfo.nScene = 1;
			}
			
			// A side story runs on the sub-story's hero while keeping the main save's first player
			// item and player name.
			gameData.nHeroIndex = gameData.subStoryItem.nHeroNo;
			gameData.nPlayerItem[0] = m_appData.game.nPlayerItem[0];
			gameData.strPlayerName = m_appData.game.strPlayerName;

			Debug.Log("sn = " + heroInfo.nScene);
		}
		
        SceneInfo.SetActive(true);

		// The card shows the side-story resource, the replayed scene or the current scene, in that
		// order of preference.
		if(gameData.subStoryItem != null)
		{
			SceneInfo.GetComponent<SceneInfoManager>().SetSceneInfo(gameData.nHeroIndex, gameData.subStoryItem.nResNo, true);
		}
		else if(m_appData.game.isReplay)
		{
			SceneInfo.GetComponent<SceneInfoManager>().SetSceneInfo(gameData.nReHeroIndex, m_appData.game.nReplay);
		}
		else
		{
			SceneInfo.GetComponent<SceneInfoManager>().SetSceneInfo(gameData.nHeroIndex, heroInfo.nScene);
		}
		
		SetLocalrize();
        UpdateView();

        if(heroInfo.nScene != 1)
        {
            // The name popup is hidden outside scene 1; in scene 1 OnDestroySceneInfo prepares its
            // image and hides it too, until the name-entry comment turns it on.
            NamePopup.SetActive(false);
        }

        if(gameData.subStoryItem != null && gameData.subStoryItem.nResNo > 0)
        {
            // Side stories load by the "s-" key built from their resource number, for example
            // "s-11003".
            m_curScene = StoryManager.LoadStory("s-" + gameData.subStoryItem.nResNo, m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene);
        }
        else
        {
            if(gameData.nHeroIndex != 0)
            {
                // When the requested scene is past the hero's last scene, the save is reset
                // through ResetGameData(-1) before the load.
                if((m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene) > m_appData.resManager.HeroInfoItems[gameData.nHeroIndex - 1].nLastScene)
                {
                    gameData.ResetGameData(-1);
                }
            }

            if(m_appData.game.isReplay)
            {
                m_curScene = StoryManager.LoadStory(m_appData.game.nReplay, gameData.nReHeroIndex != 0 ? gameData.nReHeroIndex : gameData.nHeroIndex);
            }
            else
            {
                m_curScene = StoryManager.LoadStory(heroInfo.nScene, gameData.nHeroIndex != 0 ? gameData.nHeroIndex : 0);
            }
        }
		
		if(m_curScene == null)
		{
			// A scene that fails to load opens the leave confirmation, and the method returns
			// before any preload or line display starts.
			HProcManager.RunOnMainThread(new HProcManager.CallbackFunc(OnBackBtn), 0, 0, "none");
			return;
		}
		
		m_nPreloadedLineCur = 0;
        // The whole-scene scan runs off the main thread under the tag "PRE_LOAD_RESOURCE", which
        // EndScene and GoLobby clear when leaving.
        HProcManager.RunInThread(new HProcManager.CallbackFunc(OnPreLoadEntireOnThread), 0, 0, "PRE_LOAD_RESOURCE", -1);
		
		if(bPlayingVoice == false)
		{
			// Without a title voice the card stays for 2 seconds before the first line.
			HProcManager.RunOnMainThread(new HProcManager.CallbackFunc(OnDestroySceneInfo), 2.0f, 0, "none");
		}
    }

	/// <summary>
	/// Index 0 records the scene-start check (type 1), index 1 the scene-end check (type 2).
	/// </summary>
	private bool[] m_bScenePromotionChecked = new bool[2];
	
    void CheckScenePromotionItem(int a_nCheckType)
    {
        // Only types 1 and 2 are accepted, and each fires at most once per scene; the flag is set
        // only when a promotion item was found.
        if(a_nCheckType - 1 < 0 || a_nCheckType - 1 >= m_bScenePromotionChecked.Length) return;
        if(m_bScenePromotionChecked[a_nCheckType - 1]) return;
        
		// Type 1 asks for the item tied to the scene start (true), type 2 for the one tied to the
		// scene end.
		ScenePromotionItem item = ResManager.shared().GetScenePromotionItem(
			gameData.nHeroIndex, m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene, a_nCheckType == 1 ? true : false);
		
		if(item != null)
		{
			switch(item.action)
			{
			case ScenePromotionItem.ScenePromotionItemAction.PAGE_VIEW:
				SuperView.current.PushGachaView();
				break;
			case ScenePromotionItem.ScenePromotionItemAction.REVIEW_POPUP:
				SuperView.current.PushReviewView();
				break;
			case ScenePromotionItem.ScenePromotionItemAction.LOVEPOINT_VIEW:
				SuperView.current.PushLovePointView();
				break;
			case ScenePromotionItem.ScenePromotionItemAction.PACKAGE_VOICE_VIEW:
				// The voice-package popup opens only when the user lacks the item named by
				// nSubIndex.
				if(m_appData.user.HasItem(item.nSubIndex) == false)
				{
					SuperView.current.PushPackagePopup(1);
				}
				break;
			case ScenePromotionItem.ScenePromotionItemAction.SIDE_STORY_POPUP_VIEW:
				SuperView.current.PushHeroView(gameData.nHeroIndex);
				break;
			}
			
			m_bScenePromotionChecked[a_nCheckType - 1] = true;
		}
		
		// Type 2 also runs the ad check, unless an earlier type-2 item already fired this scene,
		// since the early return above skips that.
		if(a_nCheckType == 2)
		{
			OnCheckAd();
		}
    }

	void OnPlayTitleVoiceEnd(object a_objArg)
	{
		// Adds half a second after the title voice before the first line appears.
		HProcManager.RunOnMainThread(new HProcManager.CallbackFunc(OnDestroySceneInfo), 0.5f, 0, "none");
	}
	
	void OnDestroySceneInfo()
	{
		Debug.Log("Preparing Cache Count = " + ResManager.shared().GetPreparingCacheCount());
		
		// Polls every 0.5 s until the resource manager has no preparations pending, so the first
		// line never shows before its resources are in.
		if(ResManager.shared().GetPreparingCacheCount() > 0)
		{
			HProcManager.RunOnMainThread(new HProcManager.CallbackFunc(OnDestroySceneInfo), 0.5f, 0, "none");
			return;
		}

		if(gameData.subStoryItem == null
		   && gameData.isReplay == false)
		{
            CheckScenePromotionItem(1);
		}
		
		if(DEBUG_MODE)
		{
			Debug.Log("Sprite Cache Size = " + m_appData.resManager.GetSpriteCacheSize());
		}

		// Starts play at the saved line; SetStory sets it to 1 for replays and side stories.
		ShowDialog(heroInfo.nLine);
		
		if(heroInfo.nScene == 1 && gameData.subStoryItem == null && gameData.isReplay == false)
		{
            // The popup image is loaded now while the popup stays hidden; the name-entry comment
            // in ShowDialog shows it later.
            NamePopup.transform.Find("Image").GetComponent<Image>().sprite = ResManager.shared().LoadSprite("heroine_name", 1).sprite;
			NamePopup.SetActive(false);
		}
		
		SceneInfo.SetActive(false);
	}
	
	/// <summary>
	/// Love points gained this scene, indexed by hero number minus 1. Only EndScene adds them to
	/// the save; leaving through GoLobby and OnPopView alone does not.
	/// </summary>
	private int[] m_nTmpAddLovePoint = new int[4];
	
	/// <summary>
	/// Lines the skip button jumps to, in ascending line order; OnSkipBtn removes entries as it
	/// passes them.
	/// </summary>
	List<StorydataItem> m_ltSkipNextLine = new List<StorydataItem>();
	
	void OnPreLoadEntireOnThread()
	{
		List<StorydataItem> ltSkipNextLine = new List<StorydataItem>();
		
		int nBGOld = -1;
		int nBGMOLd = -1;
		int nTmpLineCur = 1;
		for(;;)
		{
			StorydataItem curNodeData = (StorydataItem)m_curScene.Get(nTmpLineCur);
			
			if(curNodeData == null)
			{
				break;
			}
			
			if(curNodeData.nBG >= 0)
			{
				nBGOld = curNodeData.nBG;
			}
			
			if(curNodeData.nBgmNum >= 0)
			{
				nBGMOLd = curNodeData.nBgmNum;
			}
			
			if(heroInfo.nLine == curNodeData.nLineNum)
			{
				// On the resume line the last background and music seen so far are written into
				// the line itself, so resuming mid-scene shows the right ones even when that line
				// sets none.
				curNodeData.nBG = nBGOld;
				curNodeData.nBgmNum = nBGMOLd;
			}
			
			bool bSkipable = false;
			
			for(int i = 0; i < curNodeData.nActor.Length; i++)
			{
				PreviewActor.PrepareAvatar(curNodeData.nActor[i], curNodeData.nFace[i] + 1, curNodeData.nLineNum);
			}
			
			PreviewActor.PrepareAvatar(curNodeData.nDiologActor, curNodeData.nDiologFace + 1, curNodeData.nLineNum);
			
			if(curNodeData.nTalkType != 0)
			{
				bSkipable = true;
			}
			
			// Numbers from 1000 up name item sprites rather than illustrations (1000 gives
			// "item1"), so they do not stop a skip.
			if(curNodeData.nIilluNum >= 0 && curNodeData.nIilluNum < 1000)
			{
				bSkipable = true;
			}
			
			if(curNodeData.strDevComment != string.Empty)
			{
				switch(curNodeData.strDevComment)
				{
				case "/~캐릭터 선택~/":
				case "주인공이름 설정":
					bSkipable = true;
					break;
				}
			}
			
			CheckEndingItem[] checkEnds = ResManager.shared().CheckEndingItems;
			for(int i = 0; i < checkEnds.Length; i++)
			{
				if(checkEnds[i].nHeroNo == gameData.nHeroIndex
				   && checkEnds[i].nScene == curNodeData.nScene
				   && checkEnds[i].nLineCheckEnding == curNodeData.nLineNum)
				{
					bSkipable = true;
					break;
				}
			}
			
			if(bSkipable == true)
			{
				ltSkipNextLine.Add(curNodeData);
				Debug.Log("Skip Target (" + curNodeData.nLineNum + ")=> " + curNodeData.strDevComment);
			}
			
			nTmpLineCur++;
		} // End for
		
		// Handed over once built, so skip on the main thread never meets a list still being filled.
		m_ltSkipNextLine = ltSkipNextLine;
	}
	
	void OnPreLoadResourceOnThread()
	{
		if(m_nPreloadedLineCur <= m_curLineItem.nLineNum)
		{
		  m_nPreloadedLineCur = m_curLineItem.nLineNum + 1;
		}
		
		int nPreloadCounter = m_appData.appValue.nPreloadLineCount;
		while(m_nPreloadedLineCur < m_curLineItem.nLineNum + nPreloadCounter)
		{
			StorydataItem lineItem = (StorydataItem)m_curScene.Get(m_nPreloadedLineCur + 1);
			
			if(lineItem == null)
			{
				break;
			}

			if(lineItem.nBgmNum >= 0)
			{
				// Resource names are 1-based: nBgmNum 0 prepares "bgm1".
				ResManager.shared().PrepareAudioClip("bgm" + (lineItem.nBgmNum + 1), null, null, 0, lineItem.nLineNum);
			}
			
			if(lineItem.nEffectNum >= 0)
			{
				ResManager.shared().PrepareAudioClip("effect" + (lineItem.nEffectNum + 1), null, null, 0, lineItem.nLineNum);
			}

			for(int i = 0; i < lineItem.nActor.Length; i++)
			{
				PreviewActor.PrepareAvatar(lineItem.nActor[i], lineItem.nFace[i] + 1, lineItem.nLineNum);
			}
			
			PreviewActor.PrepareAvatar(lineItem.nDiologActor, lineItem.nDiologFace + 1, lineItem.nLineNum);

			if(lineItem.nBG >= 0)
			{
				ResManager.shared().PrepareSprite("bg" + (lineItem.nBG + 1), null, null, 0, lineItem.nLineNum);
			}

			if(lineItem.nIilluNum >= 0)
			{
				if(lineItem.nIilluNum >= 1000)
				{
					// Item sprites count from 1000 (1000 gives "item1"); illustrations from 0 (5
					// gives "illust6").
					ResManager.shared().PrepareSprite("item" + (lineItem.nIilluNum - 999), null, null, 0, lineItem.nLineNum);
				}
				else
				{
					ResManager.shared().PrepareSprite("illust" + (lineItem.nIilluNum + 1), null, null, 0, lineItem.nLineNum);
				}
			}
			
			if(DEBUG_MODE)
			{
				Debug.Log("Preloaded => " + m_nPreloadedLineCur);
			}
			
			m_nPreloadedLineCur++;
		}
	}
    
    public void ShowDialog(int a_index)
    {
        // Looks up the line by number; a missing number passes null, which ends the scene in the
        // overload below.
        ShowDialog((StorydataItem)m_curScene.Get(a_index));
    }
	
    public void ShowDialog(StorydataItem a_storyItem)
    {
        if(NextLineNum > 0) 
        {
            // The one-shot override from NextLineNum replaces whatever line was requested.
            a_storyItem = (StorydataItem)m_curScene.Get(NextLineNum);
            NextLineNum = -1;
        }
        
        // Clears every auto-play flag left by the previous line, so a typing or voice flag from
        // that line cannot hold up the new one; its typing stops too, so it cannot write its text
        // over the new line's.
        m_dicAutoPlayFlag.Clear();
        StopCoroutine("DIalogTyping");
        
		// The previous line's voice and effect object are removed before the new line is built.
		SoundManager.current.StopVoice();
		
		if(effect != null)
			Destroy(effect);
		
		// The previous line is kept so background, music and standings are only reloaded when they
		// change.
		StorydataItem _old = m_curLineItem;
		m_curLineItem = a_storyItem;
		if(m_curLineItem == null)
		{
			// Running past the last line, or a jump to a missing line, ends the scene here.
			EndScene();
			return;
		}
		
		// A spaced form of the player-name placeholder is first joined into the unspaced one, then
		// replaced by the player's name. The change is written back into the scene's line item, so
		// later reads of this line get the name already in place.
		m_curLineItem.strDialog = m_curLineItem.strDialog.Replace("주인공 이름", "주인공이름");
		m_curLineItem.strDialog = m_curLineItem.strDialog.Replace("주인공이름", gameData.strPlayerName);
		CurLineNum = a_storyItem.nLineNum;
		
        // Storing the line number makes it the resume point that OnPopView saves.
        heroInfo.nLine = m_curLineItem.nLineNum;
        
        if(m_curLineItem.nBG > 0)
        {
            // Only values above 0 are copied into heroInfo, so a line with background or music 0
            // leaves the stored ones unchanged.
            heroInfo.nBG = m_curLineItem.nBG;
        }
        
        if(m_curLineItem.nBgmNum > 0)
        {
            heroInfo.nBGM = m_curLineItem.nBgmNum;
        }

		if (m_curLineItem != null)
		{
			if(heroInfo.nLine == 6 && heroInfo.nScene == 1)
			{
				if(clock != null)
				{
					Destroy(clock);
				}
			}
			
			// When both the previous and the current comment hold the scale marker, the standing
			// keeps its zoom and offset; otherwise scale, offset and fades are reset.
			if(m_strBeforeDevComment.IndexOf("확대") >= 0
			   && m_curLineItem.strDevComment.IndexOf("확대") >= 0)
			{
				
			}
			else
			{
				StandingBG.enabled = false;
				TransAniStanding.ClearAnimation();
				TransAniStanding.transform.localPosition = Vector3.zero;
				ScaleAniStanding.ClearAnimation();
				ScaleAniStanding.transform.localScale = Vector3.one;
				
				for(int i = 0; i < AlphaAniStanding.Length; i++)
				{
					AlphaAniStanding[i].enabled = false;
				}
			}
			
			for (int i = 0; i < Standings.Length; i++)
			{
				Standings[i].localRotation = Quaternion.Euler(0, 0, 0);
			}

			// A pending standing fade-out queued by the previous line is cancelled.
			HProcManager.ClearProc("RUNAWAY");

			SelectObj.SetActive(false);
			
			// Skip and back are allowed only for replays, side stories, or scenes finished before
			// (see IsSkipScene).
			bool bSkipable = IsSkipScene();
			SkipBtn.GetComponent<Button>().interactable = bSkipable;
			BackBtn.SetActive(bSkipable);

			View.transform.localPosition = Vector3.zero;
			HintBtn.SetActive(m_curLineItem.nTalkType == 0 ? false : true);
			
			string m_strName = (char)('a' + m_curLineItem.nActor[0]) + string.Empty;
			
            BGText.text = string.Empty;
            BGText.gameObject.SetActive(false);
            
			if(m_curLineItem.nScene == 1 && m_curLineItem.nLineNum >= 7 && m_curLineItem.nLineNum <= 16 && gameData.subStoryItem == null)
			{
				KatalkObj.SetActive(true);
				
				if(m_curLineItem.nLineNum == 7)
				{
					KatalkObj.GetComponent<IdoleTalkManager>().SetNum(0, 9);
				}
				
				Dialog.SetActive(false);
				PlayerBox.SetActive(false);
			}
			else if(m_curLineItem.nScene == 1 && m_curLineItem.nLineNum >= 61 && m_curLineItem.nLineNum <= 63 && gameData.subStoryItem == null)
			{
				KatalkObj.SetActive(true);
				
				if(m_curLineItem.nLineNum == 61)
				{
					KatalkObj.GetComponent<IdoleTalkManager>().SetNum(10, 12);
				}
				
				Dialog.SetActive(false);
				PlayerBox.SetActive(false);
			}
			else
			{
				KatalkObj.SetActive(false);
				Dialog.SetActive(true);
                BGText.gameObject.SetActive(false);
				
				if(katalk != null)
				{
					katalk.SetActive(false);
				}
            
                NameText.text = m_curLineItem.strName.Replace("주인공이름", gameData.strPlayerName).Replace("/", "&");

				// Typing starts only when the previous text was completed (isTyping 0), the line
				// has text and that text is not already on screen; it also needs the object named
				// "UIGame(Clone)" to exist.
				if(isTyping == 0) 
				{
					if(m_curLineItem .strDialog != string.Empty)
					{
						if(m_curLineItem.strDialog.CompareTo(DialogText.text) != 0)
	                    {
	                        dialogIndex = 0;
	                        DialogText.text = string.Empty;
							
	                        if(GameObject.Find("UIGame(Clone)"))
	                        {
							    StartCoroutine("DIalogTyping", m_curLineItem);
	                        }
	                    }
					}
				}
			}

			if(m_curLineItem.nTalkType != 0)
			{
				// The "answer" hold stops auto-play from stepping over an unanswered choice;
				// SelectAnswer releases it.
				SetAutoPlayFlag("answer", true);
				
                if(gameData.isReplay == true)
                {
                    // A replay re-takes the stored answer for this hero and scene (default 0) and
                    // jumps straight to its target line, so no choice is shown.
                    int nSelectAnswer = gameData.GetInt("SELECT_ANSWER_" + m_appData.game.nHeroIndex + "_" + m_appData.game.nReplay, 0);
                    isTyping = 0;
                    ShowDialog(m_curLineItem.nSelectGotoLine[nSelectAnswer]);
                    return;
                }
				
				HintBtn.transform.GetChild(0).GetComponent<Image>().preserveAspect = true;
				
				if(gameData.subStoryItem == null)
				{
					HintBtn.SetActive(true);
				}
				else
				{
					HintBtn.SetActive(false);
				}
				
				SelectObj.SetActive(true);
				SkipBtn.GetComponent<Button>().interactable = false;

                // Only choice slots with text are shown; every listener is removed first so a
                // button fires once, and nAnswer holds a copy of i so each delegate keeps its own
                // index.
                for(int i = 0; i < m_ltAllocSelectItems.Length; i++)
                {
                    int nAnswer = i;
                    if(m_curLineItem.strSelect[nAnswer].Length > 0)
                    {
                        m_ltAllocSelectItems[i].transform.GetComponent<Button>().onClick.RemoveAllListeners();
                        m_ltAllocSelectItems[i].transform.GetComponent<Button>().image.color = Color.white;
                        m_ltAllocSelectItems[i].transform.Find("Text").GetComponent<Text>().text = m_curLineItem.strSelect[nAnswer];
                        m_ltAllocSelectItems[i].transform.GetComponent<Button>().interactable = true;
                        m_ltAllocSelectItems[i].transform.GetComponent<Button>().onClick.AddListener(delegate {
                            SelectAnswer(nAnswer);
                        });
                        m_ltAllocSelectItems[i].SetActive(true);
                    }
                    else
                    {
						m_ltAllocSelectItems[i].SetActive(false);
                    }
                }

				HintItem hintItem = ResManager.shared().GetHintItem(gameData.nHeroIndex, heroInfo.nScene, m_curLineItem.nLineNum);
				
				HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
				
				// The hint is offered for purchase only when one exists and the user owns neither
				// its item nor item 50000 plus the hero number (hero 2 gives 50002); otherwise the
				// hint marks are applied at once and the button is hidden.
				if(hintItem != null && !DataManager.shared().appData.user.HasItem(hintItem.nResNo) && !DataManager.shared().appData.user.HasItem(50000 + heroInfo.nHeroNo))
				{
					Text getBtnText = HintBtn.gameObject.GetComponent<Text>();
					if(getBtnText != null)
					{
						getBtnText.text = hintItem.nPrice.ToString();
					}
					HintBtn.SetActive(true);
					HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate{ShowHintPopup();});
				}
				else
				{
					ShowHint(1, string.Empty);
					HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate{ShowHint(1, string.Empty);});
					HintBtn.SetActive(false);
				}
			}

			if(BG.sprite == null && isMidLoad == true)
			{
				isMidLoad = false;
				// After ShowPre cleared the background, it and the music are restored from
				// heroInfo rather than from the line.
				ResManager.LoadSpriteItem bgSprit = ResManager.shared().LoadSprite("bg" + (heroInfo.nBG + 1), 0);
				bgSprit = ResManager.shared().LoadSprite("bg" + (heroInfo.nBG + 1), 0);

				if (bgSprit != null)
				{
					BG.sprite = bgSprit.sprite;
					BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG);
					
					// Backgrounds 162 to 176 (1-based) also unlock an illustration numbered the
					// background plus 10855; nBG 161 gives 162 and unlocks 11017.
					if(heroInfo.nBG + 1 >= 162 && heroInfo.nBG + 1 <= 176)
					{
						AppManager.current.AddIllust(heroInfo.nBG + 1 + 10855);
					}
				}
				
				ResManager.shared().PlayAudioClipBGM("bgm" + (heroInfo.nBGM + 1));
			}

			// The background is only reloaded when it differs from the previous line's or on the
			// first line, and it fades in over 0.5 s.
			if(_old == null || (_old != null && _old.nBG != m_curLineItem.nBG))
			{
				if(m_curLineItem.nBG >= 0)
				{
					ResManager.LoadSpriteItem bgSprit = ResManager.shared().LoadSprite("bg" + (m_curLineItem.nBG + 1), 0);

			        if (bgSprit != null)
			        {
			            BG.sprite = bgSprit.sprite;
			            BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG);
                        BG.GetComponent<HAlphaAnimation>().ClearAnimation();
			            BG.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0.0f, 0.0f, 1, 0.5f, 0, null);
						
						if(m_curLineItem.nBG + 1 >= 162 && m_curLineItem.nBG + 1 <= 176)
						{
							AppManager.current.AddIllust(m_curLineItem.nBG + 1 + 10855);
						}
			        }
				}
			}
			
			// Music restarts only when the number changes, so a run of lines with the same number
			// keeps one track playing.
			if(_old == null || (_old != null && _old.nBgmNum != m_curLineItem.nBgmNum))
			{
				if(m_curLineItem.nBgmNum >= 0)
				{
					ResManager.shared().PlayAudioClipBGM("bgm" + (m_curLineItem.nBgmNum + 1));
				}
			}
			
			if(m_curLineItem.nEffectNum >= 0)
			{
				Debug.Log("m_curLineItem.nEffectNum : " + (m_curLineItem.nEffectNum + 1));
				
				ResManager.shared().PlayAudioClipEffect("effect" + (m_curLineItem.nEffectNum + 1));
			}

			// Standings are shown when the first actor is above 0, or is 0 with the player-name
			// placeholder in a side story, and that actor is not the speaker, who has
			// PlayerStanding instead. A change of first actor calls SetStanding(false); otherwise
			// both standing slots are made transparent.
			if(((m_curLineItem.nActor != null && m_curLineItem.nActor[0] > 0) || (m_curLineItem.nActor[0] == 0 && m_curLineItem.strName == "주인공이름" && gameData.subStoryItem != null))
			   && m_curLineItem.nActor[0] != m_curLineItem.nDiologActor)
			{
				if(_old != null && _old.nActor[0] != m_curLineItem.nActor[0])
				{
					SetStanding(false);
				}
				else
				{
					SetStanding();
				}
			}
			else
			{
				for(int i = 0; i < 2; i++)
				{
					for(int j = 0; j < StadingObj.transform.GetChild(i).childCount; j++)
					{
						StadingObj.transform.GetChild(i).GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 0);
					}
				}
			}

			if(_old != null && _old.nDiologActor != m_curLineItem.nDiologActor)
            {
                SetPlayerStanding(false);
            }
            else
            {
                SetPlayerStanding();
            }
            
            // Name box sprite 0 when the name matches the speaker (placeholder for actor 0,
            // HERO_1_NAME to HERO_4_NAME for 1 to 4); 1 with no name; 3 when a name is set and the
            // first face is negative, or whenever the dialog holds "["; 2 otherwise.
            if((m_curLineItem.strName.Contains("주인공이름") && m_curLineItem.nDiologActor == 0) || 
               (m_curLineItem.strName.Contains(Language.GetString("HERO_1_NAME")) && m_curLineItem.nDiologActor == 1) || 
               (m_curLineItem.strName.Contains(Language.GetString("HERO_2_NAME")) && m_curLineItem.nDiologActor == 2) ||
               (m_curLineItem.strName.Contains(Language.GetString("HERO_3_NAME")) && m_curLineItem.nDiologActor == 3) ||
               (m_curLineItem.strName.Contains(Language.GetString("HERO_4_NAME")) && m_curLineItem.nDiologActor == 4))
            {
                NameBoxImg.sprite = NameBoxImgs[0];
            }
            else if(m_curLineItem.strName == string.Empty)
            {
                NameBoxImg.sprite = NameBoxImgs[1];
            }
            else if(m_curLineItem.strName != string.Empty && (m_curLineItem.nFace[0] < 0) || m_curLineItem.strDialog.Contains("["))
            {
                NameBoxImg.sprite = NameBoxImgs[3];
            }
            else
            {
                NameBoxImg.sprite = NameBoxImgs[2];
            }

			MiniIllu.SetActive(false);
			Iillust.transform.localScale = BG.transform.localScale;
			
			if (m_curLineItem.nIilluNum >= 0)
			{
				MiniIllu.transform.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
				
				// Numbers 12 and up are mini illustrations named from 1 (12 gives "m-illust1");
				// lower numbers are full-screen ones named from 1 (0 gives "illust1").
				if(m_curLineItem.nIilluNum >= 12)
				{
					ResManager.LoadSpriteItem illustSprite = ResManager.shared().LoadSprite("m-illust" + (m_curLineItem.nIilluNum - 11), 0);
					
					IllustItem[] illustItems = ResManager.shared().IllustItems;
					
					// Picks the entry named after the mini illustration as illuItem, and unlocks
					// the full illustration with the line's number when the user lacks it.
					for(int i = 0; i < illustItems.Length; i++)
					{
						if(!(("illust" + (m_curLineItem.nIilluNum + 1)) == (illustItems[i].strResName) && illustItems[i].nIllustType == 1))
						{
							MiniIllu.transform.localPosition = new Vector2(0, 0);

							if(("m-illust" + (m_curLineItem.nIilluNum - 11)) == (illustItems[i].strResName))
							{
								illuItem = illustItems[i];
								break;
							}
						}
						
						if((("illust" + (m_curLineItem.nIilluNum + 1)) == illustItems[i].strResName) && !DataManager.shared().appData.user.HasItem(illustItems[i].nResNo))
						{
							AppManager.current.AddIllust(illustItems[i].nResNo);
						}
					}
					
					if(illustSprite != null)
					{
						if(MiniIllu.activeSelf == false)
						{
							Iillust.GetComponent<HAlphaAnimation>().ClearAnimation();
							Iillust.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0.0f, 0.0f, 1, 1.0f, 0, null);
						}
						MiniIllu.SetActive(true);
						MiniIllu.transform.localPosition = new Vector2(0, 180);
						MiniIllu.transform.Find("Image").GetComponent<Image>().sprite = illustSprite.sprite;
						MiniIllu.transform.Find("Image").GetComponent<Image>().SetNativeSize();
						StadingObj.SetActive(false);
					}
				}
				else
				{
					ResManager.LoadSpriteItem illustSprite = ResManager.shared().LoadSprite("illust" + (m_curLineItem.nIilluNum + 1), 0);

					if(illustSprite != null)
					{
						IllustItem[] illustItems = ResManager.shared().IllustItems;

						// The fade-in only runs when no full illustration was showing, so
						// consecutive illustration lines do not flash.
						if(Iillust.gameObject.activeSelf == false)
						{
							Iillust.GetComponent<HAlphaAnimation>().ClearAnimation();
							Iillust.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0.0f, 0.0f, 1, 1.0f, 0, null);
						}

						// illuItem takes the first entry with this name whose nIllustType is not
						// 1.
						for(int i = 0; i < illustItems.Length; i++)
						{
							if(("illust" + (m_curLineItem.nIilluNum + 1)) == (illustItems[i].strResName))
							{
								if(illustItems[i].nIllustType == 1)
								{
									continue;
								}
								
								illuItem = illustItems[i];
								break;
							}
						}

						Iillust.gameObject.SetActive(true);
						Iillust.sprite = illustSprite.sprite;
						
						for(int i = 0; i < illustItems.Length; i++)
						{
							if(("illust" + (m_curLineItem.nIilluNum + 1)) == (illustItems[i].strResName))
							{
								if(!DataManager.shared().appData.user.HasItem(illustItems[i].nResNo))
								{
									AppManager.current.AddIllust(illustItems[i].nResNo);
								}
							}
						}
						// Every standing child except the last is made transparent before the
						// standings object is hidden behind the illustration.
						for (int i = 0; i < StadingObj.transform.childCount - 1 ; i++)
						{
							for(int j = 0; j < StadingObj.transform.GetChild(i).childCount; j++)
							{
								StadingObj.transform.GetChild(i).GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 0);
							}
						}
						StadingObj.SetActive(false);
					}
				}
			}
			else
			{
				MiniIllu.SetActive(false);
				Iillust.color = new Color(1, 1, 1, 0);
				Iillust.gameObject.SetActive(false);
			}

			bDevActionProcessed = false;
			// Two passes read the comment: the first matches exact text and sets
			// bDevActionProcessed only on a known case; the second matches the text with spaces
			// removed.
			if (m_curLineItem.strDevComment != string.Empty)
			{
				bDevActionProcessed = true;

				switch(m_curLineItem.strDevComment)
				{
					case "주인공이름 설정":
					// Name entry is skipped in replays. Otherwise the popup opens, the "default"
					// hold pauses auto-play until SetName releases it, and skip stops.
					if(m_appData.game.isReplay == false)
					{
						NamePopup.SetActive(true);
						Dialog.SetActive(false);
						PlayerStanding.SetActive(false);
						SetAutoPlayFlag("default", true);
						if(isSkip == true) SetSkip();
					}
					break;

					case "화면 흔들거리는 효과":
						OnEarthquake();
						break;

					case "집중선":
						PlayEffect(Effects[8], 1, new Vector3());
						break;

					case "문자 끝":
						if(katalk != null)
						{
							Destroy(katalk);
						}
					break;
					
					case "bgm 없애주세요.":
						SoundManager.current.StopBGM();
						break;
					default:
						Debug.Log("m_curLineItem.strDevComment : " + m_curLineItem.strDevComment);
						bDevActionProcessed = false;
						break;
				}
				
				// Scale cases zoom the standing with per-actor offsets only when the previous
				// comment differed, so a second line with the same marker does not stack another
				// zoom; the slide case starts at x -1280 and moves to 0 over 0.5 s.
				switch(m_curLineItem.strDevComment.Replace(" ", string.Empty))
				{
					case "확대1":
					if(m_curLineItem.nActor != null && m_curLineItem.nActor.Length > 0 && m_strBeforeDevComment.Replace(" ", string.Empty).CompareTo(m_curLineItem.strDevComment.Replace(" ", string.Empty)) != 0)
					{
						
						switch(m_curLineItem.nActor[0])
						{
							case 1:
								// Actors 1 to 4 pass scale 1.5 over 0.5 s with vertical offsets
								// -300, -400, -425 and -350; the second scale case uses 2.0 with
								// offsets -600, -800, -850 and -700.
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 1.5f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -300, 0.5f, true);
								break;
							case 2:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 1.5f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -400, 0.5f, true);
								break;
							case 3:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 1.5f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -425, 0.5f, true);
								break;
							case 4:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 1.5f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -350, 0.5f, true);
								break;
						}
					}
					break;
					
					case "확대2":
					if(m_curLineItem.nActor != null && m_curLineItem.nActor.Length > 0 && m_strBeforeDevComment.Replace(" ", string.Empty).CompareTo(m_curLineItem.strDevComment.Replace(" ", string.Empty)) != 0)
					{
						switch(m_curLineItem.nActor[0])
						{
							case 1:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 2.0f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -600, 0.5f, true);
								break;
							case 2:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 2.0f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -800, 0.5f, true);
								break;
							case 3:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 2.0f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -850, 0.5f, true);
								break;
							case 4:
								ScaleAniStanding.AddScaleAnimation(ScaleAniStanding.transform.localScale.x, ScaleAniStanding.transform.localScale.x, 2.0f, 0.5f);
                                TransAniStanding.AddGotoAnimation(0, -700, 0.5f, true);
								break;
						}
					}
					break;

					case "나타남":
						TransAniStanding.transform.localPosition = new Vector3(-1280, 0, 0);
						TransAniStanding.AddGotoAnimation(0, 0, 0.5f, true);
						break;

					case "사라짐":
						// The fade-out is queued 0.8 s later under "RUNAWAY", so moving to the
						// next line before then cancels it.
						HProcManager.RunOnMainThread(new HProcManager.CallbackFunc(OnRunAwayStanding), 0.8f, 0, "RUNAWAY");
						break;
				}
			}
			else
			{
				if(scraps.Count == 4)
				{
					Destroy(effect);
					scraps = new List<string>();
				}
			}

			m_strBeforeDevComment = m_curLineItem.strDevComment;

			if(m_curLineItem.strDevComment != string.Empty)
			{
				// CheckEffect runs only for lines with a comment; other lines hide the past-scene
				// overlay.
				CheckEffect();
			}
			else
			{
				PastBG.gameObject.SetActive(false);
			}
			
			CallCheck();

			// Silent control lines, with no text, no first actor, no handled comment, no choice,
			// none of the listed marker and no illustration, are passed through at once.
			if(m_curLineItem.strDialog.Length < 1)
			{
				if(m_curLineItem.nActor == null || m_curLineItem.nActor[0] < 0)
				{
					if(bDevActionProcessed == false
						&& m_curLineItem.nTalkType == 0
						&& !m_curLineItem.strDevComment.Contains("인터넷 기사글")
						&& m_curLineItem.nIilluNum < 0)
					{
						ShowNext();
						return;
					}
				}
			}

            // Auto-play is re-armed on each line so the delay counts from the line's start; when
            // off, SetAutoPlay(false) only refreshes the view.
            HProcManager.ClearProc("AUTO_PLAY");
            if(m_bAutoPlay == true)
            {
	            HProcManager.RunOnMainThread(new HProcManager.CallbackFuncArg(OnAutoPlayNextLine), null, m_fAutoPlayTimeMode[m_nAutoPlayTimeModeIndex], 0, "AUTO_PLAY");
            }
            else
            {
                SetAutoPlay(false);
            }
		}
		else
		{
			EndScene();
		}
    }
	
    void OnRunAwayStanding()
    {
		// Plays sound effect 6 and starts an alpha animation on each standing that is active.
		SoundManager.current.PlayEffect(SoundManager.current.Effects[6]);

		for(int i = 0; i < AlphaAniStanding.Length; i++)
		{
			if(!AlphaAniStanding[i].gameObject.activeSelf) continue;
			AlphaAniStanding[i].enabled = true;
		    AlphaAniStanding[i].AddAlphaAnimation(1, 1.0f, 0, 0.3f);
		}
    }
	
	/// <summary>
	/// While true, ShowNext returns without advancing; OnAnimationEnd clears it and advances.
	/// </summary>
	private bool m_bLockNext = false;
	
	public void EndScene()
    {
		// Ends the scene in a fixed order: stop skip and preload, commit love points, record
		// progress and unlocks, save, reset sound and cache, then leave by fade or next frame.
		bool bFadeOut = true;

		if(isSkip == true) SetSkip();

		HProcManager.ClearProc("PRE_LOAD_RESOURCE");
		
		if(m_appData.game.isReplay == false)
        {
			for(int i = 0; i < m_nTmpAddLovePoint.Length; i++)
			{
				if(m_nTmpAddLovePoint[i] > 0)
				{
					// A hero who gained more than 10 points this scene gets the point effect
					// before the points are added.
					if(m_nTmpAddLovePoint[i] > 10)
					{
						ShowPointEffect();
					}
					gameData.AddLovePoint(i + 1, m_nTmpAddLovePoint[i]);
				}
			}
		}

		if(m_appData.game.isReplay == false 
		   && gameData.subStoryItem == null)
		{
			if(heroInfo.nScene <= 1)
			{
				// Marks the scene as seen so IsSkipScene allows skipping it next time; keys look
				// like "SKIP_SCENE_PROLOGUE_1" or "SKIP_SCENE_2_5".
				DataManager.SetBool("SKIP_SCENE_PROLOGUE_" + heroInfo.nScene, true);
			}
			else
			{
				DataManager.SetBool("SKIP_SCENE_" + gameData.nHeroIndex + "_" + heroInfo.nScene, true);
			}
			
			AppManager.current.CheckSceneNewsfeed();
			
			if(heroInfo.nScene == 1)
			{
				for(int i = 0; i < gameData.HeroInfos.Length; i++)
				{
					gameData.HeroInfos[i].nScene = 2;
					gameData.HeroInfos[i].nLine = 1;
				}

				bFadeOut = false;

				SuperView.current.PushSelectHeroView(false);
			}
			else
			{
				CheckScenePromotionItem(2);
				heroInfo.nScene += 1;
				heroInfo.nLine = 1;
				
				CheckEnding();
			}
		}

		if(m_appData.game.isReplay == false
		   && gameData.subStoryItem == null)
		{
			if(m_appData.game.bPrologue == true)
			   m_appData.game.bPrologue = false;

			int HeroPlayIndex = gameData.nHeroIndex;

			// Both maxima are high-water marks: they are only raised, never lowered.
			if(heroInfo.nScene > DataManager.GetInt("MAX_SCENE_" + HeroPlayIndex, 0))
			{
				DataManager.SetInt("MAX_SCENE_" + HeroPlayIndex, heroInfo.nScene);
			}

			int lovePoint = gameData.GetLovePoint(gameData.nHeroIndex, false);
			if(lovePoint > DataManager.GetInt("MAX_LOVEPOINT_" + HeroPlayIndex, 0))
			{
				DataManager.SetInt("MAX_LOVEPOINT_" + HeroPlayIndex, lovePoint);
			}

			if(illuItem != null)
			{
				// An illustration whose name lacks "m" ends the scene with the ending popup
				// instead of the fade; every illustration from the scene is unlocked.
				if(!illuItem.strResName.Contains("m") || gameData.subStoryItem != null)
				{
					bFadeOut = false;

					SuperView.current.PushEndingPopup(illuItem);
				}

				AppManager.current.AddIllust(illuItem.nResNo);
			}

			gameData.SaveData(false);
			m_appData.user.nLastSelectHero = gameData.nHeroIndex;
			m_appData.user.SaveData();
		}
		else if(gameData.subStoryItem != null && gameData.subStoryItem.nResNo % 10 == 3)
		{
			bFadeOut = false;
			illuItem.nIllustType = 1;
			AppManager.current.AddIllust(illuItem.nResNo);
			SuperView.current.PushEndingPopup(illuItem);
		}
		
		SoundManager.current.StopVoice();
		SoundManager.current.StopEffect();
		SoundManager.current.PlayMainBGM();
		m_appData.resManager.ClearCache(false);

		Debug.Log("끝");

		// The fade runs 2 s and calls OnPopView at its end; otherwise the view is popped on the
		// next frame.
		if(bFadeOut == true)
        {
            AlphaAniFadeout.gameObject.SetActive(true);
            AlphaAniFadeout.AlphaAnimation(0, 0, 1, 2.0f, 0, OnPopView);
        }
        else
        {
            HProcManager.RunNextFrameOnMainThread(new HProcManager.CallbackFunc(OnPopView), "none", 1);
        }
    }
	
	void OnCheckAd()
	{
		if(m_appData.user.bBannerOff == false)
		{
			// Ads are skipped when banners are off and after scenes 11, 16 and 20.
			int sceneIndex = gameData.HeroInfos[gameData.nHeroIndex - 1].nScene;
			if(sceneIndex == 11
			   || sceneIndex == 16
			   || sceneIndex == 20)
			{
				return;
			}
			
			bool isPlayMovie = true;
			
			// With a movie count of 3, every third eligible scene end plays a movie ad; a scene
			// that plays one does not advance the interstitial counter.
			if(m_appData.appValue.nMovieAdSceneCount > 0)
			{
				MovieAdCountCur++;
				
				if(MovieAdCountCur >= m_appData.appValue.nMovieAdSceneCount)
				{
					MovieAdCountCur = 0;
					isPlayMovie = false;

					AppManager.current.CallMovieAd(false);
				}
			}
			
			if(isPlayMovie == true
			   && m_appData.appValue.nFadSceneCount > 0)
			{
				FadCountCur++;
				
				if(FadCountCur >= m_appData.appValue.nFadSceneCount)
				{
					FadCountCur = 0;
					AdManager.current.ShowFad();
				}
			}
		}
	}
	
	public void OnAnimationEnd()
	{
		m_bLockNext = false;
		ShowNext();
	}
    
    public void OnNextBtn()
    {
		if(m_curLineItem == null) return;

        // In the chat-message view taps go to that view and nothing else runs.
        if(KatalkObj.activeSelf)
        {
            KatalkObj.GetComponent<IdoleTalkManager>().ShowNext();
            return;
        }

		if(isSkip == true) SetSkip();
        
		// While text is still typing (and speed is not the instant level 1), a tap only moves
		// dialogIndex to the end so DIalogTyping shows the full text on its next tick.
		if(m_curLineItem.strDialog.Length > dialogIndex && typingSpeedlevel != 1)
		{
			dialogIndex = m_curLineItem.strDialog.Length;
			return;
		}

		StopAutoSkip();
		ShowNext();
    }
    
    public void ShowNext()
    {
		if(m_curLineItem == null) return;
		
		SoundManager.current.StopVoice();

		// Lines whose comment holds the prologue marker show the profile effect on the first call
		// and return; the next call finds the effect set and moves on, since ShowDialog destroys
		// the effect when a line starts.
		if(m_curLineItem.strDevComment.Contains("프롤로그") && effect == null)
		{
			PlayEffect(Effects[6], 1, new Vector3());
			return;
		}
	
		if(m_bLockNext)
		{
			return;
		}

		// First call on a line with text completes it instead of advancing.
		if(isTyping == 0)
		{
			if(m_curLineItem.strDialog != string.Empty)
			{
				isTyping = 1;
				DialogText.text = m_curLineItem.strDialog.Replace("주인공이름", gameData.strPlayerName);
				return;
			}
		}

		// An open choice or rival panel blocks advancing until it is resolved.
		if(SelectObj.activeSelf) return;
        if(rivalObj != null)
        {
            if(rivalObj.activeSelf)
                return;
        }
		
		isTyping = 0;

        // An explicit jump wins over nextLine; a jump to 99999 or to a missing line ends the
        // scene.
        if(m_curLineItem.nNextDialog > 0)
        {
			if (m_curScene.Get(m_curLineItem.nNextDialog) != null)
            {
                if(m_curLineItem.nNextDialog == 99999)
                {
                    EndScene();
                }
                else
                {
				    ShowDialog(m_curLineItem.nNextDialog);
                }
			}
			else
			{
				EndScene();
			}
		}
		else
		{
			// A null nextLine ends the scene inside ShowDialog.
			ShowDialog(m_curLineItem.nextLine);
		}
    }

	public void ShowPre()
	{
		StopAutoSkip();
		SoundManager.current.StopVoice();
		
		// Steps back one line, and only onto a plain line: no choice, no name-entry comment and no
		// jump. Otherwise nothing happens.
		if(m_curLineItem.nLineNum > 1)
		{
			StorydataItem prevLineitem = (StorydataItem)m_curScene.Get(m_curLineItem.nLineNum - 1);
			
			if(prevLineitem.nTalkType == 0 
			   && !prevLineitem.strDevComment.Contains("주인공이름")
				&& prevLineitem.nNextDialog < 0)
			{
				// If the previous line sets no background but the current one does, the nearest
				// earlier background is written into the previous line, and the background is
				// cleared so ShowDialog reloads it from heroInfo.
				if(prevLineitem.nBG < 0 && m_curLineItem.nBG >= 0)
				{
					for(int i = prevLineitem.nLineNum; i > 0; i--)
					{
						StorydataItem item = (StorydataItem)m_curScene.Get(i);
						if(item.nBG >= 0)
						{
							prevLineitem.nBG = item.nBG;
							break;
						}
					}
					
					BG.sprite = null;
					isMidLoad = true;
				}

				dialogIndex = 0;
				ShowDialog(prevLineitem);
				// The full text is set after ShowDialog, so the earlier line appears complete.
				DialogText.text = prevLineitem.strDialog.Replace("주인공이름", gameData.strPlayerName);
			}
			else
			{
				return;
			}
		}
	}
    
    public void OnSkipBtn()
    {
        SetAutoPlay(false);
        
        // Drops targets at or before the current line; i-- keeps the index on the entry that slid
        // into the removed slot.
        for(int i = 0; i < m_ltSkipNextLine.Count; i++)
        {
            if(m_ltSkipNextLine[i].nLineNum <= m_curLineItem.nLineNum)
            {
                m_ltSkipNextLine.RemoveAt(i);
                i--;
            }
        }
        
        if(m_ltSkipNextLine.Count > 0)
        {
            StorydataItem curNodeData = m_curLineItem;
            StorydataItem nextSkipTarget = m_ltSkipNextLine[0];
            m_ltSkipNextLine.RemoveAt(0);
            
            // When the target sets no background or music, the path from the current line to it is
            // walked, following jumps and ending branches, and the last background and music seen
            // are written into the target.
            if(nextSkipTarget.nBG < 0 || nextSkipTarget.nBgmNum < 0)
            {		
				int nBGOld = -1;
				int nBGMOLd = -1;
				while(curNodeData != null)
				{
					if(curNodeData == nextSkipTarget)
					{
						break;
					}

					if(curNodeData.nBG >= 0 && curNodeData.nBG != nBGOld)
					{
						nBGOld = curNodeData.nBG;
					}
					
					if(curNodeData.nBgmNum >= 0 && curNodeData.nBgmNum != nBGMOLd)
					{
						nBGMOLd = curNodeData.nBgmNum;
					}
					
					bool bOver = false;
					CheckEndingItem[] checkEnds = ResManager.shared().CheckEndingItems;
					for(int i = 0; i < checkEnds.Length; i++)
					{
						if(checkEnds[i].nHeroNo == gameData.nHeroIndex
						   && checkEnds[i].nScene == heroInfo.nScene
						   && checkEnds[i].nLineCheckEnding == curNodeData.nLineNum)
						{
							bOver = true;
							HeroInfoItem heroInfoItem = ResManager.shared().HeroInfoItems[gameData.nHeroIndex - 1];
							
							// Love points below the sad threshold go to the normal ending line,
							// from sad up to below happy to the bad ending line, otherwise to the
							// happy line; with sad 30, happy 60 and 45 points the bad ending line
							// is used.
							if(gameData.GetLovePoint(gameData.nHeroIndex, true) < heroInfoItem.nSadEndPoint)
							{
								curNodeData = (StorydataItem)m_curScene.Get(checkEnds[i].nLineNormalEnding);
							}
							else if(gameData.GetLovePoint(gameData.nHeroIndex, true) >= heroInfoItem.nSadEndPoint 
							        && gameData.GetLovePoint(gameData.nHeroIndex, true) < heroInfoItem.nHappyEndPoint)
							{
								curNodeData = (StorydataItem)m_curScene.Get(checkEnds[i].nLineBadEnding);
							}
							else
							{
								curNodeData = (StorydataItem)m_curScene.Get(checkEnds[i].nLineHappyEnding);
							}
						}
					}
					
					if(bOver == false)
					{
						if(curNodeData.nNextDialog > 0)
						{
							// A jump of 99999 or more makes the current node the target and clears
							// the remaining targets; a jump to a missing line makes the target
							// null, and ShowDialog(null) then ends the scene.
							if (curNodeData.nNextDialog >= 99999)
							{
								m_ltSkipNextLine.Clear();
								nextSkipTarget = curNodeData;
								break;
							}
							
							curNodeData = (StorydataItem)m_curScene.Get(curNodeData.nNextDialog);
							if(curNodeData == null)
							{
								m_ltSkipNextLine.Clear();
								nextSkipTarget = null;
								break;
							}
						}
						else
						{
							curNodeData = curNodeData.nextLine;
						}
					}
				} // End while
				
				if(nextSkipTarget != null)
				{
					if(nextSkipTarget.nBgmNum < 0)
					{
						nextSkipTarget.nBgmNum = nBGMOLd;
					}

					if(nextSkipTarget.nBG < 0)
					{
						nextSkipTarget.nBG = nBGOld;
					}
				}
            } // End if
            
            isTyping = 0;
            ShowDialog(nextSkipTarget);
        }
        else
        {
            // No skip target left means skipping runs to the end of the scene.
            EndScene();
        }
    }

	public void ShowHint(int a_btnIndex, object a_objArg)
	{
		// Button 0 buys the hint and marks choices once the purchase callback reports success; 101
		// does nothing; any other index marks the choices directly.
		if(a_btnIndex == 0)
		{
			HintItem hintItem = ResManager.shared().GetHintItem(gameData.nHeroIndex, m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene, m_curLineItem.nLineNum);
			AppManager.current.BuyItem(hintItem.nResNo, ShowHintSprite, false);
			HintBtn.SetActive(false);
		}
		else if(a_btnIndex != 101)
		{
            for(int i = 0; i < m_curLineItem.nSelectPoint.Length; i++)
            {
                // Choices worth 10 points or more get HintSprite; SelectObj's children are read in
                // the same order as nSelectPoint.
                if(m_curLineItem.nSelectPoint[i] >= 10)
                {
		            SelectObj.transform.GetChild(i).GetComponent<Button>().image.sprite = HintSprite;
                }
            }
			UnShowHintPopup();
		}
	}
	
	void ShowHintSprite(int a_nRcode, object a_objArg)
	{
		// Result codes 1 and 102 are taken as success; the gold display is refreshed after the
		// purchase.
		if(a_nRcode == 1 || a_nRcode == 102)
		{
            for(int i = 0; i < m_curLineItem.nSelectPoint.Length; i++)
            {
                if(m_curLineItem.nSelectPoint[i] >= 10)
                {
		            SelectObj.transform.GetChild(i).GetComponent<Button>().image.sprite = HintSprite;
                }
            }
            SetGold();
			UnShowHintPopup();
		}
	}

	void SelectAnswer(int a_nAnswer)
	{
		if(m_appData.game.isReplay == false)
		{
			// Love points are kept aside per hero until EndScene commits them; replays never add
			// any.
			m_nTmpAddLovePoint[m_appData.game.nHeroIndex - 1] += m_curLineItem.nSelectPoint[a_nAnswer];
		}

		if(m_appData.game.isReplay == false)
		{
			// The answer is stored under "SELECT_ANSWER_hero_scene", which a replay of this scene
			// reads in ShowDialog to take the same branch.
			gameData.SetInt("SELECT_ANSWER_" + m_appData.game.nHeroIndex + "_" + heroInfo.nScene, a_nAnswer, true);
		}

		if(gameData.subStoryItem != null)
		{
			if(gameData.subStoryItem.nResNo == 11003 || gameData.subStoryItem.nResNo == 11013 || gameData.subStoryItem.nResNo == 11023 || gameData.subStoryItem.nResNo == 11033)
			{
				ShowPointEffect();
			}
		}
		else if(m_curLineItem.nSelectPoint[a_nAnswer] >= 10)
		{
			ShowPointEffect();
		}

		if(m_appData.game.isReplay == false)
		{
			// Records "line,target", for example "42,57"; joined with "/" they give "42,57/80,95",
			// which is stored per hero and scene and read by SetBacklog to follow the taken path.
			m_ltSelectRecords.Add(m_curLineItem.nLineNum + "," + m_curLineItem.nSelectGotoLine[a_nAnswer]);
		}

		string strRecord = string.Empty;
		for(int i = 0; i < m_ltSelectRecords.Count; i++)
		{
			strRecord += m_ltSelectRecords[i];
			if(i < m_ltSelectRecords.Count - 1)
			{
				strRecord += "/";
			}
		}

		DataManager.SetString("HERO" + m_appData.game.nHeroIndex + "_" + heroInfo.nScene + "SELECT", strRecord);

		// Releasing the "answer" hold lets auto-play continue from the chosen branch.
		SetAutoPlayFlag("answer", false);
        
        isTyping = 0;
        
		if(isSkip == true) SetSkip();
		
		ShowDialog(m_curLineItem.nSelectGotoLine[a_nAnswer]);
	}
	
	void BuyGoldIilust(int a_btnIndex, object a_objArg)
	{
		if(a_btnIndex == 0)
		{
			AppManager.current.BuyItem(illu.nResNo, SeletGoldSelect, true);
		}
	}

	void SeletGoldSelect(int a_nRcode, string a_strData)
	{
		if(a_nRcode == 1 || a_nRcode == 102)
		{
			if(m_appData.game.isReplay == false)
			{
				// On a successful purchase the answer at illu.nAnswerIndex is applied like a
				// normal choice, and the record is added after the jump.
				m_nTmpAddLovePoint[heroInfo.nHeroNo - 1] += m_curLineItem.nSelectPoint[illu.nAnswerIndex];
			}

			SoundManager.current.PlayRecvGoldEffect();

			if(m_curLineItem.nSelectPoint[illu.nAnswerIndex] >= 10)
			{
				ShowPointEffect();
			}
			
			SetGold();
			isTyping = 0;

			if(isSkip == true) SetSkip();
			ShowDialog(m_curLineItem.nSelectGotoLine[illu.nAnswerIndex]);
            m_ltSelectRecords.Add(m_curLineItem.nLineNum + "," + m_curLineItem.nSelectGotoLine[illu.nAnswerIndex]);
            
		}
	}

	#region IntroPopup
	public void SetName()
	{
		// Empty fields take the localized default names; a name that fails HString.IsNameString
		// shows an alert and leaves the popup open.
		if(NameBox.text.Length < 1)
		{
			NameBox.text = Language.GetString("HEROIN_DEFAULT_NAME");
		}

		if(LastNameBox.text.Length < 1)
		{
			LastNameBox.text = Language.GetString("HEROIN_DEFAULT_LAST_NAME");
		}
		
		if(!HString.IsNameString(NameBox.text))
		{
		    SuperView.current.PushPopupAlert(Language.GetString("NAME_POPUP_INVALID_MESSAGE"), null, "확인");
		    return;
		}
		
		if(!HString.IsNameString(LastNameBox.text))
		{
		    SuperView.current.PushPopupAlert(Language.GetString("NAME_POPUP_INVALID_MESSAGE"), null, "확인");
		    return;
		}

		gameData.strPlayerName = NameBox.text;
		gameData.strPlayerLastName = LastNameBox.text;

		NamePopup.SetActive(false);

		Dialog.SetActive(true);
		PlayerStanding.SetActive(true);
		// Releasing the "default" hold lets auto-play resume after name entry.
		SetAutoPlayFlag("default", false);
	}
	#endregion

	#region Standing
	void SetStanding(bool isActorEqual = true)
	{
		StadingObj.SetActive(true);

		if(m_curLineItem.strDevComment.Replace(" ", string.Empty).Contains("확대1") && m_curLineItem.nLineNum != 1)
		{
		}
		else if(m_curLineItem.strDevComment.Replace(" ", string.Empty).Contains("확대2") && m_curLineItem.nLineNum != 1)
		{
		}
		else
		{
			StadingObj.transform.localScale = new Vector3(1, 1, 1);
			
			// One actor is centred; two actors sit at x -206 and 229, and the second slot is
			// hidden when only one is shown.
			if(m_curLineItem.nActor.Length == 1)
			{
				StadingObj.transform.GetChild(0).localPosition = new Vector2(0, 0);
				StadingObj.transform.GetChild(1).gameObject.SetActive(false);
			}
			else if(m_curLineItem.nActor.Length == 2)
			{
				StadingObj.transform.GetChild(0).localPosition = new Vector2(-206, 0);
				StadingObj.transform.GetChild(1).gameObject.SetActive(true);
				StadingObj.transform.GetChild(1).localPosition = new Vector2(229, 0);
			}
		}

		for(int i = 0; i < m_curLineItem.nActor.Length; i++)
		{
			// Faces are stored 0-based and passed 1-based; StadingObj needs a child for each actor
			// on the line.
			StadingObj.transform.GetChild(i).GetComponent<PreviewActor>().SetAvatar(m_curLineItem.nActor[i], m_curLineItem.nFace[i] + 1, true);
		}
	}
	#endregion

	#region CallEfect
	private InGameCallItem curCallItem;

	void CallCheck()
	{
		// The call overlay follows the comment. Sub-markers are checked in order, each setting the
		// sprite, so when several are present the last match (CallImages[0]) is the one shown.
		if(m_curLineItem.strDevComment.Contains("전화"))
		{
			Calleffect.SetActive(true);
			CallImage.gameObject.SetActive(false);
			if(m_curLineItem.strDevComment.Contains("기본"))
			{
				CallImage.gameObject.SetActive(false);
			}
			if(m_curLineItem.strDevComment.Contains("꽃"))
			{
				CallImage.sprite = CallImages[2];
				CallImage.gameObject.SetActive(true);
			}
			if(m_curLineItem.strDevComment.Contains("화남"))
			{
				CallImage.sprite = CallImages[1];
				CallImage.gameObject.SetActive(true);
			}
			if(m_curLineItem.strDevComment.Contains("격양"))
			{
				CallImage.sprite = CallImages[0];
				CallImage.gameObject.SetActive(true);
			}
		}
		else
		{
			Calleffect.SetActive(false);
		}
	}

	#endregion
	
	void SetGold()
	{
		Topbar.GetComponent<TopViewManager>().RepreshGold();
	}

	public void OnBackBtn()
	{
		// Auto-play and skip stop first so nothing advances behind the confirmation popup.
		StopAutoSkip();
		if(rivalObj != null)
		{
			SuperView.current.PushPopupAlert(Language.GetString("BACK_CONFIRM_MESSAGE_UIGAME_RIVAL"), GoLobby, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));            
		}
		else
		{
			SuperView.current.PushPopupAlert(Language.GetString("BACK_CONFIRM_MESSAGE"), GoLobby, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));            
		}
	}
	
	public void GoLobby(int a_btnIndex, object a_objArg)
	{
		// Only the OK button leaves; the preload thread is stopped and sound and cache reset
		// before the view is popped on the next frame.
		if(a_btnIndex == UIPopupAlert.BUTTON_OK)
		{
			HProcManager.ClearProc("PRE_LOAD_RESOURCE");
			SoundManager.current.StopEffect();
			SoundManager.current.StopVoice();
			SoundManager.current.PlayMainBGM();
			m_appData.resManager.ClearCache(false);
			HProcManager.RunNextFrameOnMainThread(new HProcManager.CallbackFunc(OnPopView), "none", 1);
		}
	}
	
	void OnPopView()
	{
		if(m_appData.game.isReplay == false
		   && gameData.subStoryItem == null)
		{
            if(m_curLineItem != null && KatalkObj.activeSelf == true)
            {
                // Leaving inside a chat-message block rewinds the resume point to the line before
                // the block, 6 or 60, so the whole block plays again.
                if(m_curLineItem.nLineNum >= 7 && m_curLineItem.nLineNum <= 16)
                {
			        heroInfo.nLine = 6;
                }
                else if(m_curLineItem.nLineNum >= 61 && m_curLineItem.nLineNum <= 63)
                {
			        heroInfo.nLine = 60;
                }
            }

			gameData.SaveData(true);
			m_appData.user.nLastSelectHero = gameData.nHeroIndex;
			m_appData.user.SaveData();
		}
		else
		{
			m_appData.game.isReplay = false;
			
			bool bFanSign = false;
			if(gameData.subStoryItem != null)
			{
				// The fan-sign item is 11003 plus 10 per hero after the first: hero 3 gives 11023.
				int nFanSignItem = 11003 + (gameData.nHeroIndex - 1) * 10;
				if(gameData.subStoryItem.nResNo == nFanSignItem)
				{
				   bFanSign = true;
				}
            }
            
            gameData.subStoryItem = null;
            
            // Side-story and replay changes are dropped by clearing the sub story and reloading
            // the game data from storage.
            m_appData.game.LoadData();
            
			if(bFanSign)
			{
				m_appData.game.SetInt("FAN_SIGN_SCENE_INDEX" , m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1].nScene, true);
			}
		}
		
		HProcManager.ClearProc("AUTO_PLAY");
		SuperView.current.PopView(this);
	}
	
	#region Rival
	void CheckPoint()
	{
        StartCoroutine("EffectRivel");
	}

    IEnumerator EffectRivel()
    {
        rivalObj.transform.Find("StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        rivalObj.transform.Find("CheckBtn").GetComponent<Button>().onClick.RemoveAllListeners();

		// EffectRivel compares the threshold against attraction points; the threshold sits in
		// nSelectPoint[0], or in [1] when [0] is 999, and the two branch targets swap between
		// those cases.
		string[] rivalInfo = m_curLineItem.strSelect[0].Split('`');
        
        if(m_curLineItem.nSelectPoint[0] != 999)
        {
            // Above the player's points means a loss: for example a threshold of 50 against 40
            // points plays effect 2 and, after 2 s, shows the losing branch.
            if(m_curLineItem.nSelectPoint[0] > m_appData.game.GetAtrractionPoint(true))
            {
                PlayEffect(Effects[2], 5, new Vector3());
                yield return new WaitForSeconds(2);
                ShowDialog(m_curLineItem.nSelectGotoLine[0]);
                StorydataItem lineBeforeOtherBranch = (StorydataItem)m_curScene.Get(m_curLineItem.nSelectGotoLine[1] - 1);
                if (lineBeforeOtherBranch != null) 
                {
                    lineBeforeOtherBranch.nNextDialog = 999;
                }
                Debug.Log("패배");
            }
            else
            {
                PlayEffect(Effects[3], 5, new Vector3());
                yield return new WaitForSeconds(2);
                ShowDialog(m_curLineItem.nSelectGotoLine[1]);
                StorydataItem lineBeforeOtherBranch = (StorydataItem)m_curScene.Get(m_curLineItem.nSelectGotoLine[0] - 1);
                if (lineBeforeOtherBranch != null) 
                {
                    lineBeforeOtherBranch.nNextDialog = 999;
                }
                
                if(m_appData.game.isReplay == false)
                {
		            // A win outside replay is recorded under "RIVAL_" plus the scene number.
		            DataManager.SetBool("RIVAL_" + heroInfo.nScene, true);
                }
                Debug.Log("승리");
            }
        }
        else
        {
            if(m_curLineItem.nSelectPoint[1] > m_appData.game.GetAtrractionPoint(true))
            {
                PlayEffect(Effects[2], 5, new Vector3());
                yield return new WaitForSeconds(2);
                ShowDialog(m_curLineItem.nSelectGotoLine[1]);
                StorydataItem lineBeforeOtherBranch = (StorydataItem)m_curScene.Get(m_curLineItem.nSelectGotoLine[0] - 1);
                if (lineBeforeOtherBranch != null) 
                {
                    lineBeforeOtherBranch.nNextDialog = 999;
                }
                Debug.Log("패배");
            }
            else
            {
                PlayEffect(Effects[3], 5, new Vector3());
                yield return new WaitForSeconds(2);
                ShowDialog(m_curLineItem.nSelectGotoLine[0]);
                StorydataItem lineBeforeOtherBranch = (StorydataItem)m_curScene.Get(m_curLineItem.nSelectGotoLine[1] - 1);
                if (lineBeforeOtherBranch != null) 
                {
                    lineBeforeOtherBranch.nNextDialog = 999;
                }
                Debug.Log("승리");
            }
        }

        Destroy(rivalObj);
        // Clearing the reference unblocks ShowNext, which returns while an active rival object
        // exists.
        rivalObj = null;
    }
    void GoShop()
    {
		if(m_appData.game.isReplay == false
		   && gameData.subStoryItem == null)
		{
        	// The current line is stored as the resume point before the leave confirmation opens.
        	heroInfo.nLine = m_curLineItem.nLineNum;

			m_appData.SaveData();
		}
        OnBackBtn();
    }
	#endregion

	#region Controll
	public void OnPlusBtn()
	{
		StopAutoSkip();
		SuperView.current.PushBuyGoldPopup();
	}

	void OnEarthquake(int a_nCount = 3)
	{
		HTranslateAnimation ani = View.GetComponent<HTranslateAnimation>();

		Handheld.Vibrate();
		ani.ClearAnimation();
		View.transform.localPosition = Vector3.zero;
		
		// Starts in a random direction on each axis and flips it every step. With a count of 3 the
		// x signs run +, -, + with random sizes from 0.2 to 0.5, each step taking 0.1 s, then a
		// last step returns to the origin.
		float dir = 1.0f * (Random.Range(0, 2) == 0 ? 1 : -1);
		float dir2 = 1.0f * (Random.Range(0, 2) == 0 ? 1 : -1);
		for(int i = 0; i < a_nCount; i++)
		{
			ani.AddGotoAnimation(Random.Range(0.2f, 0.5f) * dir, Random.Range(0.2f, 0.5f) * dir2, 0.1f, false);
			dir *= -1;
			dir2 *= -1;
		}
		
		ani.AddGotoAnimation(0, 0, 0.1f, false);
	}

	private void PlayEffect(GameObject a_effect, int scale = 1, Vector3 a_position = new Vector3())
	{
		effect = Instantiate(a_effect);
		// Effects 6 and 7 go under the canvas: 7 gets MsgImages[1] for hero 1 and MsgImages[0] for
		// others, 6 takes an avatar number from the comment's second backtick field ("x`3" gives
		// 3).
		if((a_effect == Effects[6]) || (a_effect == Effects[7]))
		{
			effect.transform.SetParent(GetComponentInChildren<Canvas>().transform);

			if(a_effect == Effects[7])
			{
				if(heroInfo.nHeroNo == 1)
				{
					effect.transform.Find("Image").GetComponent<Image>().sprite = this.MsgImages[1];
				}
				else
				{
					effect.transform.Find("Image").GetComponent<Image>().sprite = this.MsgImages[0];
				}
			}
			else
			{
				effect.GetComponent<PrologProfileManager>().SetAvatar(int.Parse(m_curLineItem.strDevComment.Split('`')[1]));
			}
			effect.transform.localScale = new Vector3(1, 1, 1);
		}
		else if(m_curLineItem.strDevComment.Contains("렌즈 플레어 효과"))
		{
			// The lens-flare effect is also kept in clock so ShowDialog can remove it later.
			clock = effect;
			clock.transform.SetParent(GameObject.Find("UIGame(Clone)").transform);
		}
		else
		{
			effect.transform.SetParent(GameObject.Find("UIGame(Clone)").transform);
		}
		effect.transform.localPosition = a_position;
		// effect only refers to the latest instance, and ShowDialog destroys only that one.
		effect.transform.localScale = new Vector3(scale, scale, 0f);
	}
	
	private void SetLocalrize()
	{
		SkipBtn.GetComponent<Button>().interactable = IsSkipScene();
	}
	
	bool IsSkipScene()
	{
		// Replays and side stories with a resource number can always be skipped; main scenes only
		// after EndScene set their key.
		if(m_appData.game.isReplay == true)
		{
			return true;
		}

		if(gameData.subStoryItem != null)
		{
			if(gameData.subStoryItem.nResNo > 0)
			{
				return true;
			}
		}

		// Scene 1 and below use "SKIP_SCENE_PROLOGUE_1"; later scenes use the hero number, for
		// example "SKIP_SCENE_2_5".
		string strHeroWord = (heroInfo.nScene <= 1) ? "PROLOGUE" : heroInfo.nHeroNo.ToString();
		string strKey = "SKIP_SCENE_" + strHeroWord + "_" + heroInfo.nScene;
		
		return DataManager.GetBool(strKey, false);
	}
	
	IEnumerator Typing(StorydataItem a_storyItem)
	{
		SetAutoPlayFlag("Typing", true);
		// The comment is split on "/": field 1 gives the font size and field 2 an "r,g,b" triple
		// of integers passed to Color.
		string[] comand = a_storyItem.strDevComment.Split('/');
		
		if(comand.Length > 1)
		{
			BGText.fontSize = int.Parse(comand[1]);
		}
		
		if(comand.Length > 2)
		{
			BGText.color = new Color(int.Parse(comand[2].Split(',')[0]), 
			                         int.Parse(comand[2].Split(',')[1]),
			                         int.Parse(comand[2].Split(',')[2]));
		}
		
		// Adds one character every 0.1 s, holds 0.5 s, clears the text and advances; the "Typing"
		// hold keeps auto-play off it meanwhile.
		for (int i = 0; i < a_storyItem.strDialog.Length; i++)
        {
			BGText.text += a_storyItem.strDialog[i];
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		BGText.text = string.Empty;
		SetAutoPlayFlag("Typing", false);
		ShowNext();
	}
    #endregion
    
    #region backlog
    public void ShowBacklog()
    {
		StopAutoSkip();
        // Auto-play and skip stop first so the log is not built while lines keep changing.
        StartCoroutine("SetBacklog");
    }
    
    public IEnumerator SetBacklog()
    {
        GameObject backLogObj = Instantiate(BackLogPopup);
        backLogObj.transform.SetParent(GetComponentInChildren<Canvas>().transform);
        backLogObj.transform.localScale = Vector3.one;
        backLogObj.transform.localPosition = Vector3.zero;
        backLogObj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate{UnShowBacklog();});
        
        for(int i = 1; i <= m_curLineItem.nLineNum; i++)
        {
            StorydataItem backLog = (StorydataItem)m_curScene.Get(i);
            
            if((backLog != null && backLog.strDialog != string.Empty) || 
               (backLog.strDevComment == string.Empty || backLog.strDevComment == "연출11" && backLog.strDevComment != string.Empty))
            {
                bool isSelect = false;
                for(int j = 0; j < m_ltSelectRecords.Count; j++)
                {
                    // A line reached as a choice target is drawn with the choice prefab and no
                    // name.
                    if(int.Parse(m_ltSelectRecords[j].Split(',')[1]) == i)
                    {
                        isSelect = true;
                    }
                }

                GameObject item;
                if(isSelect)
                {
                    item = Instantiate(BackLogSelectItem);
                    item.transform.SetParent(backLogObj.transform.Find("Scroll View").GetChild(0).GetChild(0));
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.Find("Name").GetComponentInChildren<Text>().text = string.Empty;
                    item.transform.Find("GameObject").Find("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                    
                    Transform message = item.transform.Find("GameObject").Find("Message");
                    // Waits a frame so the layout sizes the message; a height of 26 or less (one
                    // line) is fitted horizontally and padded 53 on the left.
                    yield return new WaitForEndOfFrame();
                    if( message.gameObject.GetComponent<RectTransform>().sizeDelta.y <= 26)
                    {
                        message.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                        message.transform.parent.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                        Debug.Log((int)message.transform.parent.GetComponent<RectTransform>().rect.width);
                        message.transform.parent.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(53,0,0,0);
                    }
                }
                else
                {
                    item = Instantiate(BackLogItem);
                    item.transform.SetParent(backLogObj.transform.Find("Scroll View").GetChild(0).GetChild(0));
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.Find("Name").GetComponentInChildren<Text>().text = backLog.strName.Replace("주인공이름", gameData.strPlayerName);
                    item.transform.Find("Name").GetComponent<HorizontalLayoutGroup>().enabled = false;
                    item.transform.Find("Name").GetComponent<HorizontalLayoutGroup>().enabled = true;
                    item.transform.Find("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                }
                    
				// The replay button is removed from rows without a voice; rows with neither name
				// nor voice lose the name block and get a darker text colour.
				if(backLog.strVoiceName == string.Empty)
                {
                    Destroy(item.transform.Find("Name").GetChild(1).gameObject);
                }
                else
                {
					item.transform.Find("Name").GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
					{
                        PlayVoice(backLog);
					});
                }

                if(backLog.strName == string.Empty && backLog.strVoiceName == string.Empty)
                {
                    Destroy(item.transform.Find("Name").gameObject);
                    item.transform.Find("Message").GetComponent<Text>().color = new Color32(50, 54, 58, 255);
                }
            }
            
            // Following the choice made or a jump: i is set one less because of the loop's i++.
            for(int j = 0; j < m_ltSelectRecords.Count; j++)
            {
                if(int.Parse(m_ltSelectRecords[j].Split(',')[0]) == i)
                {
                    i = int.Parse(m_ltSelectRecords[j].Split(',')[1]) - 1;
                    break;
                }
            }
            if(backLog.nNextDialog > 0)
            {
                i = backLog.nNextDialog - 1;
            }
            if(backLog.strDevComment != string.Empty)
            {
                if(backLog.strDevComment.Contains("커플룩"))
                {
                    string[] ltFields = backLog.strDevComment.Split('`');

					Debug.Log("DataManager.shared().appData.user.HasItem(31001 + (heroInfo.nHeroNo - 1) * 1000) : " + DataManager.shared().appData.user.HasItem(31001 + (heroInfo.nHeroNo - 1) * 1000));
                    // The checked item is 31001 plus 1000 per hero after the first: hero 2 gives
                    // 32001.
                    if(DataManager.shared().appData.user.HasItem(31001 + (heroInfo.nHeroNo - 1) * 1000))
                    {
                        i = int.Parse(ltFields[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(ltFields[3]) - 1;
                    }
                }
                else if(backLog.strDevComment.Contains("테스트"))
                {
                    string[] ltFields = backLog.strDevComment.Split('`');
                    
                    if(gameData.GetAtrractionPoint(true) >= int.Parse(ltFields[1]))
                    {
                        i = int.Parse(ltFields[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(ltFields[3]) - 1;
                    }
                }
                else if(backLog.strDevComment.Contains("엔딩"))
                {
                    string[] ltFields = backLog.strDevComment.Split('`');
                    // Replays use the stored replay love point; otherwise the hero's own points
                    // are compared with the happy-ending threshold.
                    if((gameData.isReplay ? gameData.nReLovePoint : heroInfo.GetLovePoint(true)) >= m_appData.resManager.HeroInfoItems[m_appData.game.nHeroIndex - 1].nHappyEndPoint)
                    {
                        i = int.Parse(ltFields[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(ltFields[3]) - 1;
                    }
                }
            }
        }
        
		yield return new WaitForEndOfFrame();
        // A normalized position of (0, 0) scrolls to the bottom, so the newest lines are in view.
        backLogObj.transform.Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0,0); 
    }
    
    private void UnShowBacklog()
    {
        // The popup is found by its instance name, so only the object named "BacklogPopup(Clone)"
        // is removed.
        Destroy(GameObject.Find("BacklogPopup(Clone)"));
        SoundManager.current.StopVoice();
    }
    
    void PlayVoice(StorydataItem backLog)
    {
        // A voice plays when owned, in scenes 1 to 3, or in side stories; the "voice" hold keeps
        // auto-play waiting until OnVoiceEnd.
        if(m_appData.user.HasVoice(backLog) || ((m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene) <= 3 || gameData.subStoryItem != null))
        {
            SetAutoPlayFlag("voice", true);
            ResManager.shared().PlayAudioClipVoice(backLog.strVoiceName, 0, OnVoiceEnd, AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC);
        }
        else
        {
			if(backLog.nActor[0] == 6)
            {
                SuperView.current.PushPopupAlert("록산선생님은 보이스 팩을 두개 이상 구매하면 자동해금됩니다", null, "확인");
            }
            else
            {
                // Other actors get a prompt whose OK opens the voice package popup through
                // ShowPackagePopup.
                SuperView.current.PushPopupAlert(Language.GetString("HERO_" + backLog.nActor[0] + "_NAME") + "의 보이스 팩을 구매해야합니다\n구매하러가시겠습니까?", ShowPackagePopup, "확인", "취소");
            }
        }
    }

    void ShowPackagePopup(int a_btnIndex, object a_objArg)
    {
        if(a_btnIndex == UIPopupAlert.BUTTON_OK)
        {
            SuperView.current.PushPackagePopup(1);
        }
    }
    
	IEnumerator ExtreTyping(StorydataItem a_storyItem, int a_num)
	{
		SetAutoPlayFlag("ExtreTyping", true);
		ExtraDialog[a_num].SetActive(true);
		string[] comand = a_storyItem.strDevComment.Split('/');
		
		// Fields 1 and 2 of the "/"-split comment are read without a length check, so the comment
		// needs at least three fields.
		ExtraDialog[a_num].GetComponentInChildren<Text>().fontSize = int.Parse(comand[1]);
		ExtraDialog[a_num].GetComponentInChildren<Text>().color = new Color(int.Parse(comand[2].Split(',')[0]), 
		                                                                    int.Parse(comand[2].Split(',')[1]),
		                                                                    int.Parse(comand[2].Split(',')[2]));
		
		for (int i = 0; i < a_storyItem.strDialog.Length; i++)
		{
			ExtraDialog[a_num].GetComponentInChildren<Text>().text += a_storyItem.strDialog[i];
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		ExtraDialog[a_num].GetComponentInChildren<Text>().text = string.Empty;
		SetAutoPlayFlag("ExtreTyping", false);
		ShowNext();
	}
	#endregion

	#region dialog Style
	void SetPlayerStanding(bool isEqual = true)
	{
        // Each speaker 0 to 4 has its own vertical position; other values keep the last one.
        switch(m_curLineItem.nDiologActor)
        {
            case 0:
			    PlayerStanding.transform.localPosition = new Vector2(-275, -799);
                break;
            case 1:
                PlayerStanding.transform.localPosition = new Vector2(-275, -926);
                break;
            case 2:
                PlayerStanding.transform.localPosition = new Vector2(-275, -1026);
                break;
            case 3:
                PlayerStanding.transform.localPosition = new Vector2(-275, -1040);
                break;
            case 4:
                PlayerStanding.transform.localPosition = new Vector2(-275, -981);
                break;
        }

		// With no speaker (negative) the standing and box are hidden and every child but the last
		// is made transparent.
		if(m_curLineItem.nDiologActor < 0)
		{
			for(int i = 0; i < PlayerStanding.transform.childCount - 1; i++)
			{
				PlayerStanding.transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 0);
			}

			PlayerStanding.SetActive(false);
			PlayerBox.SetActive(false);
		}
		else
		{
			PlayerStanding.SetActive(true);
			PlayerBox.SetActive(true);
            PlayerStanding.GetComponent<PreviewActor>().SetAvatar(m_curLineItem.nDiologActor, m_curLineItem.nDiologFace + 1, true);
		}
	}

    public Image NextBtn;
    /// <summary>
    /// Characters of the current line already shown; OnNextBtn moves it to the text length to
    /// finish typing.
    /// </summary>
    int dialogIndex = 0;

	IEnumerator DIalogTyping(StorydataItem a_storyItem)
	{
		SetAutoPlayFlag("DIalogTyping", true);
		// The text is taken from m_curLineItem when the coroutine starts and is not read again.
		string[] comand = a_storyItem.strDevComment.Split('/');
        string text = m_curLineItem.strDialog;
        DialogText.text = string.Empty;
        
		// Text is typed only at levels other than 1, on non-choice lines and outside skip;
		// otherwise it appears at once.
		if (typingSpeedlevel != 1 && a_storyItem.nTalkType == 0 && isSkip == false)
        {
            for (int i = 0; i <= text.Length; i++)
            {
			    // Each tick waits typingSpeed times the level: level 2 gives 0.02 s per character,
			    // level 3 gives 0.03 s.
			    yield return new WaitForSeconds(typingSpeed * typingSpeedlevel);
                
                if(current == null || current != this || m_curLineItem == null)
                {
                    break;
                }

                // If another line took over, this line's full text is written and typing stops.
                if(a_storyItem.nLineNum != m_curLineItem.nLineNum)
                {
                    DialogText.text = text;
                    break;
                }
                if(dialogIndex <= text.Length) 
				{
					DialogText.text = text.Substring(0, dialogIndex);
					
					if(dialogIndex <= text.Length) 
					{
						NextBtn.gameObject.SetActive(true);
					}
				}
				dialogIndex++;
			}
		}
		else
		{
			DialogText.text = text;
		}

		// Marks the text as complete so the next tap advances; when it was already complete the
		// next-button animation is cleared instead.
		if(isTyping == 0)
		{
			isTyping = 1;
		}
		else
		{
			NextBtn.GetComponent<HUAlphaAnimation>().ClearAnimation();
		}
		SetAutoPlayFlag("DIalogTyping", false);
	}
	
	void ShowEnding(int endingType)
	{
		CheckEndingItem[] checkEnds = ResManager.shared().CheckEndingItems;
		// endingType is a 1-based index into CheckEndingItems; types up to 5 go straight to that
		// entry's happy-ending line.
		if(endingType <= 5)
		{
			ShowDialog(checkEnds[endingType - 1].nLineHappyEnding);
		}
		else if(gameData.GetLovePoint(endingType, true) >= checkEnds[endingType - 1].nLineNormalEnding)
		{
			ShowDialog(checkEnds[endingType - 1].nLineNormalEnding);
		}
		else
		{
			ShowDialog(checkEnds[endingType - 1].nLineBadEnding);
		}

		bDevActionProcessed = true;
	}
	#endregion

	#region Show hide views
	public GameObject OptionPopup;
	private bool isFullScreen;
	private bool isShowBtns;
	public GameObject Btns;
	public GameObject Topbar;

	public void ShowBtns()
	{
		StopAutoSkip();
		// Toggles between the two animator states that open and close the button bar.
		if(isShowBtns)
		{
			isShowBtns = false;
			Btns.GetComponent<Animator>().Play("InGameBtnAnimBack");
		}
		else
		{
			isShowBtns = true;
			Btns.GetComponent<Animator>().enabled = true;
			Btns.GetComponent<Animator>().Play("InGameBtnAnim");
		}
	}

	public void ShowFullScreen()
	{
		StopAutoSkip();
		// Full screen is refused while a choice is open, so the choices cannot be hidden.
		if(!SelectObj.activeSelf)
		{
			PlayerStanding.SetActive(false);
			Dialog.SetActive(false);
			
			Topbar.SetActive(false);
			Btns.SetActive(false);
			
			FullBtn.SetActive(true);
		}
	}

	public void UnShowFullScreen()
	{
		FullBtn.SetActive(false);
		PlayerStanding.SetActive(true);
		Dialog.SetActive(true);
		
		Topbar.SetActive(true);
		Btns.SetActive(true);
	}
	
	public void ShowOptionPopup()
	{
		StopAutoSkip();
		SuperView.current.PushOptionPopup();
	}

	public void UnShowOptionPopup()
	{
		// Volume changes made by the sliders are only saved when the option popup closes.
		m_appData.option.SaveData();
		OptionPopup.SetActive(false);
	}
	#endregion

	#region TypingLevel
	private int typingSpeedlevel;
	public GameObject[] TypingLevelBtns;
	public Sprite[] SpeedSprites;
	public Text TestText;
	private bool isTest;

	public void SetTypingLevel(int a_level)
	{
		// Ignored while the sample text is still typing; levels are 1-based.
		if(!isTest)
		{
			isTest = true;
			typingSpeedlevel = a_level;
			for(int i = 0; i < TypingLevelBtns.Length; i++)
			{
			    
				if(i + 1 == typingSpeedlevel)
				{
					// The chosen button uses SpeedSprites[i + 5] and the others SpeedSprites[i],
					// so the array needs at least TypingLevelBtns.Length + 5 sprites.
					TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i + 5];
				}
				else
				{
					TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i];
				}
			}
			
			// Saved under the same key Awake reads, so the level survives to the next scene.
			DataManager.SetInt("TYTPING_SPEED" , typingSpeedlevel);

			base.StartCoroutine("TestingSpedd");
		}
	}

	IEnumerator TestingSpedd()
	{
		string testText = "출력 속도 테스트 텍스트 입니다.";
		TestText.text = string.Empty;
		// Level 1 is instant; other levels type the sample with the same per-character delay as
		// DIalogTyping.
		if(typingSpeedlevel == 1)
		{
			TestText.text = testText;
			isTest = false;
		}
		else
		{
			for (int i = 0; i < testText.Length; i++)
			{
				TestText.text += testText[i];
				yield return new WaitForSeconds(typingSpeed * typingSpeedlevel);
			}
			isTest = false;
		}
	}
	#endregion

	/// <summary>
	/// Choice records in "line,target" form, appended by SelectAnswer and SeletGoldSelect and read
	/// by SetBacklog.
	/// </summary>
	List<string> m_ltSelectRecords = new List<string>();
	/// <summary>
	/// Base seconds per character; the typing level multiplies it.
	/// </summary>
	float typingSpeed = 0.01f;

	public GameObject HintPopup;
	private void ShowHintPopup()
	{
		HintPopup.SetActive(true);
		HintPopup.GetComponentInChildren<Text>().text = Language.GetString("HERO_" + gameData.nHeroIndex + "_NAME") + "(이)가 원하는 답변이 무엇인지\n바로 알 수 있는 힌트를\n구매 하시겠습니까?";
		// Listeners are replaced each time the popup opens, so one click buys the hint once.
		HintPopup.transform.Find("HintBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		HintPopup.transform.Find("HintBtn").GetComponent<Button>().onClick.AddListener(delegate {ShowHint(0, string.Empty);});
	}
	
	public void UnShowHintPopup()
	{
		HintPopup.SetActive(false);
	}
	#region skip
	bool isSkip = false;

	public Sprite[] SkipSprites;
	public void SetSkip()
	{
		// Auto-play always stops first; skip then toggles, and the OnSkip loop ends on its own at
		// its next check once the flag is false.
		SetAutoPlay(false);
		UpdateView();
		
		if(!isSkip)
		{
			isSkip = true;
			StartCoroutine("OnSkip");
			SkipBtn.GetComponent<Button>().image.sprite = SkipSprites[1];
		}
		else
		{
			isSkip = false;
			SkipBtn.GetComponent<Button>().image.sprite = SkipSprites[0];
		}
	}

	IEnumerator OnSkip()
	{
		// Advances every 0.1 s; it stops at choices because ShowNext returns while they are open,
		// and CheckEffect and name entry switch skip off.
		while(isSkip)
		{
			yield return new WaitForSeconds(0.1f);
			if(KatalkObj.activeSelf)
			{
				KatalkObj.GetComponent<IdoleTalkManager>().ShowNext();
			}
			else
			{
				ShowNext();
			}
		}
	}
	#endregion
	
	public Slider VoiceBar;
	public Slider BGMBar;
	public Slider FXBar;
	
	public void SetBGMVolume()
	{
		// Each slider updates the saved option and the live audio source at once;
		// UnShowOptionPopup writes the options.
		m_appData.option.BGMVolume = BGMBar.value;
		SoundManager.current.BGM.volume = BGMBar.value;	
	}
	
	public void SetVoiceVolume()
	{
		m_appData.option.VoiceVolume = VoiceBar.value;
		SoundManager.current.Voice.volume = VoiceBar.value;
	}

	public void SetFXVolume()
	{
		m_appData.option.EffectVolume = FXBar.value;
		SoundManager.current.Effect.volume = FXBar.value;
	}
	
	public void OnFXSample()
	{
	}
	
	public void OnVoiceSample()
	{
        SoundManager.current.PlayLobbyVoice(-1);
	}

	void CheckEffect()
	{
		// The first marker also starts the comments of its 10 and 11 variants, so those are
		// excluded here; only the first matching effect marker in this chain runs.
		if(m_curLineItem.strDevComment.Contains("연출1") && !m_curLineItem.strDevComment.Contains("11") && !m_curLineItem.strDevComment.Contains("10"))
		{
			PlayEffect(Effects[0]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출2"))
		{
			PlayEffect(Effects[1]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출3"))
		{
			PlayEffect(Effects[2]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출4"))
		{
			PlayEffect(Effects[3]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출5"))
		{
			PlayEffect(Effects[4]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출6"))
		{
			PlayEffect(Effects[5]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출7"))
		{
			PlayEffect(Effects[7]);
		}
		else if(m_curLineItem.strDevComment.Contains("연출8"))
		{
			// Within this marker, a comment holding "1" shakes 3 times and any other shakes 8
			// times.
			if(m_curLineItem.strDevComment.Contains("1"))
			{
				OnEarthquake(3);
			}
			else
			{
				OnEarthquake(8);
			}
		}
		else if(m_curLineItem.strDevComment.Contains("이동"))
		{
		}
		else if(m_curLineItem.strDevComment.Contains("호감도 상승 팝업"))
		{
			// Scene 14 adds 30 love points to the current hero outside replays; the jump to 9999
			// makes ShowNext go to that line, or end the scene when it is missing.
			if(heroInfo.nScene == 14)
			{
				if(m_appData.game.isReplay == false)
				{
					m_nTmpAddLovePoint[heroInfo.nHeroNo - 1] += 30;
				}
			}
			
			m_curLineItem.nNextDialog = 9999;
		}
		else if(m_curLineItem.strDevComment.Contains("1차 순위 발표"))
		{
			if(isSkip == true) SetSkip();
		}
		else if(m_curLineItem.strDevComment.Contains("2차 순위 발표"))
		{
			if(isSkip == true) SetSkip();
		}
		else if(m_curLineItem.strDevComment.Contains("3차 순위 발표"))
		{
			if(isSkip == true) SetSkip();
		}
		else if(m_curLineItem.strDevComment.Contains("4차 순위 발표"))
		{
			// The fourth ranking stops skip, records that it was opened for this hero and opens
			// ranking view 4.
			if(isSkip == true) SetSkip();

			m_appData.game.SetBool("4TH_RANK_OPENED_" + m_appData.game.nHeroIndex, true, true);
			SuperView.current.PushRankingView(4);
		}
		
		if(m_curLineItem.strDevComment.Contains("회상"))
		{
			PastBG.gameObject.SetActive(true);
			PastBG.sprite = PastBGs[0];
			PastBG.transform.localPosition = Vector2.zero;
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(2, 2, 1);
		}
		else if(m_curLineItem.strDevComment.Contains("꿈"))
		{
			PastBG.gameObject.SetActive(true);
			PastBG.sprite = PastBGs[1];
			PastBG.transform.localPosition = Vector2.zero;
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(2, 2, 1);
		}
		else if(m_curLineItem.strDevComment.Contains("밤"))
		{
			PastBG.gameObject.SetActive(true);
			PastBG.sprite = PastBGs[2];
			PastBG.transform.localPosition = Vector2.zero;
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(2, 2, 1);
		}
		else if(m_curLineItem.strDevComment.Contains("카메라 재생"))
		{
			PastBG.gameObject.SetActive(true);
			PastBG.sprite = PastBGs[3];
			PastBG.transform.localPosition = Vector2.zero;
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(2, 2, 1);
		}
		else if(m_curLineItem.strDevComment.Contains("트레이너 말풍선 은하"))
        {
			PastBG.gameObject.SetActive(true);
			// The bubble number follows "/" and is zero-padded below 10: 7 gives "-07", 12 gives
			// "-12"; the sprite's own position is used and the dialog box is hidden.
			int nBubbleNo = int.Parse(m_curLineItem.strDevComment.Split('/')[1]);
			
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite("T_eunha-" + (nBubbleNo < 10 ? "0" : string.Empty) + nBubbleNo, 1);

			PastBG.sprite = spriteItem.sprite;
            
            PastBG.transform.localPosition = new Vector2(spriteItem.rcPos.x, spriteItem.rcPos.y);
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(1, 1, 1);
            
            Dialog.SetActive(false);
        }
		else if(m_curLineItem.strDevComment.Contains("트레이너 말풍선 재온"))
        {
			PastBG.gameObject.SetActive(true);
			int nBubbleNo = int.Parse(m_curLineItem.strDevComment.Split('/')[1]);
			
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite("T_jaeon-" + (nBubbleNo < 10 ? "0" : string.Empty) + nBubbleNo, 1);

			PastBG.sprite = spriteItem.sprite;
            
            PastBG.transform.localPosition = new Vector2(spriteItem.rcPos.x, spriteItem.rcPos.y);
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(1, 1, 1);
            
            Dialog.SetActive(false);
        }
		else if(m_curLineItem.strDevComment.Contains("트레이너 말풍선 우빈"))
        {
			PastBG.gameObject.SetActive(true);
			int nBubbleNo = int.Parse(m_curLineItem.strDevComment.Split('/')[1]);
			
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite("T_woobin-" + (nBubbleNo < 10 ? "0" : string.Empty) + nBubbleNo, 1);
			
			PastBG.sprite = spriteItem.sprite;
            
            PastBG.transform.localPosition = new Vector2(spriteItem.rcPos.x, spriteItem.rcPos.y);
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(1, 1, 1);
            
            Dialog.SetActive(false);
        }
		else if(m_curLineItem.strDevComment.Contains("트레이너 말풍선 희준"))
        {
			PastBG.gameObject.SetActive(true);
			int nBubbleNo = int.Parse(m_curLineItem.strDevComment.Split('/')[1]);
			
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite("T_heejun-" + (nBubbleNo < 10 ? "0" : string.Empty) + nBubbleNo, 1);
			
			PastBG.sprite = spriteItem.sprite;
            
            PastBG.transform.localPosition = new Vector2(spriteItem.rcPos.x, spriteItem.rcPos.y);
			PastBG.SetNativeSize();
			PastBG.transform.localScale = new Vector3(1, 1, 1);
            
            Dialog.SetActive(false);
        }
		
		// Backtick fields [2] and [3] are the happy and other targets, chosen by love points (the
		// stored replay value in replays) against the hero's happy threshold: with a threshold of
		// 70 and 75 points, field [2] becomes the line's jump.
		if(m_curLineItem.strDevComment.Contains("엔딩")
		   && !m_curLineItem.strDevComment.Contains("/END"))
		{
			string[] ltFields = m_curLineItem.strDevComment.Split('`');
			
			isTyping = 0;
			
			int nLovePoint = 0;
			if(m_appData.game.isReplay == true)
			{
				nLovePoint = m_appData.game.nReLovePoint;
			}
			else
			{
				nLovePoint = m_appData.game.GetLovePoint(heroInfo.nHeroNo, true);
			}
			
			if(nLovePoint >= m_appData.resManager.HeroInfoItems[m_appData.game.nHeroIndex - 1].nHappyEndPoint)
			{
				m_bHappyEnding = true;
				m_curLineItem.nNextDialog = int.Parse(ltFields[2]);
			}
			else
			{
				m_bHappyEnding = false;
				m_curLineItem.nNextDialog = int.Parse(ltFields[3]);
			}
		}
	}

	void ShowPointEffect()
	{
		SoundManager.current.PlayLovePoint10Effect();

		GameObject pointEffectObj = Instantiate(PlusEffect);
		pointEffectObj.transform.localPosition = Vector2.zero;
		pointEffectObj.transform.localScale = new Vector3(0.2f, 0.2f, 1);
	}

	void CheckEnding()
	{
	}
	
	void StopAutoSkip()
	{
		// Used before opening popups or panels so neither auto-play nor skip advances lines behind
		// them.
		if(isSkip == true) SetSkip();
		SetAutoPlay(false);
	}
}

/*
 * Root view controller built on HSuperView. It holds the prefabs for each screen and popup and
 * exposes itself through the static current field. Awake computes the screen scale and opens the
 * login view. Each frame, Update spawns a touch effect for new touches or clicks, disables itself
 * while a movie ad plays, and sends Escape presses (with a 0.2 s gap) to the top popup, then the
 * top view, then a quit popup. Push methods instantiate a prefab, set its fields and push it onto
 * the view or popup stack, and view or popup changes re-check the ad banner.
 */
using UnityEngine;

public class SuperView : HSuperView
{
	// 전역 접근용
	public static SuperView current = null;

	// 공통뷰
	#region[공통뷰]
	public UILogo m_objViewLogo;
	public UILogin m_objViewLogin;
	public UIUpdate m_objViewUpdate;
	public UIAlbum m_objViewAlbum;
	public UIGame m_objViewGame;
	public UILobby m_objViewLobby;
	public UILovePoint m_objViewLovePoint;
	public UIMain m_objViewMain;
	public UISelectHero m_objViewSelectHero;
	public UIReview m_objViewReview;
	public UIGacha m_obgViewGacha;
	public UIDate m_objViewDate;
	public UIHero m_objViewHero;
	public UIRankingView m_objViewRanking;
	public UIThread m_objViewThead;
	public UINewsfeed m_objViewNewsfeed;
	#endregion

	// 공통팝업
	#region[공통팝업]
	public UIPopupDownload m_objViewPopupDownload;
	public UIPopupCoupon m_objViewPopupCoupon;
	public UIBuyGoldPopup m_objViewPopupBuyGold;
	public UIPopupEnding m_objViewPopupEnding;
	public UIPopupOption m_objViewPopupOption;
	public UIPackagePopup m_objViewPopupPackage;
    public UIPackagePopup m_objViewPopupPackageFad;
	public UIPromotionPopup m_objViewPopupPromotion;
	public UISubStoryPopup m_objViewpopupSubStory;
	public UIMissionPopup m_objMission;
	public UIGiftPopup m_objGift;
	public UIAttendancePopup m_obgAttPopup;
	public UIEndingReward m_objEnddingPopup;
	public UIFADManager m_objViewPopupFad;
    public UIQuitAdPopup m_objViewPopupQad;
	public UIPopupPostTwitter m_objViewPostTwitter;
	public UIPopupShareEventItem m_objViewPopupShareEventItem;
	public UIPopupPhoto m_objViewPopupPhoto;
	public UIPopupAlert2 m_objViewPopupAlert2;
	public UIPopupQuit m_objViewPopupQuit;
	public UIPopupDev m_objViewPopupDev;
	#endregion

	// 터치 이펙트
	public GameObject m_objTouchParticle;
	/// <summary>
	/// Parent transform for spawned touch-effect instances.
	/// </summary>
	public Transform m_tranTouchParticleParent;

	// 공통변수
	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		// current is set before StartFirstView runs, so code reached from the first pushed view
		// can already use SuperView.current.
		current = this;

		// 스케일값 계산
		GetScreenScale();

		// 시작뷰
		StartFirstView();
	}

	void OnDestroy()
	{
		// Clears the static field only when it still points at this instance, so a newer SuperView
		// is not cleared.
		if (SuperView.current == this)
			SuperView.current = null;
	}

	void Update()
	{
		if (SuperView.current != this)
			return;

		// 터치 이펙트 처리
		if (Input.touchCount > 0)
		{
			// Every touch that began this frame spawns its own effect. The mouse is checked only
			// when there are no touches.
			for (int i=0; i<Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
					OnTouchParticle(GetInputPos(Input.GetTouch(i).position));
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			OnTouchParticle(GetInputPos(Input.mousePosition));
		}

		// While a movie ad is showing, this object is set inactive and Escape handling is skipped.
		// Once the ad ends, it is reactivated on the next frame.
		bool isShowingAd = IsShowOtherPopup();

		if (isShowingAd) {
			if (IsActive()) {
				SetActive(false);
			}
		} else {
			if (!IsActive())
				SetActive(true);

			// 뒤로가기키
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Presses within 0.2 s of the last handled one are ignored. For example, a handled
				// press at 10.0 s means a press at 10.15 s does nothing.
				float fDiff = Time.realtimeSinceStartup - HUtil.GetLastEscapedTime();

				if (fDiff > 0.2f)
				{
					HUtil.SetLastEscapedTime(Time.realtimeSinceStartup);
					OnBtnEscape();
				}
			}
		}
	}

	// 실제 입력된 Position을 구한다.
	public Vector2 GetInputPos(Vector2 a_vtScreenPos)
	{
		Vector2 vtResult = Vector2.zero;
		// Converts a pointer position from screen pixels to world units on a 450x800 design canvas
		// with 100 pixels per unit, measured from the screen centre. Example: 900x1600 screen, click
		// at (900,800) gives x = (900-450)/100*0.5 = 2.25.
		Vector2 vtScale = GetScreenScale();
		
		vtResult.x = (a_vtScreenPos.x - Screen.width / 2f) / 100f * vtScale.x;
		vtResult.y = (a_vtScreenPos.y - Screen.height / 2f) / 100f * vtScale.y;

		return vtResult;
	}

	// 마우스 좌표를 게임 사이즈에 맞게 처리
	public Vector2 GetScreenScale()
	{
		// Fits the design aspect ratio to the screen. If the screen is narrower than the design
		// ratio, its width is widened with match 0; otherwise its height is extended with match 1.
		// For example, with a design size of 720x1280 and a 1080x2400 screen: fCalWidth =
		// 720*2400/1280 = 1350, which is more than 1080, so the width becomes 1350 and the scale
		// is (0.533, 0.533).
		Vector2 vtScale = Vector3.zero;
		float fWidth = Screen.width;
		float fHeight = Screen.height;

		// 현재 기기 비율로 세로 길이 계산 (세로값을 기준으로 가로 길이 계산)
		float fCalWidth = DataManager.fDevScreenWidth * fHeight / DataManager.fDevScreenHeight;
		float fCalHeight = fWidth * DataManager.fDevScreenHeight / DataManager.fDevScreenWidth;

		if (fCalWidth > fWidth)
		{
			fWidth = fCalWidth;
			DataManager.fCanvasMatch = 0f;
		}
		else
		{
			fHeight = fCalHeight;
			DataManager.fCanvasMatch = 1f;
		}

		vtScale.x = DataManager.fDevScreenWidth / fWidth;
		vtScale.y = DataManager.fDevScreenHeight / fHeight;

		return vtScale;
	}

	public void CheckResolution()
	{
		// 스크린 사이즈 처리
		float fScale = Screen.width / DataManager.fDevScreenWidth;
		// Keeps the design aspect at the current width. For example, a 1080-wide screen with a
		// 720x1280 design gives a scale of 1.5 and a height of 1920. The last argument requests
		// windowed mode.
		Screen.SetResolution(Screen.width, (int)(DataManager.fDevScreenHeight * fScale), false);
	}

	public void OnPause()
	{
	}

	public void OnResume()
	{
		HView objView = GetCurView();
		
		// After resuming, the top view refreshes its buttons.
		if (objView != null)
			objView.RefreshButtons();
	}

	public bool IsShowOtherPopup() {
		bool isShowing = false;

		// Only a playing movie ad counts as another popup here.
		if (AdManager.current != null && AdManager.current.isShowingMovieAd) {
			isShowing = true;
		}

		return isShowing;
	}

	// 백버튼처리
	private void OnBtnEscape()
	{
		// Escape closes the top popup first, then the top view when more than one view is open.
		// Only the bottom view falls through to the quit flow.
		int nPopupCnt = GetPopupCount();
		
		if (nPopupCnt > 0)
		{
			HView objCurPopup = GetCurPopup();
			// The popup's own OnBtnEscape decides whether it is closed. Either way the key press
			// ends here.
			if (objCurPopup.OnBtnEscape() == true)
				PopPopup(true);
			return;
		}
		else if (GetViewCount() > 1)
		{
			HView objCurView = GetCurView();
			if (objCurView.OnBtnEscape() == true)
				PopView(true);
			return;
		}


		// Shows the quit-ad popup when it is enabled in app values and the device is online.
		// Otherwise the plain quit popup is shown.
		if (m_appData.appValue.bUseQuitPopup && HUtil.IsConnectedInternet())
		{
			current.PushQADPopup();

			return;
		}



		// 종료창 띄우기
		PushQuitPopup();
	}

	// 종료팝업 결과 처리
	private void OnQuitPopupResult(int a_nResult, object a_objArg)
	{
		// Result 0 hands the back action to native code. Any other result does nothing.
		if (a_nResult == 0)
		{
			NativeManager.CallBackButtonInMain();
		}
	}

	// 광고 배너 보여줄지 체크해서 하자
	private void OnCheckBanner()
	{
		HView curView = GetCurView();
		HPopup curPopup = GetCurPopup();

		if (curView == null)
			return;

		{
			string strCurView = curView.ToString();
			Debug.Log ("Cur View = " + strCurView);
		}

		// The banner is shown on the main, lobby or game view only when no popup is open, and it
		// is hidden whenever the user has turned banners off.
		if ((curView == UIMain.current && curPopup == null) ||
		    curView == UILobby.current && curPopup == null ||
		    curView == UIGame.current && curPopup == null)
		{
			// 배너를 보여줌
			if (!m_appData.user.bBannerOff)
				AdManager.current.ShowBanner();
			else 
				AdManager.current.HideBanner();
		}
		else
		{
			// 배너를 감춘다.
			AdManager.current.HideBanner();
		}
	}

	// 이하는 뷰/팝업에서 불러주는 이벤트

	protected override void OnViewChanged(HView a_curView)
	{
		OnCheckBanner();

		// Every view change also refreshes user info through AppManager.
		AppManager.current.UpdateUserInfo();
	}
        
	protected override void OnPopupVisible(HView a_curView)
	{
		OnCheckBanner();
	}

	protected override void OnPopupInvisible(HView a_curView)
	{
		OnCheckBanner();
	}

	protected override void OnCleanMemory()
	{
		// Frees unreferenced assets and then forces a garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// 터치 이펙트
	private void OnTouchParticle(Vector3 a_vtPos)
	{
		if (m_objTouchParticle == null)
			return;

		// Each touch spawns a new instance under m_tranTouchParticleParent at the world position
		// from GetInputPos.
		GameObject objTouch = Instantiate(m_objTouchParticle);
		objTouch.transform.SetParent(m_tranTouchParticleParent);
		objTouch.transform.position = a_vtPos;
		

		var objParticles = objTouch.GetComponentsInChildren<ParticleSystem> (true);
		if (objParticles != null) {
			for (int i = 0; i < objParticles.Length; i++) {
				var render = objParticles[i].GetComponent<Renderer> ();
				// Every particle renderer, including inactive ones, is moved to the "PopupUI"
				// layer at order 32767, the largest short value, so it sorts above lower orders in
				// that layer.
				render.sortingLayerName = "PopupUI";
				render.sortingOrder = 32767;
			}
		}

		objTouch.SetActive(true);
	}

	// 진입뷰, 팝업 만들기 시작
	#region[진입뷰, 팝업 호출]
	public void StartFirstView()
	{
		PopViewAll (true);
		PushLoginView();
	}

	public void PopToLoginView() {
		// Popups, views, the loading popup and the background are all cleared before the login
		// view is pushed.
		PopPopupAll(true);
		PopViewAll(true);
		HidePopupLoading();
		HidePopupBG();

		PushLoginView();
	}

	public void PushLogoView()
	{
		var obj = Object.Instantiate(m_objViewLogo);
		PushView(obj);
	}

	public void PushLoginView()
	{
		var obj = Object.Instantiate(m_objViewLogin);
		PushView(obj);
	}

	public void PushUpdateView()
	{
		var obj = Object.Instantiate(m_objViewUpdate);
		PushView(obj);
	}

	public void PushAlbumView()
	{
		var obj = Object.Instantiate(m_objViewAlbum);
		PushView(obj);
	}

	public void PushGameView(SaveDataItem a_gameData = null)
	{
        // The resource cache is cleared now, and the game view is created on the next frame by
        // OnPushGameView, which receives a_gameData as its object argument.
        m_appData.resManager.ClearCache (false);
		HProcManager.RunNextFrameOnMainThread(OnPushGameView, a_gameData);
	}

	private void OnPushGameView(object a_obj)
	{
		var objView = Object.Instantiate(m_objViewGame);
		objView.gameData = (SaveDataItem)a_obj;
		PushView(objView);


	}

	public void PushLobbyView()
	{
		// Ensures a main view exists beneath the lobby and replaces any lobby that is already
		// open.
		if (UIMain.current == null)
			PushMainView();

		if (UILobby.current != null)
			PopView(UILobby.current, true);

		var obj = Object.Instantiate(m_objViewLobby);
		PushView(obj);
	}

	public void PushLovePointView()
	{
		var obj = Object.Instantiate(m_objViewLovePoint);
		PushView(obj);
	}

	public void PushMainView()
	{
		var obj = Object.Instantiate(m_objViewMain);
		PushView(obj);
	}

	public void PushSelectHeroView(bool isCash = false)
	{
		var obj = Object.Instantiate(m_objViewSelectHero);
        obj.isCash = isCash;
		PushView(obj);
	}

	public void PushReviewView()
	{
		var obj = Object.Instantiate(m_objViewReview);
		// The review screen is pushed onto the popup stack, not the view stack.
		PushPopup(obj);
	}

	public void PushGachaView()
	{
		var obj = Object.Instantiate(m_obgViewGacha);
		PushView(obj);
	}

	public void PushDateView()
	{
		var obj = Object.Instantiate(m_objViewDate);
		PushView(obj);
	}

	public void PushHeroView(int a_nStartHeroIndex = 0)
	{
		var obj = Object.Instantiate(m_objViewHero);
		obj.StartHeroIndex = a_nStartHeroIndex;
		PushView(obj);
	}
	public void PushDownloadPopup(UIPopupDownload.CallbackFuncInt a_cb)
	{
		var obj = Object.Instantiate(m_objViewPopupDownload);
		obj.Callback = a_cb;
		PushPopup(obj);
	}

	public void PushCouponPopup()
	{
		var obj = Object.Instantiate(m_objViewPopupCoupon);
		PushPopup(obj);
	}

	public void PushBuyGoldPopup()
	{
		var obj = Object.Instantiate(m_objViewPopupBuyGold);
		PushPopup(obj);
	}

	public void PushEndingPopup(IllustItem a_illustItem)
	{
		var obj = Object.Instantiate(m_objViewPopupEnding);
		obj.EndingResItem = a_illustItem;
		PushPopup(obj);
	}

	public void PushOptionPopup()
	{
		var obj = Object.Instantiate(m_objViewPopupOption);
		PushPopup(obj);
	}

	public void PushPromotionPopup(int a_nPopupNo = -1)
	{
		var obj = Object.Instantiate(m_objViewPopupPromotion);
		obj.PopupNo = a_nPopupNo;
		PushPopup(obj);
	}

	public void PushPackagePopup(int a_nTabIndex = 0) {
		UIPackagePopup obj = Instantiate(m_objViewPopupPackage);
		// The tab is chosen before the popup is pushed.
		obj.OnBtnTab(a_nTabIndex);
		PushPopup(obj);
	}

    public void PushPackageFadPopup(int a_nTabIndex = 0)
    {
        var obj = Object.Instantiate(m_objViewPopupPackageFad);
        obj.OnBtnTab(a_nTabIndex);
        PushPopup(obj);
    }

    public void PushSubStoryPopup() {
		UISubStoryPopup obj = Instantiate(m_objViewpopupSubStory);
		// The sub-story screen goes onto the view stack even though it is stored with the popups.
		PushView(obj);
	}

	public void PushAttPopup() {
		UIAttendancePopup obj = Instantiate(m_obgAttPopup);
		PushPopup(obj);
	}

	public void PushEndingrewardPopup() {
		UIEndingReward obj = Instantiate(m_objEnddingPopup);
		PushPopup(obj);
	}

    public void PushFADPopup()
    {
        UIFADManager obj = Instantiate(m_objViewPopupFad);
        PushPopup(obj);
    }

    public void PushQADPopup()
    {
        UIQuitAdPopup obj = Instantiate(m_objViewPopupQad);
        PushPopup(obj);
    }

	public void PushPostTwitterPopup(string a_strPostText, string a_strUploadImageUrl, object a_objArg, UIPopupPostTwitter.CallbackFuncResult a_cb)
	{
		var obj = Object.Instantiate(m_objViewPostTwitter);
		obj.PostText = a_strPostText;
		obj.UploadImageURL = a_strUploadImageUrl;
		obj.ObjArg = a_objArg;
		obj.Callback = a_cb;
		PushPopup(obj);
	}

	public void PushPhotoPopup(string a_strLoadResName)
	{
		var obj = Object.Instantiate(m_objViewPopupPhoto);
		obj.LoadResName = a_strLoadResName;
		PushPopup(obj);
	}

	/// <summary>
	/// The OK label defaults to "확인" and the cancel label defaults to empty.
	/// </summary>
	public void PushPopupAlert2(string a_strMessage, UIPopupAlert2.CallbackFunc a_cb = null, string a_strTextOK = "확인", string a_strTextCancel = "", object a_objArg = null)
	{
		UIPopupAlert2 objPopup = Instantiate(m_objViewPopupAlert2);
		objPopup.AlertMessage = a_strMessage;
		objPopup.Callback = a_cb;
		objPopup.ButtonTextOK = a_strTextOK;
		objPopup.ButtonTextCancel = a_strTextCancel;
		objPopup.ObjArg = a_objArg;

		PushPopup(objPopup);
	}
	
	public void PushQuitPopup()
	{
		var obj = Object.Instantiate(m_objViewPopupQuit);
		PushPopup(obj);
	}

	public void PushShareEventItemPopup(int a_nItemResNo)
	{
		ItemShopItem item = null;
		// Linear search of DressShopItems for the first entry with a matching nResNo. If none
		// matches, nothing is pushed.
		for(int i=0; i<m_appData.resManager.DressShopItems.Length; ++i)
		{
			if(m_appData.resManager.DressShopItems[i].nResNo == a_nItemResNo)
			{
				item = m_appData.resManager.DressShopItems[i];
				break;
			}
		}

		if(item != null)
		{
			var obj = Object.Instantiate(m_objViewPopupShareEventItem);
			obj.SelectedItem = item;
			obj.UpdateAvatar();
			PushView(obj);
		}
	}

	public void PushDevPopup()
	{
		var obj = Object.Instantiate(m_objViewPopupDev);
		PushPopup(obj);
	}

	public void PushMissionPopup() {
		UIMissionPopup obj = Instantiate(m_objMission);
		PushPopup(obj);
	}

	public void PushGiftPopup() {
		var obj = Instantiate(m_objGift);
		PushPopup(obj);
	}
	#endregion

	#region[Ranking뷰 호출]
	public void PushRankingView(int a_num)
	{
		var obj = Object.Instantiate(m_objViewRanking);
		// The rank value is set on the view before it is pushed.
		obj.SetRank (a_num);
		PushView(obj);
	}
	#endregion

	#region[뉴스 피드(랭킹 그래프)]
	public void PushNewsView() {
		var obj = Object.Instantiate (m_objViewNewsfeed);
		PushView (obj);
	}
	#endregion

	#region[게시판 호출]
	public void PushThreadView(int a_nHeroNo = -1)
	{
		var obj = Object.Instantiate(m_objViewThead);
		// Hero numbers below 1, including the default -1, fall back to the current game's
		// nHeroIndex.
		obj.nHeroNo = (a_nHeroNo < 1) ? m_appData.game.nHeroIndex : a_nHeroNo;
		PushView(obj);
	}
	#endregion
}

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// The start scene, as Unity would load it: the sound and ad managers and the AppManager with
	/// its SuperView prefab. Screen prefabs are the engine stand-in's placeholders.
	/// </summary>
	public static class Scene
	{
		// Array fields that the game indexes beyond the placeholder default length.
		static readonly Dictionary<string, int> s_dicArrayLength = new Dictionary<string, int>
		{
			{ "UILobby.ShopItems", 3 },
			{ "UILobby.ShopItemSprites", 12 },
			{ "UILobby.ProfileImgs", 8 },
			{ "UILobby.EndingPopupSprites", 6 },
			{ "UILobby.BackstageSprites", 10 },
			{ "UIGame.Effects", 9 },
			{ "SoundManager.Effects", 7 },
			{ "UIGame.SpeedSprites", 9 },
			{ "IdoleTalkManager.Talkmsgs", 13 },
			{ "UIDate.SelectBtnSprites", 8 },
			{ "UIDate.DateSprites", 24 },
			{ "UIAttendancePopup.Rewards", 7 },
			{ "UIRankingView.Ranks", 3 },
			{ "UIRankingView.titleSprites", 12 },
			{ "UIAlbum.CGBtns", 8 },
			{ "UIAlbum.AlbumSumnail", 24 },
			{ "UIAlbum.AlbumSumnailLock", 26 },
			{ "UIAlbum.CharaIconImages", 8 },
			{ "UIAlbum.CharaImages", 5 },
			{ "UIAlbum.SprPopupSubStoryBG", 8 },
		};

		static int ArrayLength(FieldInfo a_field)
		{
			int nLength;
			if (s_dicArrayLength.TryGetValue(a_field.DeclaringType.Name + "." + a_field.Name, out nLength))
				return nLength;
			return 4;
		}

		/// <summary>
		/// Builds the scene's objects; AppManager awakes last, with its SuperView prefab set.
		/// </summary>
		public static AppManager Build()
		{
			StandIn.PlaceholderArrayLength = ArrayLength;
			// The screens' animations and the engine's own parts (texts, images) run in their own tree;
			// the game's other component fields hold prefabs.
			StandIn.PlaceholderIsPrefab = a_type => !typeof(HAnimation).IsAssignableFrom(a_type) && a_type.Assembly != typeof(GameObject).Assembly;

			new GameObject("SoundManager").AddComponent<SoundManager>();
			new GameObject("AdManager").AddComponent<AdManager>();

			SuperView superView = StandIn.NewPrefab("SuperView").AddComponent<SuperView>();
			// Prefabs found by a name other than their class's
			superView.m_obgAttPopup.gameObject.name = "UIPopupAttendance";
			superView.m_objGift.gameObject.name = "UIPopupGift";
			// The game screen's fade-out overlay shows only at a scene's end
			superView.m_objViewGame.AlphaAniFadeout.gameObject.SetActive(false);
			// The game screen's name boxes sit in its name popup, which shows only at its line
			superView.m_objViewGame.NamePopup.SetActive(false);
			superView.m_objViewGame.NameBox.transform.SetParent(superView.m_objViewGame.NamePopup.transform);
			superView.m_objViewGame.LastNameBox.transform.SetParent(superView.m_objViewGame.NamePopup.transform);
			// The game screen's backlog prefab, by the name its close button destroys
			superView.m_objViewGame.BackLogPopup.name = "BacklogPopup";
			// The lobby's panels, the feed's capture view and the album's side-story popup start hidden
			UILobby lobby = superView.m_objViewLobby;
			foreach (GameObject obj in new[] { lobby.NoticePopup, lobby.EndingPopup, lobby.BackstagePopup, lobby.HintPopup, lobby.SideMenuCloseArea, superView.m_objViewNewsfeed.CaptureParent.gameObject, superView.m_objViewAlbum.PopupSubStory })
				obj.SetActive(false);
			// The side menu starts closed at its origin x; its clips open it at x 0 and close it at the origin again
			lobby.SideMenu.transform.localPosition = new Vector3(410f, 0f, 0f);
			Animator animSideMenu = lobby.SideMenu.GetComponent<Animator>();
			animSideMenu.clipEnds["LobbyMenuAnim"] = Vector3.zero;
			animSideMenu.clipEnds["LobbyMenuAnim_"] = lobby.SideMenu.transform.localPosition;
			// The album's story list sits in a scroll view's viewport
			superView.m_objViewAlbum.StoryScroll.transform.SetParent(superView.m_objViewAlbum.StoryObj.transform.Find("ScrollView/Viewport"));

			AppManager appPrefab = StandIn.NewPrefab("AppManager").AddComponent<AppManager>();
			appPrefab.m_objSuperView = superView;

			AppManager app = Object.Instantiate(appPrefab);
			app.gameObject.name = "AppManager";
			return app;
		}
	}
}

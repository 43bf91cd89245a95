using UnityEngine;

/// <summary>
/// The scene's sound player (a component in AppManager's scene): background music, effects and
/// voices on their own sources. A play call may name a callback that runs, with its argument, a
/// delay after the clip ends; stopping or replacing the clip drops it.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public delegate void CallbackFunc(object a_objArg);

	public static SoundManager current = null;

	public AudioSource BGM;
	public AudioSource Effect;
	public AudioSource Voice;

	public AudioClip MainBGM;
	public AudioClip IntroSound;
	public AudioClip[] Effects;									// 0: 골드 획득, 1: 골드 부족, 2: 옷 입기, 3: 호감도 10, 6: 도망
	public AudioClip[] LobbyVoices;								// 히어로 순서

	private const int CHANNEL_BGM = 0;
	private const int CHANNEL_EFFECT = 1;
	private const int CHANNEL_VOICE = 2;

	private CallbackFunc[] m_cbPlayEnd = new CallbackFunc[3];
	private object[] m_objPlayEndArg = new object[3];
	private float[] m_fPlayEndTime = new float[3];

	void Awake()
	{
		current = this;
	}

	void Start()
	{
		OptionData option = DataManager.shared().appData.option;
		BGM.volume = option.BGMVolume;
		Effect.volume = option.EffectVolume;
		Voice.volume = option.VoiceVolume;
	}

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	void Update()
	{
		for (int i = 0; i < m_cbPlayEnd.Length; i++)
		{
			if (m_cbPlayEnd[i] != null && Time.time >= m_fPlayEndTime[i])
			{
				CallbackFunc cb = m_cbPlayEnd[i];
				m_cbPlayEnd[i] = null;
				cb(m_objPlayEndArg[i]);
			}
		}
	}

	void Play(int a_nChannel, AudioSource a_source, AudioClip a_clip, CallbackFunc a_cb, float a_fDelay, object a_objArg)
	{
		if (a_clip == null)
		{
			return;
		}

		a_source.Stop();
		a_source.clip = a_clip;
		a_source.Play();

		m_cbPlayEnd[a_nChannel] = a_cb;
		m_objPlayEndArg[a_nChannel] = a_objArg;
		m_fPlayEndTime[a_nChannel] = Time.time + a_clip.length + a_fDelay;
	}

	void Stop(int a_nChannel, AudioSource a_source)
	{
		a_source.Stop();
		m_cbPlayEnd[a_nChannel] = null;
	}

	public void PlayBGM(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		BGM.loop = true;
		Play(CHANNEL_BGM, BGM, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void PlayEffect(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		Play(CHANNEL_EFFECT, Effect, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void PlayVoice(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		Play(CHANNEL_VOICE, Voice, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void StopBGM()
	{
		Stop(CHANNEL_BGM, BGM);
	}

	public void StopEffect()
	{
		Stop(CHANNEL_EFFECT, Effect);
	}

	public void StopVoice()
	{
		Stop(CHANNEL_VOICE, Voice);
	}

	public void PlayMainBGM()
	{
		PlayBGM(MainBGM);
	}

	public void PlayIntroSound(CallbackFunc a_cb)
	{
		PlayEffect(IntroSound, a_cb);
	}

	public void PlayRecvGoldEffect()
	{
		PlayEffect(Effects[0]);
	}

	public void PlayNeedGoldEffect()
	{
		PlayEffect(Effects[1]);
	}

	public void PlayDressEffect()
	{
		PlayEffect(Effects[2]);
	}

	public void PlayLovePoint10Effect()
	{
		PlayEffect(Effects[3]);
	}

	/// <summary>
	/// A hero number below 1 plays the current hero's voice.
	/// </summary>
	public void PlayLobbyVoice(int a_nHeroNo)
	{
		if (a_nHeroNo < 1)
		{
			a_nHeroNo = DataManager.shared().appData.game.nHeroIndex;
		}
		PlayVoice(LobbyVoices[a_nHeroNo - 1]);
	}
}

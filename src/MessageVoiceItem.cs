/*
 * Drives one voice-message row with a single button that toggles between playing and pausing the
 * shared voice AudioSource from SoundManager. Play and Pause each rewire the button to call the
 * other, and isPause tells the next Play whether to resume or restart.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageVoiceItem : MonoBehaviour
{
    KaTalkMessage message;

    public Slider Voiceslider;
    public Text Namelabel;
    AudioSource audio;
    bool isPause;
    float time;

    public GameObject PlayBtn;
    public GameObject PauseBtn;

    void Start()
    {
        
    }

    void Update()
    {
    }

    void SetVoice(KaTalkMessage a_message)
    {
        message = a_message;
        Namelabel.text = a_message.strName;
        // The message's url is overwritten with the same fixed clip name that Play loads.
        message.url = "voice_b630";
    }

    public void Play()
    {
        // Listeners are cleared first so repeated taps never stack handlers; from now on a tap
        // pauses.
        PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PlayBtn.GetComponent<Button>().onClick.AddListener(() => 
        {
            Pause();
        });

        // Resuming keeps the clip's position; otherwise the slider and timer reset and the clip is
        // loaded and played from the start.
        if (isPause)
        {
            isPause = false;
            SoundManager.current.Voice.UnPause();
        }
        else
        {
            time = 0;
            Voiceslider.value = 0f;
            ResManager.shared().PlayAudioClipVoice("voice_b630");
            audio = SoundManager.current.Voice;
            Debug.Log("audio.time : " + (audio != null && audio.clip != null ? audio.clip.length : 0f));

            if (audio != null)
            {
                audio.Play();
            }
        }
    }
    public void Pause()
    {
        PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PlayBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Play();
        });
        SoundManager.current.Voice.Pause();
        isPause = true;
    }

    public void BuyVoice()
    {
        
    }
}

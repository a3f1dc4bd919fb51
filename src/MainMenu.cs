/*
 * Runs the main menu. Start restores the sound setting and level unlocks from PlayerPrefs, and may
 * open level selection directly. Button handlers then switch panels, toggle sound, open store
 * pages, show ads through AdsManager and load the game scene. The chosen level is kept in the
 * static OpenLevel, so it outlives the scene change. Every handler first plays sounds[0] as a
 * click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{

    public static MainMenu instance;
    public GameObject mainPanel;
    public GameObject LevelSelectionPanel;
    public GameObject SettingsPanel;
    public GameObject loadingPanel;
    [SerializeField]
    public Button[] LevelsButton;
    public static int OpenLevel = 1;
    public Sprite SoundOn, SoundOff;
    public GameObject SoundBtn;
    public GameObject QuitPanal;
    public AudioClip[] sounds;
    public AudioSource audiosource;
    void Start()
    {
        audiosource.GetComponent<AudioSource>();
        AdsManager.Instance.ShowBannerAtTop();
        QuitPanal.SetActive(false);
        instance = this;
        // timeScale is global and persists across scene loads, so it is set back to 1 here.
        Time.timeScale = 1f;
        // A missing Sound key defaults to on (1); 0 means muted.
        if (!PlayerPrefs.HasKey("Sound"))
            PlayerPrefs.SetInt("Sound", 1);

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundBtn.GetComponent<Image>().sprite = SoundOff;
        }
        else
        {
            SoundBtn.GetComponent<Image>().sprite = SoundOn;
        }
        if (!PlayerPrefs.HasKey("LevelsCompleted"))
            PlayerPrefs.SetInt("LevelsCompleted", 0);

        // Button i is unlocked when i is at most LevelsCompleted. For example, LevelsCompleted 2
        // unlocks buttons 0, 1 and 2, while a fresh install unlocks only button 0.
        for (int i = 0; i < LevelsButton.Length; i++)
        {

            if (PlayerPrefs.GetInt("LevelsCompleted") >= i)
                LevelsButton[i].interactable = true;

            else
                LevelsButton[i].interactable = false;
        }
        print(PlayerPrefs.GetInt("LevelsCompleted"));
        // A "next" value of 1 opens level selection directly, and it is cleared so this happens
        // only once.
        if (PlayerPrefs.GetInt("next") == 1)
        {
            PlayerPrefs.SetInt("next", 0);
            mainPanel.SetActive(false);
            LevelSelectionPanel.SetActive(true);
        }


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            QuitPanal.SetActive(true);

        }
        // Polled every frame so that the global listener pause follows the Sound setting wherever
        // it is changed.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.pause = false;
          

        }
        else
            AudioListener.pause = true;
       
    }
	
	public void RewardedVideo()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		AdsManager.Instance.ShowUnityRewardedAdd();
	}

	public void SoundsFtn()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		// Flips the stored flag and the button sprite together; Update applies the new value to
		// AudioListener on the next frame.
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			PlayerPrefs.SetInt("Sound", 1);
			SoundBtn.GetComponent<Image>().sprite = SoundOn;
		}
		else
		{
			PlayerPrefs.SetInt("Sound", 0);
			SoundBtn.GetComponent<Image>().sprite = SoundOff;
		}
	}

	public void Settings()
	{

		audiosource.clip = sounds[0];
		audiosource.Play();
		SettingsPanel.SetActive(true);
		AdsManager.Instance.ShowInterstitial();
	}
	public void playMain()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		if (mainPanel.activeSelf)
		{
			LevelSelectionPanel.SetActive(true);
			mainPanel.SetActive(false);
			AdsManager.Instance.ShowInterstitial();

		}
	}

	public void LevelSelection(int LevelNo)
	{

		audiosource.clip = sounds[0];
		audiosource.Play();
		OpenLevel = LevelNo;
		LoadNewScene();
	}

	void LoadNewScene()
	{
		// Starts loading the scene with build index 2 before the ad callback runs and the loading
		// panel is shown.
		Application.LoadLevel(2);
		AdsManager.Instance.Level_Selection_Admob_Unity_CB();
		Loading();
	}
	public void Quit()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		QuitPanal.SetActive(true);
	}

	public void Rateus()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.samplemaker.dragon.warrior.hunting.shooting.free");
	}
	public void PrivacyPolicy()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		Application.OpenURL("https://samplemaker.example/");
	}
	public void more()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Maker");
	}
	public void YasQuit()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		Application.Quit();
		QuitPanal.SetActive(false);
	}

	public void NoQuit()
	{

		audiosource.clip = sounds[0];
		audiosource.Play();
		AdsManager.Instance.Level_Exit_CB_Unity_Admob();
		QuitPanal.SetActive(false);
	}

	public void Back()
	{
		audiosource.clip = sounds[0];
		audiosource.Play();
		// Each press closes only one panel, checking level selection first.
		if (LevelSelectionPanel.activeSelf)
		{
            LevelSelectionPanel.SetActive(false);
            AdsManager.Instance.ShowInterstitial();
            mainPanel.SetActive(true);


        }
		else if (SettingsPanel.activeSelf)
		{
			SettingsPanel.SetActive(false);
			mainPanel.SetActive(true);
		}
	}
	void Loading()
	{
		mainPanel.SetActive(false);
		LevelSelectionPanel.SetActive(false);
		loadingPanel.SetActive(true);
	}
	
}

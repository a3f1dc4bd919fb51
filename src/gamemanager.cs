/*
 * Runs one level of the game. Start activates the child of Levels picked by MainMenu.OpenLevel,
 * finds spawn points and waypoints by tag, and schedules repeating dragon and civilian spawns.
 * Each frame, Timefuntion counts down TimeLeft and Timeintentiate, while levelfuntion adds the
 * level's bonus time once and compares diecount with the level's target. The shared oncepanl flag
 * lets only the first fail or complete outcome be scheduled, and each outcome opens its panel
 * after a delay. The button handlers play a click sound, toggle panels, change Time.timeScale and
 * load scenes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class gamemanager : MonoBehaviour
{
    /// <summary>
    /// Start fills these arrays by tag lookup, so any values set in the inspector are replaced.
    /// </summary>
    public GameObject[] intantiatepoint;
    public GameObject[] Dragon;
    public GameObject[] Civilen;
    public GameObject[] WayPoints;

    public GameObject FailPanl;
    public GameObject CompletPanal;
    public GameObject Pusepanal;
    public GameObject Levels;
    public GameObject Player;
    public GameObject PlayerPos;
    public GameObject InstractionPanl1;
    public GameObject Targetpoint;

    public Text Timer;
    public Text DIecount;

    public float TimeLeft;
    public float Timeintentiate;

    float Minutes;
    float Seconds;

    bool oncetime;
    bool oncepos;
    bool oncepanl;
   /// <summary>
   /// Start resets these static counters because static values persist across scene reloads.
   /// diecount is the level's progress count, and Kill reaching 2 fails the level.
   /// </summary>
   public static int diecount;
    public static int Kill;
    public static gamemanager inctance;
    public AudioClip sound;
    public AudioSource audiosource;
    public Texture[] metirals;
   
    // Start is called before the first frame update
    void Start()
    {
        audiosource.GetComponent<AudioSource>();
        inctance = this;
        Kill = diecount = 0;

        oncepanl = false;
        oncepos = false;
        oncetime = false;
        
        // MainMenu.OpenLevel is used directly as a child index, so it must be below the child
        // count of Levels.
        Levels.transform.GetChild(MainMenu.OpenLevel).gameObject.SetActive(true);
        WayPoints = GameObject.FindGameObjectsWithTag("waypoint");
        intantiatepoint = GameObject.FindGameObjectsWithTag("intantiate");
        // The first dragon spawns at 10 s and then every 10 s; civilians start at 5 s and repeat
        // every 10 s. Both follow scaled time and run until Timefuntion cancels them.
        InvokeRepeating("intentiate", 10f, 10f);
        InvokeRepeating("civilenintentiate", 5f, 10f);

        if (!PlayerPrefs.HasKey("LevelsCompleted"))
        {
            PlayerPrefs.SetInt("LevelsCompleted", 0);
        }
        InstractionPanl1.SetActive(true);
        // This check is always true right after the SetActive above, so the 4 s slowdown is always
        // scheduled unless OKButten cancels it first.
        if (InstractionPanl1.activeSelf)
        {
            Invoke("timerscale", 4f);
        }

        AdsManager.Instance.ShowBannerAtTop();
    }

    private void timerscale()
    {
        // A near-zero scale slows scaled deltaTime and pending Invoke delays by a factor of 1000,
        // which effectively freezes the countdowns until the scale is set back to 1.
        Time.timeScale = 0.001f;
    }
    // Update is called once per frame
    void Update()
    {

        // Timefuntion runs before levelfuntion, so on the first frame the countdown sees TimeLeft
        // before the level's bonus seconds are added.
        Timefuntion();
        levelfuntion();
        // The player is moved to the playerpos marker only once, on the first frame, after the
        // level child activated in Start is live.
        if (!oncepos)
        {
            oncepos = true;
            PlayerPos = GameObject.FindGameObjectWithTag("playerpos");

            Player.transform.position = PlayerPos.transform.position;
        }

        if (PlayerPrefs.GetInt("Sound")==1)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }

        // Setting oncepanl here stops Update and Timefuntion from scheduling a second outcome.
        if (Kill==2 && !oncepanl)
        {
            Invoke("levelfail", 3f);
            oncepanl = true;
          

            
        }
    }

   private void levelfail()
    {
        FailPanl.SetActive(true);
        oncepanl = true;
        AdsManager.Instance.Level_Fail_CB_Unity_Admob();
    }

    void intentiate()
    {
       // Picks a random dragon prefab and a random spawn point. Reading .material gives this
       // instance its own material copy, so the random texture changes only this dragon.
       GameObject dra= Instantiate(Dragon[UnityEngine.Random.Range(0, Dragon.Length)],intantiatepoint[UnityEngine.Random.Range(0, intantiatepoint.Length)].transform.position, Quaternion.identity);
        dra.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture = metirals[UnityEngine.Random.Range(0, metirals.Length)];
    }
    void civilenintentiate()
    {
      Instantiate(Civilen[UnityEngine.Random.Range(0, Civilen.Length)], WayPoints[UnityEngine.Random.Range(0, WayPoints.Length)].transform.position, Quaternion.identity);
    }

    void Timefuntion()
    {
        // Example: TimeLeft 75.4 gives Minutes 1 and Seconds 15, shown as 01:15. The countdown
        // stops once TimeLeft falls to 1 or below.
        if (TimeLeft>1)
        {
            TimeLeft -= Time.deltaTime;
            Minutes = Mathf.Floor(TimeLeft / 60);
            Seconds = Mathf.Floor(TimeLeft % 60);
            Timer.text =Minutes.ToString("00")+":"+Seconds.ToString("00");
        }
        else if(TimeLeft < 1 && !oncepanl)
        {

            Invoke("levelfail", 3f);
            oncepanl = true;
        }

        // When Timeintentiate drops below 1, both repeating spawns are cancelled, so the per-level
        // additions in levelfuntion set how long spawning lasts.
        if (Timeintentiate>1)
        {
            Timeintentiate -= Time.deltaTime;
        }
        else if (Timeintentiate < 1)
        {
            CancelInvoke("intentiate");
            CancelInvoke("civilenintentiate");
        }
    }


    void levelfuntion()
    {
        // Each level block shows target/current, for example 5/03 on level 2 after three deaths.
        // It adds its bonus time once, guarded by oncetime, and schedules completion when diecount
        // reaches the target.
        if (MainMenu.OpenLevel == 0)
        {
            DIecount.text = "3/" + diecount.ToString("00");
            if (!oncetime)
            {
                oncetime = true;
                TimeLeft += 60;
                Timeintentiate += 2;
            }
            if (diecount == 3 && !oncepanl)
            {

                Invoke("levelcopmlet", 4f);
                // Saved progress advances only when this level is the furthest reached. With
                // OpenLevel 2, a stored 2 becomes 3; replaying level 0 with a stored 2 leaves it
                // unchanged.
                if (PlayerPrefs.GetInt("LevelsCompleted") <= MainMenu.OpenLevel)
                {
                    PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
                }

                oncepanl = true;

            }

        }
        if (MainMenu.OpenLevel == 1)
        {
            DIecount.text = "4/" + diecount.ToString("00");
            if (!oncetime)
            {
                oncetime = true;
                TimeLeft += 60;
                Timeintentiate += 12;
                // Only levels 1 and 4 hide the target marker.
                Targetpoint.SetActive(false);
            }
            if (diecount == 4 && !oncepanl)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") <= MainMenu.OpenLevel)
                {
                    PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
                }

                Invoke("levelcopmlet", 4f);
                
                oncepanl = true;
            }
        }

        if (MainMenu.OpenLevel == 2)
        {
            DIecount.text = "5/" + diecount.ToString("00");
            if (!oncetime)
            {
                oncetime = true;
                TimeLeft += 80;
                Timeintentiate += 22;
            }
            if (diecount == 5 && !oncepanl)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") <= MainMenu.OpenLevel)
                {
                    PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
                }
                Invoke("levelcopmlet", 4f);
               

                oncepanl = true;
            }
        }
        if (MainMenu.OpenLevel == 3)
        {
            DIecount.text = "6/" + diecount.ToString("00");
            if (!oncetime)
            {
                oncetime = true;
                TimeLeft += 80;
                Timeintentiate += 32;
            }
            if (diecount == 6 && !oncepanl)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") <= MainMenu.OpenLevel)
                {
                    PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
                }

                Invoke("levelcopmlet", 4f);    

                oncepanl = true;
            }
        }
        if (MainMenu.OpenLevel == 4)
        {
            DIecount.text = "7/" + diecount.ToString("00");
            if (!oncetime)
            {
                oncetime = true;
                TimeLeft += 90;
                Timeintentiate += 42;
                
                Targetpoint.SetActive(false);
            }
            if (diecount == 7 && !oncepanl)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") <= MainMenu.OpenLevel)
                {
                    PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
                }

                Invoke("levelcopmlet", 4f);
              

                oncepanl = true;
            }
        }
    }

    /// <summary>
    /// Runs 4 s after the level's target count is reached, and shows the panel before the ad
    /// callback.
    /// </summary>
    void levelcopmlet()
    {
        CompletPanal.SetActive(true);
        oncepanl = true;
        AdsManager.Instance.Level_Clear_CB_Unity_Admob();
    }


    public void ReStart()
    {
        Application.LoadLevel(Application.loadedLevel);
        // Time.timeScale is global and is not restored by the reload, so it is set to 1 here to
        // undo a pause or the instruction slowdown.
        Time.timeScale = 1f;
        MainMenu.instance.audiosource.clip = sound;
        MainMenu.instance.audiosource.Play();
    }
    public void Home()
    {
        audiosource.clip = sound;
        audiosource.Play();
        FailPanl.SetActive(false);
        CompletPanal.SetActive(false);
        Application.LoadLevel(1);
        AdsManager.Instance.ShowInterstitial();
    }
    public void Puse()
    {
        audiosource.clip = sound;
        audiosource.Play();
        Pusepanal.SetActive(true);
        // Pause uses the same near-zero scaling as the instruction slowdown, and Resume sets the
        // scale back to 1.
        Time.timeScale = 0.0001f;
      
        AdsManager.Instance.Level_Pause_Unity_CB_Admob();
    }
    public void Resume()
    {
        audiosource.clip = sound;
        audiosource.Play();
        Pusepanal.SetActive(false);
        Time.timeScale = 1f;
    }
    public void NextLevel()
    {
        audiosource.clip = sound;
        audiosource.Play();
        Application.LoadLevel(1);
        // Loads scene index 1, the same scene Home loads, and stores next as 1.
        PlayerPrefs.SetInt("next", 1);
    }
    public void Rewarded()
    {
        audiosource.clip = sound;
        audiosource.Play();
        AdsManager.Instance.ShowUnityRewardedAdd();
    }

    public void OKButten()
    {
        audiosource.clip = sound;
        audiosource.Play();
        if (InstractionPanl1.activeSelf)
        {
            InstractionPanl1.SetActive(false);
            
        }
        // Speed is restored whether or not the panel was showing, and a slowdown still pending is dropped.
        Time.timeScale = 1f;
        CancelInvoke("timerscale");
        
    }
}

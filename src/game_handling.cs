/*
 * Runs one driving level: on scene start it switches on the saved level and car, places the car at
 * the object tagged "position" and picks a random skybox. Each frame it redraws the scores and the
 * countdown, and the countdown formatter is also what lowers level_setting.missiontime while the
 * static time_run flag is true. Once the timer reaches zero the failure screen opens once. Button
 * handlers open and close the pause, shop and settings screens, move the car back to the last
 * checkpoint after an ad, and load the next scene.
 */
using System;
using System.IO;
using System.Net;
using ToastPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class game_handling : MonoBehaviour
{
    /// <summary>
    /// Only indices 0 to 2 are read, because change_skybox picks a random index in that range.
    /// </summary>
    public Material[] skybox;

    public GameObject[] Cars;

    /// <summary>
    /// Holds one score per level, read at the same index as levels (saved level number minus one).
    /// </summary>
    public int[] levelScore;

    public GameObject[] levels;

    public GameObject cube;

    public GameObject Compelete_cnvs;

    public GameObject failed_cnvs;

    public GameObject chkpoint_cnvs;

    public GameObject Pause_cnvas;

    public GameObject puse_btn;

    public GameObject wheel_coliders;

    public GameObject shop_canvs;

    public GameObject shopbutton;

    public GameObject setting_cnvs;

    public GameObject cros;

    public GameObject steer;

    public GameObject arrow;

    private float interval = 240f;

    public Text Score;

    public Text failed_cnvs_totalscore;

    public Text timer;

    /// <summary>
    /// Static and shared with other scripts; while false, convertToHHMMSS stops lowering the
    /// mission time, so clearing it pauses the countdown.
    /// </summary>
    public static bool time_run;

    private float sec;

    /// <summary>
    /// Static copy of levelScore for the active level, set in Start.
    /// </summary>
    public static int thisLevelScore;

    public Text level_score;

    public Text total_score;

    public GameObject no_ads_btn;

    public GameObject unlock_all_car_pause_canvas;

    public GameObject unlock_all_cars_failed_canvas;

    public GameObject btns_pannel;

    public GameObject ResetButton;

    public GameObject SurviveVideoButton;

    /// <summary>
    /// Static reference to the active car, set in Start and moved by the checkpoint handlers.
    /// </summary>
    public static GameObject player = null;

    public int numb_skybox;

    /// <summary>
    /// Ensures failed() runs once per level, though LateUpdate keeps seeing a zero timer on every
    /// frame after it.
    /// </summary>
    public bool fail;

    public GameObject loading_pannel;

    // The page that InternetButtonHandling fetches to tell whether there is a connection.
    public string check_url = "https://www.google.com";

    /// <summary>
    /// Works out the level, score and car from saved values, so the level and car arrays must hold
    /// the saved indices.
    /// </summary>
    private void Start()
    {
        fail = false;
        change_skybox();
        InternetButtonHandling();
        Time.timeScale = 1f;
        time_run = true;
        // A saved level of 1 (also the default) switches on levels[0]; a saved 0 would give index
        // -1.
        levels[PlayerPrefs.GetInt("CurrentLevel", 1) - 1].SetActive(true);
        thisLevelScore = levelScore[PlayerPrefs.GetInt("CurrentLevel", 1) - 1];
        // With no saved car index, GetInt returns 0 and the first car is used.
        Cars[PlayerPrefs.GetInt("CurrentItemInPlay")].SetActive(true);
        player = Cars[PlayerPrefs.GetInt("CurrentItemInPlay")];
        cube = GameObject.FindGameObjectWithTag("position");
        player.transform.position = cube.transform.position;
        player.transform.rotation = cube.transform.rotation;
        // Looked up after the car is switched on, since the wheel object is found by tag among
        // active objects.
        wheel_coliders = GameObject.FindGameObjectWithTag("wheel");
    }

    public void change_skybox()
    {
        // The integer overload excludes its upper bound, so this yields 0, 1 or 2.
        numb_skybox = UnityEngine.Random.Range(0, 3);
        RenderSettings.skybox = skybox[numb_skybox];
    }

    /// <summary>
    /// The score and purchase flag are read from PlayerPrefs on every frame, so changes made
    /// elsewhere show up without a callback.
    /// </summary>
    private void Update()
    {
        Score.text = PlayerPrefs.GetInt("Score").ToString();
        level_score.text = thisLevelScore.ToString();
        // This call also runs the countdown, so the timer only moves while this component updates.
        timer.text = convertToHHMMSS(level_setting.missiontime);
        total_score.text = PlayerPrefs.GetInt("Score").ToString();
        if (PlayerPrefs.GetInt("purchase_no_ads", 0) == 1)
        {
            no_ads_btn.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Runs after Update, so the "0" written here replaces the formatted text once time has run
    /// out.
    /// </summary>
    private void LateUpdate()
    {
        if (level_setting.missiontime <= 0f)
        {
            timer.text = "0";
            if (!fail)
            {
                failed();
                fail = true;
            }
            if (PlayerPrefs.GetInt("purchaseallcars") == 1)
            {
                unlock_all_cars_failed_canvas.SetActive(false);
            }
            // Repeated on every frame after time runs out, so the car stays frozen.
            GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Needs an ad from the AdMob component, or a saved no-ads purchase, before it moves the car
    /// back to the checkpoint; without either it only shows a toast.
    /// </summary>
    public void btn_load_from_last_chkpoint()
    {
        if (GameObject.Find("AdsManager").GetComponent<AdmobAds>().onclick())
        {
            time_run = true;
            // The wheel object is inactive while the car is moved, then switched on again.
            wheel_coliders.SetActive(false);
            player.transform.position = chk_point.tempPosition;
            player.transform.rotation = Quaternion.Euler(chk_point.tempRotation);
            chkpoint_cnvs.SetActive(false);
            wheel_coliders.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("purchase_no_ads", 0) != 0)
        {
            // Buyers of no-ads get the same return to the checkpoint without an ad.
            time_run = true;
            wheel_coliders.SetActive(false);
            player.transform.position = chk_point.tempPosition;
            player.transform.rotation = Quaternion.Euler(chk_point.tempRotation);
            chkpoint_cnvs.SetActive(false);
            wheel_coliders.SetActive(true);
        }
        else
        {
            ToastHelper.ShowToast("Ad isn't Ready,Turn on Wifi", false);
        }
    }

    /// <summary>
    /// Rewarded version of the checkpoint return: besides moving the car it adds 20 seconds, so a
    /// run that timed out at 0 goes on with 20 seconds left.
    /// </summary>
    public void load_from_last_chkpoint()
    {
        if (GameObject.Find("AdsManager").GetComponent<unityAdManager>().ShowRewardedAd())
        {
            time_run = true;
            wheel_coliders.SetActive(false);
            player.transform.position = chk_point.tempPosition;
            player.transform.rotation = Quaternion.Euler(chk_point.tempRotation);
            chkpoint_cnvs.SetActive(false);
            wheel_coliders.SetActive(true);
            level_setting.missiontime += 20f;
        }
        else
        {
            ToastHelper.ShowToast("Video Isn't Ready", false);
        }
    }

    /// <summary>
    /// Declines the video offer and shows the failure screen with the current total score, with the
    /// countdown stopped.
    /// </summary>
    public void skip_video()
    {
        failed_cnvs_totalscore.text = PlayerPrefs.GetInt("Score").ToString();
        chkpoint_cnvs.SetActive(false);
        failed_cnvs.SetActive(true);
        if (PlayerPrefs.GetInt("purchase_no_ads", 0) == 1)
        {
            unlock_all_cars_failed_canvas.SetActive(false);
        }
        time_run = false;
    }

    /// <summary>
    /// Each scene change first asks the Unity ads component for an ad, then shows the loading panel
    /// before the blocking load.
    /// </summary>
    public void restart()
    {
        GameObject.Find("AdsManager").GetComponent<unityAdManager>().ShowAd();
        loading_pannel.SetActive(true);
        SceneManager.LoadScene("main_scene");
    }

    public void main_menu()
    {
        GameObject.Find("AdsManager").GetComponent<unityAdManager>().ShowAd();
        BannerAd.showBanner = false;
        loading_pannel.SetActive(true);
        SceneManager.LoadScene("main_menu");
    }

    /// <summary>
    /// Records the level as done before moving to the level selection scene.
    /// </summary>
    public void next()
    {
        GameObject.Find("AdsManager").GetComponent<unityAdManager>().ShowAd();
        LevelManager.LevelCompleted();
        loading_pannel.SetActive(true);
        SceneManager.LoadScene("LevelManager");
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Called once from LateUpdate; it shows the failure screen, requests an AdMob ad, hides the
    /// in-game buttons and stops the timer.
    /// </summary>
    public void failed()
    {
        failed_cnvs.SetActive(true);
        GameObject.Find("AdsManager").GetComponent<AdmobAds>().onclick();
        if (PlayerPrefs.GetInt("purchase_no_ads", 0) == 1)
        {
            unlock_all_cars_failed_canvas.SetActive(false);
        }
        btns_pannel.SetActive(false);
        failed_cnvs_totalscore.text = PlayerPrefs.GetInt("Score").ToString();
        time_run = false;
    }

    /// <summary>
    /// Pausing stops the countdown and makes the car's rigidbody kinematic rather than changing
    /// Time.timeScale; resume undoes both.
    /// </summary>
    public void pause()
    {
        time_run = false;
        puse_btn.SetActive(false);
        Pause_cnvas.SetActive(true);
        btns_pannel.SetActive(false);
        if (PlayerPrefs.GetInt("purchaseallcars") == 1)
        {
            unlock_all_car_pause_canvas.SetActive(false);
        }
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = true;
    }

    public void resume()
    {
        GameObject.Find("AdsManager").GetComponent<AdmobAds>().onclick();
        Time.timeScale = 1f;
        time_run = true;
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        Pause_cnvas.SetActive(false);
        puse_btn.SetActive(true);
        btns_pannel.SetActive(true);
    }

    /// <summary>
    /// Opening the shop freezes the car and the timer the same way as pause; cross and each
    /// purchase button release them.
    /// </summary>
    public void get_coins()
    {
        shop_canvs.SetActive(true);
        time_run = false;
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = true;
    }

    public void cross()
    {
        shop_canvs.SetActive(false);
        time_run = true;
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Settings only stop the timer; the car's rigidbody stays as it is.
    /// </summary>
    public void seting_on()
    {
        setting_cnvs.SetActive(true);
        cros.SetActive(true);
        steer.SetActive(true);
        arrow.SetActive(true);
        time_run = false;
    }

    public void setting_off()
    {
        Time.timeScale = 1f;
        setting_cnvs.SetActive(false);
        time_run = true;
        cros.SetActive(false);
        steer.SetActive(false);
        arrow.SetActive(false);
    }

    public void more_games()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void rate_US()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }

    /// <summary>
    /// Closes the shop and restarts play straight after starting the purchase, without waiting for
    /// its result; the 50, 100 and no-ads buttons do the same.
    /// </summary>
    public void shop_get_10()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_10k_GOLD();
        shop_canvs.SetActive(false);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        time_run = true;
    }

    public void shop_get_50()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_50k_GOLD();
        shop_canvs.SetActive(false);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        time_run = true;
    }

    public void shop_get_100()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_100k_GOLD();
        shop_canvs.SetActive(false);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        time_run = true;
    }

    public void NOAds()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_NO_ADS();
        shop_canvs.SetActive(false);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().isKinematic = false;
        time_run = true;
    }

    /// <summary>
    /// Unlike the gold buttons, the unlock buttons leave the shop and the car as they are.
    /// </summary>
    public void UnlockCars()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_ALL_CARS();
    }

    public void UnlockAlllevels()
    {
        GameObject.Find("PurchaserGameObject").GetComponent<Purchaser>().BUY_ALL_LEVELS();
    }

    /// <summary>
    /// Formats the value passed in, which is the mission time read before this call lowers it by
    /// the frame's deltaTime.
    /// </summary>
    public string convertToHHMMSS(float seconds)
    {
        if (time_run)
        {
            level_setting.missiontime -= Time.deltaTime;
        }
        sec = Mathf.FloorToInt(level_setting.missiontime);
        // For 3725.4 seconds: seconds part 5.4, minutes floor(125.4 / 60) = 2, hours 1, giving
        // "01:02:05".
        float secondsPart = seconds % 60f;
        float minutes = Mathf.Floor(seconds % 3600f / 60f);
        float hours = Mathf.Floor(seconds / 3600f);
        // Hours are left out when zero, so 59.5 seconds gives "00:59".
        string hoursText = hours == 0f ? string.Empty : doubleDigitFormat((uint)hours) + ":";
        string minutesText = minutes > 0f ? doubleDigitFormat((uint)minutes) : "00";
        // A part below one second casts to 0, so 0.5 seconds gives "00:00".
        string secondsText = secondsPart > 0f ? ":" + doubleDigitFormat((uint)secondsPart) : ":00";
        return hoursText + minutesText + secondsText;
    }

    /// <summary>
    /// Pads single digits with a leading zero, so 7 becomes "07" and 12 stays "12".
    /// </summary>
    private string doubleDigitFormat(uint value)
    {
        if (value <= 9)
        {
            return "0" + value;
        }
        return value.ToString();
    }

    /// <summary>
    /// Returns up to the first 80 characters of the body for a 2xx status; any exception during the
    /// request gives an empty string instead.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string text = string.Empty;
        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if ((int)httpWebResponse.StatusCode >= 200 && (int)httpWebResponse.StatusCode < 299)
                {
                    using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        // A single Read fills at most 80 characters; unfilled slots stay '\0' and
                        // are still appended.
                        char[] buffer = new char[80];
                        streamReader.Read(buffer, 0, buffer.Length);
                        foreach (char c in buffer)
                        {
                            text += c;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return text;
    }

    public void InternetButtonHandling()
    {
        // No answer means no connection, so the rewarded video can't load and only the reset is offered.
        bool online = GetHtmlFromUri(check_url) != string.Empty;
        // Exactly one of the two buttons is shown: the video option when online, the reset button
        // otherwise.
        SurviveVideoButton.SetActive(online);
        ResetButton.SetActive(!online);
    }
}

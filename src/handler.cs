/*
 * Drives a main-menu screen. Each frame it copies the saved "Score" into a label, hides the
 * loading overlay once its fill image is full, and disables the no-ads button after that purchase
 * is saved. The public methods are button callbacks. They toggle panels, open store pages, load
 * the "inapp" scene, share through an Android intent, switch global audio, and pass purchases to a
 * Purchaser located by object name. Because need_bar is static, it keeps its value across scene
 * loads, so the overlay is shown only until it first completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class handler : MonoBehaviour {


	public GameObject VolumeOn;
	public GameObject VolumeOff;
	public GameObject rateus_cnvs;
	public GameObject quit_cnvs;
	public GameObject shop_canvs;
	public Text total_scor;
	public GameObject CP_Pannel;
	public GameObject no_ads_btn;

	/// <summary>
	/// VolumeHandler reads this flag before flipping it, so its starting value must match the icon
	/// shown at startup.
	/// </summary>
	public bool vloume = true;


	public GameObject b_g_img;
	public GameObject loading_img;

	/// <summary>
	/// Once this is false, Update hides both loading objects on every frame, even if a new scene
	/// instance has them active.
	/// </summary>
	public static bool need_bar = true ;
	 
	
	// Use this for initialization
	void Start () {
		// timeScale is global, so any paused value carried over from another scene is cleared
		// here.
		Time.timeScale = 1;
	}
	
	// Update is called once per frame
	void Update()
	{
		total_scor.text = PlayerPrefs.GetInt("Score").ToString();


		// Because the check is an exact equality, the overlay closes only when fillAmount reaches
		// exactly 1.
		if (loading_img.GetComponent<Image>().fillAmount == 1 && need_bar == true) {
			
			b_g_img.SetActive (false);
			loading_img.SetActive (false);
            need_bar = false ;

        }
		else
		{
			if(need_bar == false)
			{
                b_g_img.SetActive(false);
                loading_img.SetActive(false);
            }
		}


        

        // An unset key reads as 0, which leaves the button interactable.
        if (PlayerPrefs.GetInt("purchase_no_ads", 0) == 1)
        {
            no_ads_btn.GetComponent<Button>().interactable = false;
            
        }
		
    }


	public void rateus()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rampcar.stunts");
	}

	public void play()
	{
		SceneManager.LoadScene("inapp");
	}
	public void shop_open()
	{
		shop_canvs.SetActive(true);
	}

	public void shop_close()
	{
		shop_canvs.SetActive(false);
	}
	

	public void NO()
	{
		// The quit flow runs in this order: quit shows the rate-us panel, NO swaps it for the quit
		// confirmation, and quit_yes or quit_no finishes the flow.
		rateus_cnvs.SetActive(false);
		quit_cnvs.SetActive(true);
	}

	public void quit()
	{
		rateus_cnvs.SetActive(true);
	}

	public void quit_no()
	{
		quit_cnvs.SetActive(false);
	}

	public void quit_yes()
	{
		Application.Quit();
	}

	public void CP_Pannel_hide()
	{
		// The lookup by name runs on every call, so an object named "AdsManager" must exist in the
		// loaded scene.
		GameObject.Find("AdsManager").GetComponent<AdmobAds>().onclick();
		CP_Pannel.SetActive(false);
	}
	public void moreapps()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	public void VolumeHandler()
	{
		if(vloume == true)
		{
			VolumeOff.SetActive(true);
			VolumeOn.SetActive(false);
			AudioListener.volume = 0;
		}
		else
		{
			VolumeOn.SetActive(true);
			VolumeOff.SetActive(false);
			AudioListener.volume = 1;
		}
		// The flag flips after the icons change. For example, true mutes the audio and stores
		// false, so the next call restores volume 1.
		vloume = !vloume;
	}

	public void share()
	{
		// The intent is a plain-text ACTION_SEND launched from Unity's current activity, so this
		// works only on Android.
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Checkout This Ramp Car Stunts 3D Game!!!");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), "Time to Play Impossible Track Rampage Game!! https://play.google.com/store/apps/details?id=com.example.rampcar.stunts");
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		currentActivity.Call ("startActivity", intentObject);
	}


	public void shop_get_10()
	{
		// The three gold buttons and the no-ads button differ only in which Purchaser method they
		// call. Each closes the shop right away without waiting for the purchase result.
		GameObject.Find ("PurchaserGameObject").GetComponent<Purchaser> ().BUY_10k_GOLD();
		shop_canvs.SetActive(false);
	}
	public void shop_get_50()
	{
		GameObject.Find ("PurchaserGameObject").GetComponent<Purchaser> ().BUY_50k_GOLD();
		shop_canvs.SetActive(false);
	}
	public void shop_get_100()
	{
		GameObject.Find ("PurchaserGameObject").GetComponent<Purchaser> ().BUY_100k_GOLD();
		shop_canvs.SetActive(false);
	}
	public void NOAds()
	{
		GameObject.Find ("PurchaserGameObject").GetComponent<Purchaser> ().BUY_NO_ADS();
		shop_canvs.SetActive(false);
	}
}

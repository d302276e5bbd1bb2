/*
 * Runs main_menu through the example host and checks handler's buttons by their effects. It reads
 * which wired objects are on, the stub engine's static state (volume, timeScale, PlayerPrefs) and
 * the lines logged by the stub Debug.Log, toast, billing and ads classes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class menu_tests : scene_test
{
    [Fact]
    public void frame_shows_score_hides_full_bar_for_good_and_disables_bought_no_ads()
    {
        PlayerPrefs.SetInt("Score", 70);
        // timeScale starts at 0 to show that a menu frame sets it back to 1.
        Time.timeScale = 0f;
        handler menu = run<handler>("main_menu", "frames 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("70", menu.total_scor.text);
        Assert.True(menu.loading_img.activeSelf && menu.b_g_img.activeSelf);
        // The host fills the bar by 0.25 a frame before Update, so 3 frames leave it at 0.75 and
        // still shown; the fourth fills it to 1, which hides it with the background.
        send("frames 1");
        Assert.False(menu.loading_img.activeSelf || menu.b_g_img.activeSelf);
        Assert.True(menu.no_ads_btn.GetComponent<Button>().interactable);

        // handler.need_bar is static and scene_test resets it only when a test begins, so the
        // first load's full bar carries over: this load hides it after one frame, at 0.25.
        PlayerPrefs.SetInt("purchase_no_ads", 1);
        menu = run<handler>("main_menu", "frames 1");
        Assert.False(menu.loading_img.activeSelf || menu.b_g_img.activeSelf);
        Assert.False(menu.no_ads_btn.GetComponent<Button>().interactable);
    }

    [Fact]
    public void play_loads_inapp()
    {
        run<handler>("main_menu");
        // inapp isn't a scene of this example, so the host ends the run and send returns false.
        Assert.False(send("play"));
        Assert.Contains("LoadScene inapp", logged);
    }

    [Fact]
    public void shop_opens_closes_and_purchases_ask_billing_unpaid()
    {
        handler menu = run<handler>("main_menu", "shop_open");
        Assert.True(menu.shop_canvs.activeSelf);
        send("shop_close");
        Assert.False(menu.shop_canvs.activeSelf);
        foreach (string buy in new[] { "shop_get_10", "shop_get_50", "shop_get_100", "NOAds" })
        {
            send("shop_open", buy);
            Assert.False(menu.shop_canvs.activeSelf);
        }
        // Four buys, four unpaid answers; neither coins nor the no-ads flag are granted.
        Assert.Equal(4, logged.Split("unpaid, nothing granted").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Assert.Equal(0, PlayerPrefs.GetInt("purchase_no_ads"));
    }

    [Fact]
    public void quit_goes_through_rate_us_then_quit_dialog()
    {
        handler menu = run<handler>("main_menu", "quit");
        Assert.True(menu.rateus_cnvs.activeSelf);
        // Declining the rating opens the quit dialog.
        send("NO");
        Assert.False(menu.rateus_cnvs.activeSelf);
        Assert.True(menu.quit_cnvs.activeSelf);
        send("quit_no");
        Assert.False(menu.quit_cnvs.activeSelf);
        // Only quit_yes reaches Application.Quit, which the stub logs as Quit.
        Assert.DoesNotContain("Quit", logged);
        send("quit_yes");
        Assert.Contains("Quit", logged);
    }

    [Fact]
    public void store_links_open()
    {
        run<handler>("main_menu", "rateus", "moreapps");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", logged);
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=", logged);
    }

    [Fact]
    public void volume_mutes_and_unmutes()
    {
        handler menu = run<handler>("main_menu", "VolumeHandler");
        // VolumeHandler toggles the volume between 0 and 1 and swaps the VolumeOn and VolumeOff
        // objects.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(menu.VolumeOff.activeSelf && !menu.VolumeOn.activeSelf);
        send("VolumeHandler");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(menu.VolumeOn.activeSelf && !menu.VolumeOff.activeSelf);
    }

    [Fact]
    public void share_starts_a_send_intent()
    {
        run<handler>("main_menu", "share");
        // The stub logs the Intent handed to startActivity as its class name followed by its
        // recorded calls in order; GetStatic for a string gives the class name and field joined by
        // a dot.
        Assert.Contains("startActivity android.content.Intent setAction(android.content.Intent.ACTION_SEND) setType(text/plain) putExtra(android.content.Intent.EXTRA_SUBJECT, Checkout", logged);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, Time to Play", logged);
    }

    [Fact]
    public void cross_promotion_panel_asks_an_interstitial_and_hides()
    {
        handler menu = run<handler>("main_menu", "CP_Pannel_hide");
        // No interstitial is loaded by default, yet the panel hides all the same.
        Assert.Contains("interstitial ad asked", logged);
        Assert.False(menu.CP_Pannel.activeSelf);
    }
}

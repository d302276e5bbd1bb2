/*
 * Runs main_scene through the example host and checks game_handling's behaviour from the outside.
 * Each test saves PlayerPrefs first, starts the scene with play, then sends more commands with
 * send and reads the wired fields, the static game state and the captured log. The host's scene
 * has two levels of 30 and 60 seconds worth 100 and 200 points, and two cars. It puts a spawn at
 * (level index, 1, 0) and two checkpoints per level, 100 units apart and turned 90° more each.
 * serve stands up a one-shot local HTTP server for the internet check.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class game_tests : scene_test
{
    /// <summary>
    /// Every test here starts main_scene; PlayerPrefs saved before the call decide the level and
    /// the car.
    /// </summary>
    private game_handling play(params string[] commands) => run<game_handling>("main_scene", commands);

    private static Transform car => game_handling.player.transform;

    [Fact]
    public void start_plays_the_saved_level_with_the_saved_car()
    {
        // CurrentLevel counts from 1 and CurrentItemInPlay from 0 here: level 2 is levels[1], with
        // a spawn at (1, 1, 0) and a clock of 30 × 2 = 60, and car 1 is Cars[1].
        PlayerPrefs.SetInt("CurrentLevel", 2);
        PlayerPrefs.SetInt("CurrentItemInPlay", 1);
        game_handling game = play();
        Assert.Contains(RenderSettings.skybox, game.skybox);
        Assert.True(game.levels[1].activeSelf && !game.levels[0].activeSelf);
        Assert.Equal(200, game_handling.thisLevelScore);
        Assert.Equal(60f, level_setting.missiontime);
        Assert.Same(game.Cars[1], game_handling.player);
        Assert.False(game.Cars[0].activeSelf);
        Assert.Equal(new Vector3(1f, 1f, 0f), car.position);
        Assert.Same(car, game.wheel_coliders.transform.parent);
    }

    [Fact]
    public void hud_shows_scores_and_the_clock_counts_down_only_while_running()
    {
        PlayerPrefs.SetInt("Score", 500);
        PlayerPrefs.SetInt("purchase_no_ads", 1);
        // Five frames of 0.25 s take the 30-second clock to 28.75, shown as 00:29; the 8 frames
        // sent while paused leave it there.
        game_handling game = play("frames 5");
        Assert.Equal(("500", "100", "500", "00:29"), (game.Score.text, game.level_score.text, game.total_score.text, game.timer.text));
        Assert.False(game.no_ads_btn.GetComponent<Button>().interactable);
        send("pause", "frames 8");
        Assert.Equal(28.75f, level_setting.missiontime);
        // 3725.5 s is 1 h 2 min 5 s with the fraction dropped; under an hour, 3540 s shows only
        // minutes and seconds, 59:00.
        Assert.Equal("01:02:05", game.convertToHHMMSS(3725.5f));
        Assert.Equal("59:00", game.convertToHHMMSS(3540f));
    }

    [Fact]
    public void time_up_fails_the_level_once_and_freezes_the_car()
    {
        PlayerPrefs.SetInt("purchaseallcars", 1);
        // 119 frames × 0.25 s is 29.75 s, just short of the 30-second clock; the next three frames
        // run it past zero.
        game_handling game = play("frames 119");
        Assert.False(game.failed_cnvs.activeSelf);
        send("frames 3");
        Assert.Equal("0", game.timer.text);
        Assert.True(game.failed_cnvs.activeSelf && !game.btns_pannel.activeSelf && !game.unlock_all_cars_failed_canvas.activeSelf);
        Assert.False(game_handling.time_run);
        Assert.True(game_handling.player.GetComponent<Rigidbody>().isKinematic);
        // Split giving 2 pieces means the interstitial was asked for exactly once, though frames
        // went on after time ran out.
        Assert.Equal(2, logged.Split("interstitial ad asked").Length);
    }

    [Fact]
    public void checkpoint_restore_needs_an_interstitial_or_no_ads()
    {
        // Checkpoint 2 of level 1 records (0, 1, 200) turned 180°; with no interstitial loaded
        // yet, the first restore only toasts and the car stays on its spawn.
        game_handling game = play("checkpoint 2");
        game.chkpoint_cnvs.SetActive(true);
        send("btn_load_from_last_chkpoint");
        Assert.Contains("toast Ad isn't Ready,Turn on Wifi", logged);
        Assert.Equal(new Vector3(0f, 1f, 0f), car.position);

        GameObject.Find("AdsManager").GetComponent<AdmobAds>().interstitial_loaded = true;
        send("btn_load_from_last_chkpoint");
        Assert.Equal((new Vector3(0f, 1f, 200f), new Vector3(0f, 180f, 0f)), (car.position, car.eulerAngles));
        Assert.False(game.chkpoint_cnvs.activeSelf);
        Assert.True(game.wheel_coliders.activeSelf);

        GameObject.Find("AdsManager").GetComponent<AdmobAds>().interstitial_loaded = false;
        // A bought no-ads flag lets the restore go ahead with no interstitial loaded.
        PlayerPrefs.SetInt("purchase_no_ads", 1);
        send("checkpoint 1", "btn_load_from_last_chkpoint");
        Assert.Equal(new Vector3(0f, 1f, 100f), car.position);
    }

    [Fact]
    public void survive_video_restores_and_adds_twenty_seconds_only_when_played()
    {
        // The rewarded video isn't loaded, so the clock keeps its 30 s; once it is, the restore
        // adds 20 s, 30 → 50.
        play("checkpoint 1", "load_from_last_chkpoint");
        Assert.Contains("toast Video Isn't Ready", logged);
        Assert.Equal(30f, level_setting.missiontime);
        GameObject.Find("AdsManager").GetComponent<unityAdManager>().rewarded_loaded = true;
        send("load_from_last_chkpoint");
        Assert.Equal(50f, level_setting.missiontime);
        Assert.Equal(new Vector3(0f, 1f, 100f), car.position);
    }

    [Fact]
    public void skip_video_opens_the_failed_screen()
    {
        // The failed screen shows the saved total, 40, unchanged.
        PlayerPrefs.SetInt("Score", 40);
        game_handling game = play("skip_video");
        Assert.True(game.failed_cnvs.activeSelf && !game.chkpoint_cnvs.activeSelf);
        Assert.Equal("40", game.failed_cnvs_totalscore.text);
        Assert.False(game_handling.time_run);
    }

    [Fact]
    public void pause_and_resume()
    {
        // With all cars bought, the pause screen keeps its unlock-all-cars panel hidden.
        PlayerPrefs.SetInt("purchaseallcars", 1);
        game_handling game = play("pause");
        Assert.True(game.Pause_cnvas.activeSelf && !game.puse_btn.activeSelf && !game.unlock_all_car_pause_canvas.activeSelf);
        Assert.True(game_handling.player.GetComponent<Rigidbody>().isKinematic);
        send("resume");
        Assert.True(!game.Pause_cnvas.activeSelf && game.puse_btn.activeSelf && game.btns_pannel.activeSelf && game_handling.time_run);
        Assert.False(game_handling.player.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void in_game_shop_freezes_play_and_purchases_ask_billing_unpaid()
    {
        game_handling game = play("get_coins");
        Assert.True(game.shop_canvs.activeSelf && !game_handling.time_run);
        send("cross");
        Assert.True(!game.shop_canvs.activeSelf && game_handling.time_run);
        // Each purchase button closes the shop and resumes play, though billing answers unpaid.
        foreach (string buy in new[] { "shop_get_10", "shop_get_50", "shop_get_100", "NOAds" })
        {
            send("get_coins", buy);
            Assert.True(!game.shop_canvs.activeSelf && game_handling.time_run);
            Assert.False(game_handling.player.GetComponent<Rigidbody>().isKinematic);
        }
        send("UnlockCars", "UnlockAlllevels");
        // Six unpaid answers: the four shop buttons plus UnlockCars and UnlockAlllevels; nothing
        // reaches the score.
        Assert.Equal(6, logged.Split("unpaid, nothing granted").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void settings_stop_and_resume_the_clock()
    {
        game_handling game = play("seting_on");
        Assert.True(game.setting_cnvs.activeSelf && game.cros.activeSelf && game.steer.activeSelf && game.arrow.activeSelf && !game_handling.time_run);
        send("setting_off");
        Assert.True(!game.setting_cnvs.activeSelf && !game.cros.activeSelf && game_handling.time_run);
    }

    [Fact]
    public void scene_changes_show_an_ad_and_load()
    {
        game_handling game = play();
        // The old script's loading panel is left on while the host builds a fresh game_handling
        // from the LoadScene request.
        send("restart");
        Assert.True(game.loading_pannel.activeSelf);
        Assert.NotSame(game, Assert.IsType<game_handling>(scenes.script));
        send("main_menu");
        Assert.IsType<handler>(scenes.script);
        Assert.False(BannerAd.showBanner);
        // Three pieces mean two video asks, one for restart and one for main_menu.
        Assert.Equal(3, logged.Split("video ad asked").Length);

        game = play();
        // next asks for the LevelManager scene, which this example lacks, so the host ends the run
        // and send returns false; the saved score still gains level 1's 100 and CurrentLevel moves
        // to 2.
        Assert.False(send("next"));
        Assert.True(game.loading_pannel.activeSelf);
        Assert.Contains("video ad asked", logged);
        Assert.Contains("LoadScene LevelManager", logged);
        Assert.Equal((100, 2), (PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("CurrentLevel")));
        // PlayerPrefs are cleared only when a test begins, so this start plays level 2 with its 60
        // s clock.
        Assert.True(play().levels[1].activeSelf);
        Assert.Equal(60f, level_setting.missiontime);
    }

    [Fact]
    public void store_links_open()
    {
        play("more_games", "rate_US");
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=", logged);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", logged);
    }

    // A page served once on 127.0.0.1; with no status, an address where nothing listens.
    private static string serve(string status = null, string body = "")
    {
        // Port 0 lets the system pick a free port, read back from LocalEndpoint to build the
        // address.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            // The request is read once, up to 4096 bytes, before answering; Content-Length counts
            // characters, which equals bytes for these ASCII bodies.
            client.GetStream().Read(new byte[4096]);
            client.GetStream().Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: {body.Length}\r\n\r\n{body}"));
        });
        // Stopping at once closes the port, so a request to that address finds nothing listening.
        if (status == null)
        {
            listener.Stop();
        }
        return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
    }

    [Fact]
    public void internet_check_reads_80_characters_of_a_2xx_page_and_empty_on_any_error()
    {
        game_handling game = play();
        // The expected results are 80 characters long: a 2-character body is followed by 78 NUL
        // characters, and a 100-character body is cut to its first 80.
        Assert.Equal("ok".PadRight(80, '\0'), game.GetHtmlFromUri(serve("200 OK", "ok")));
        Assert.Equal(new string('x', 80), game.GetHtmlFromUri(serve("200 OK", new string('x', 100))));
        // A 404 answer and a refused connection both give the empty string.
        Assert.Equal("", game.GetHtmlFromUri(serve("404 Not Found", "missing")));
        Assert.Equal("", game.GetHtmlFromUri(serve()));
    }

    [Fact]
    public void internet_check_chooses_the_checkpoint_buttons()
    {
        game_handling game = play();
        // A page answering 200 shows the survive-video button; an address with nothing listening
        // shows the reset button instead.
        game.check_url = serve("200 OK", "up");
        game.InternetButtonHandling();
        Assert.True(game.SurviveVideoButton.activeSelf && !game.ResetButton.activeSelf);
        game.check_url = serve();
        game.InternetButtonHandling();
        Assert.True(!game.SurviveVideoButton.activeSelf && game.ResetButton.activeSelf);
    }
}

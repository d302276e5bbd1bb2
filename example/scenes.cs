// Plays the engine's part: builds the scene "main_menu" or "main_scene" from the real classes, as its
// scene file would, starts it, then runs the commands read from standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class scenes
{
    // The internet check asks this address; a local web server on the port answers it.
    public const string check_url = "http://127.0.0.1:8000/";

    public static MonoBehaviour script;

    private static void Main(string[] args)
    {
        bool running = load(args[0]);
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            running = command(line);
        }
    }

    /// <summary>
    /// Starts a scene; false, after saying so, for a scene that this example doesn't have.
    /// </summary>
    public static bool load(string name)
    {
        GameObject.scene.Clear();
        SceneManager.requested = null;
        if (name == "main_menu")
        {
            script = main_menu();
        }
        else if (name == "main_scene")
        {
            script = main_scene();
        }
        else
        {
            Console.WriteLine("scene " + name + " is not in this example: the run ends");
            return false;
        }
        send("Start");
        show();
        return true;
    }

    public static bool command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        if (words[0] == "frames")
        {
            frames(int.Parse(words[1]));
        }
        else if (words[0] == "checkpoint")
        {
            checkpoint(int.Parse(words[1]));
        }
        else
        {
            MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (method == null)
            {
                Console.WriteLine("no such command: " + words[0]);
                return true;
            }
            method.Invoke(script, null);
            if (SceneManager.requested != null)
            {
                return load(SceneManager.requested);
            }
        }
        show();
        return true;
    }

    private static void frames(int count)
    {
        Time.deltaTime = 0.25f;
        for (int i = 0; i < count; i++)
        {
            // The menu's loading bar animation fills the bar over the first frames.
            Image bar = GameObject.Find("loading_img")?.GetComponent<Image>();
            if (bar != null && bar.fillAmount < 1f)
            {
                bar.fillAmount += Time.deltaTime;
            }
            send("Update");
            send("LateUpdate");
        }
    }

    /// <summary>
    /// Drives the car through checkpoint number (1-based) of the level in play.
    /// </summary>
    private static void checkpoint(int number)
    {
        chk_point point = GameObject.scene.Select(g => g.GetComponent<chk_point>()).Where(c => c != null && c.gameObject.activeInHierarchy).ElementAt(number - 1);
        point.gameObject.SendMessage("OnTriggerEnter", game_handling.player.GetComponent<Collider>());
    }

    private static void send(string message)
    {
        foreach (GameObject g in GameObject.scene.ToArray().Where(g => g.activeInHierarchy))
        {
            g.SendMessage(message);
        }
    }

    private static handler main_menu()
    {
        handler menu = wire<handler>("rateus_cnvs", "quit_cnvs", "shop_canvs", "VolumeOff");
        menu.loading_img.AddComponent<Image>();
        return menu;
    }

    private static game_handling main_scene()
    {
        game_handling game = wire<game_handling>("Compelete_cnvs", "failed_cnvs", "chkpoint_cnvs", "Pause_cnvas", "shop_canvs", "setting_cnvs", "cros", "steer", "arrow", "loading_pannel");
        game.check_url = check_url;
        game.skybox = new[] { new Material(), new Material(), new Material() };
        game.levelScore = new[] { 100, 200 };
        game.Cars = new GameObject[2];
        game.levels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject car = game.Cars[i] = make("car" + (i + 1), false, "Player");
            car.AddComponent<Rigidbody>();
            car.AddComponent<Collider>();
            make("wheels", true, "wheel", car);
            GameObject level = game.levels[i] = make("level" + (i + 1), false);
            level.AddComponent<level_setting>().level_time = 30f * (i + 1);
            make("spawn", true, "position", level).transform.position = new Vector3(i, 1f, 0f);
            for (int k = 1; k <= 2; k++)
            {
                GameObject point = make("checkpoint" + k, true, "Untagged", level);
                point.AddComponent<chk_point>();
                point.transform.position = new Vector3(i, 1f, 100f * k);
                point.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f * k, 0f));
            }
        }
        return game;
    }

    /// <summary>
    /// The scene's script with an object for each GameObject and Text that it is wired to, the
    /// objects named in hidden inactive; the ads and billing objects that the scripts find by name.
    /// </summary>
    private static T wire<T>(params string[] hidden) where T : MonoBehaviour, new()
    {
        T script = make(typeof(T).Name, true).AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(script, make(field.Name, !hidden.Contains(field.Name)));
            }
            else if (field.FieldType == typeof(Text))
            {
                field.SetValue(script, make(field.Name, true).AddComponent<Text>());
            }
        }
        GameObject.Find("no_ads_btn").AddComponent<Button>();
        GameObject ads = make("AdsManager", true);
        ads.AddComponent<AdmobAds>();
        ads.AddComponent<unityAdManager>();
        make("PurchaserGameObject", true).AddComponent<Purchaser>();
        return script;
    }

    private static GameObject make(string name, bool active, string tag = "Untagged", GameObject parent = null)
    {
        GameObject g = new GameObject(name, tag);
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Prints the texts, the wired objects that are on and off (Buttons with whether they can be
    /// pressed), the script's other values and, in play, the car.
    /// </summary>
    private static void show()
    {
        string texts = "", on = "", off = "", values = "";
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            object value = field.GetValue(script);
            if (value is Text text)
            {
                texts += " " + field.Name + "=\"" + text.text + "\"";
            }
            else if (value is GameObject g)
            {
                string item = " " + field.Name + (g.GetComponent<Button>() is Button b ? (b.interactable ? "(interactable)" : "(not interactable)") : "");
                on += g.activeSelf ? item : "";
                off += g.activeSelf ? "" : item;
            }
            else if (value is bool || value is int || value is float)
            {
                values += " " + field.Name + "=" + value;
            }
        }
        Console.WriteLine("texts:" + texts + "\non:" + on + "\noff:" + off + "\nvalues:" + values + " volume=" + AudioListener.volume);
        if (game_handling.player != null && script is game_handling)
        {
            Transform car = game_handling.player.transform;
            Console.WriteLine("car: " + car.position + " " + car.eulerAngles + " kinematic=" + game_handling.player.GetComponent<Rigidbody>().isKinematic + " missiontime=" + level_setting.missiontime);
        }
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene through the example's own host, on fresh saved data, and keeps what it logs.
/// </summary>
public abstract class scene_test
{
    protected StringWriter log;

    protected string logged => log.ToString();

    protected scene_test()
    {
        PlayerPrefs.DeleteAll();
        handler.need_bar = true;
    }

    protected T run<T>(string scene, params string[] commands) where T : MonoBehaviour
    {
        Console.SetOut(log = new StringWriter());
        scenes.load(scene);
        send(commands);
        return (T)scenes.script;
    }

    protected bool send(params string[] commands)
    {
        bool running = true;
        foreach (string command in commands)
        {
            running = scenes.command(command);
        }
        return running;
    }
}

// The start: does Unity's part for the splash scene (creates its objects as the scene holds them
// and steps frames until "Main" is loaded), or, with "simulate", runs the stealing simulator.
using System.Collections.Generic;
using BT.GameShared;
using Simulator;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "simulate")
        {
            var players = new List<SimPlayer>();
            for (int i = 0; i < 10; i++)
            {
                var player = new PlayerData { UID = "player" + i, Customers = Random.Range(0, 200000), Shields = Random.Range(0, 3) };
                players.Add(new SimPlayer { Player = player });
            }
            new Runner(players).Run(5);
            return 0;
        }

        new GameObject("GameProgress").AddComponent<GameProgress>();
        Splash splash = new GameObject("Splash").AddComponent<Splash>();

        // The logo sits two levels below a root, which it destroys when it ends.
        var panel = new GameObject("LogoPanel");
        panel.transform.SetParent(new GameObject("SplashCanvas").transform);
        var logoObject = new GameObject("Logo");
        logoObject.SetActive(false);
        logoObject.transform.SetParent(panel.transform);
        CytavikLogoAnimation logo = logoObject.AddComponent<CytavikLogoAnimation>();
        logo.m_audio = new AudioClip { name = "logo" };
        logo.OnAnimationEnd.AddListener(splash.LoadMainScene);
        logoObject.SetActive(true);

        int frames = 0;
        while (SceneManager.GetActiveScene().name != "Main" && frames < 1000)
        {
            PlayerLoop.Tick(1f / 30f);
            frames++;
        }
        Debug.Log("Scene " + SceneManager.GetActiveScene().name + " loaded after " + frames + " frames");
        Application.Quit();
        return SceneManager.GetActiveScene().name == "Main" ? 0 : 1;
    }
}

using System;
using UnityEngine;

/// <summary>
/// The host's part for the first scene: builds what it holds, then steps the engine loop until
/// another scene has loaded, printing each load. Debug.Log lines print as they come.
/// </summary>
public static class Program
{
    public static int Main()
    {
        string loaded = null;
        Engine.SceneLoaded += scene =>
        {
            loaded = scene;
            Console.WriteLine("Scene loaded: " + scene + " at " + Engine.GameTime.ToString("0.00") + " s");
        };

        new GameObject("GameStatus").AddComponent<GameStatusScript>();
        new GameObject("TrialIntroScene").AddComponent<TrialIntroSceneScript>();

        while (loaded == null && !Engine.QuitRequested)
        {
            Engine.Step();
        }
        return 0;
    }
}

using System;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Does the engine's part for the game's scripts (scene, prefabs, frames, clicks) and runs each
    /// job, printing what it gave and what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SceneManager.LoadScene("Example");
            AfflictionExample.Run();
            GameDataExample.Run();
            ShipsExample.Run();
            TalkingItemExample.Run();
            StoreExample.Run();
            TacticalExample.Run();
        }

        public static void Title(string title)
        {
            Console.WriteLine();
            Console.WriteLine("== " + title);
        }
    }
}

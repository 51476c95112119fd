// Stand-in for the Unity engine's UI and SceneManagement parts.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The build settings: each scene's name and what lays it out.
        /// </summary>
        public static readonly List<(string name, Action layOut)> scenes = new();
        private static int active;

        public static (string name, int buildIndex) GetActiveScene() => (scenes[active].name, active);

        public static void LoadScene(int buildIndex)
        {
            Engine.Clear();
            active = buildIndex;
            scenes[buildIndex].layOut?.Invoke();
        }
    }
}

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
        // The build settings.
        public static readonly List<(string name, Action layOut)> scenes = new();
        private static int active;

        public static (string name, int buildIndex) GetActiveScene() => (scenes[active].name, active);

        public static void LoadScene(int buildIndex)
        {
            // The scene loads at once here, whereas Unity's SceneManager.LoadScene finishes
            // loading in the next frame.
            Engine.Clear();
            active = buildIndex;
            scenes[buildIndex].layOut?.Invoke();
        }
    }
}

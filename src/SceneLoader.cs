/*
 * Gives the build indices of the menu and garage scenes, and a loader that can set timeScale back
 * to 1 and unpause audio before SceneManager.LoadScene switches scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace OG
{
    // Build indices.
    public static class OGScene
    {
        public const int MENU = 0;
        public const int GARAGE = 1;
    }

    public static class SceneLoader
    {
        public static void LoadScene(int buildIndex, bool resetTimeScale, bool unpauseAudio)
        {
            if (resetTimeScale)
            {
                Time.timeScale = 1;
            }
            if (unpauseAudio)
            {
                AudioListener.pause = false;
            }
            SceneManager.LoadScene(buildIndex);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

namespace OG
{
    /// <summary>
    /// Build indices of the game's scenes.
    /// </summary>
    public static class OGScene
    {
        public const int MENU = 0;
        public const int GARAGE = 1;
    }

    public static class SceneLoader
    {
        /// <summary>
        /// Loads the scene of that build index, first restoring time and audio where asked, so that
        /// it does not start frozen or muted.
        /// </summary>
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

// Stand-in for the ad network's manager: no rewarded video until a test's own call loads one.
using System;

public enum AdShowingType
{
    USE_ORDER
}

public class AdsManagerV2
{
    public static readonly AdsManagerV2 Instance = new AdsManagerV2();
    public static event Action onRewardWatched;

    private bool videoLoaded;

    public void LoadRewardedVideo()
    {
        videoLoaded = true;
    }

    // A loaded video is watched to its end at once.
    public bool ShowRewardedVideo(AdShowingType type)
    {
        if (!videoLoaded)
        {
            return false;
        }
        videoLoaded = false;
        onRewardWatched?.Invoke();
        return true;
    }
}

// Stand-in for the AdMob plugin, the ad service: no ad can be shown here, so a video request is
// answered with OnRewardedVideoNotShown. Only a test's own call may set nextVideoWatched, so that
// the next request counts as a watched video.
using System;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob Instance;
    public static event Action OnRewardedVideoShown;
    public static event Action OnRewardedVideoNotShown;
    public static bool nextVideoWatched;

    public bool useRewardBasedVideo;

    void Awake()
    {
        Instance = this;
    }

    public void ShowVideoBanner()
    {
        bool watched = nextVideoWatched;
        nextVideoWatched = false;
        Action answer = watched ? OnRewardedVideoShown : OnRewardedVideoNotShown;
        if (answer != null) answer();
    }
}

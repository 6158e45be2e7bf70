/*
 * A reward button with a wait. OnClick opens the reward dialog only while timeLeft is 0.
 * OnVideoShown asks the controller for the Free or Video reward and restarts timeLeft at waitTime.
 * Update counts timeLeft down, clamped to 0..waitTime, and shows it on timerLabel.
 */
using UnityEngine;

public class TimeBasedItem : MonoBehaviour
{
    public TypeOfReward rewardType;
    public float waitTime;     //seconds
    public UILabel timerLabel;

    float timeLeft;

    void Update()
    {
        timeLeft = Mathf.Clamp(timeLeft - Time.deltaTime, 0, waitTime);
        timerLabel.text = RewardedVideoController.SecondsToTime(timeLeft);
    }

    // Sent by NGUI when the button is tapped; does nothing while the wait runs.
    public void OnClick()
    {
        if (timeLeft > 0)
        {
            return;
        }

        RewardedVideoController.Instance.SetTimeBasedItem(this);
        RewardedVideoController.Instance.ShowRewardDialog(rewardType);
    }

    public void OnVideoShown()
    {
        if (rewardType == TypeOfReward.Free)
        {
            RewardedVideoController.Instance.FreeReward();
        }
        else
        {
            RewardedVideoController.Instance.VideoReward();
        }

        timeLeft = waitTime;
    }
}

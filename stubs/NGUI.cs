// Stand-in for NGUI, the UI library: the label and the position tween that the game's scripts use.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

// Moves its transform from `from` to `to`, relative to its parent, over `duration` seconds.
public class TweenPosition : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1f;
    float time = -1f;

    public void PlayForward()
    {
        time = 0f;
    }

    void Update()
    {
        if (time < 0f) return;
        time = Mathf.Clamp(time + Time.deltaTime, 0f, duration);
        transform.localPosition = from + (to - from) * (time / duration);
        if (time == duration) time = -1f;
    }
}

/*
 * Runs one placed petard or firework. Start lights it at once, playing the child tween, the sparks
 * and a looping fuse sound. While it burns, a countdown of timer seconds reaches zero and calls
 * PlayEffect. PlayEffect swaps sparks for the effect, stops the loop, hides the wick or body by
 * type, plays the effect sound and credits currency. A separate 15-second lifetime, counted from
 * Play, destroys the object.
 */
using UnityEngine;

public class Fuse3D : MonoBehaviour {
    public PetardType type;
    public FuseWorkType fuseWorkTime;

    public GameObject bodyObject;
    public GameObject wickObject;
    public GameObject effectObject;
    public GameObject sparksObject;

    public PlaySound soundScript;
    public AudioClip fuseSound;
    public AudioClip effectSound;

    TweenPosition moveScript;
    bool isPlay = false;

    public float timer = 5f;
    float tmpTimer;
    float lifeTime = 15f;  //seconds

    void Start()
    {
        moveScript = GetComponentInChildren<TweenPosition>();
        tmpTimer = timer;
        Play();
    }

    void Update()
    {
        if (isPlay)
        {
            UpdateTimer();
            LifeTimer();
        }
    }

    void UpdateTimer()
    {
        tmpTimer -= Time.deltaTime;
        // Clamping pins the countdown at exactly 0, so the equality test below matches and stays
        // true on every later frame.
        tmpTimer = Mathf.Clamp(tmpTimer, 0, timer);

        if (tmpTimer == 0)
        {
            // The effect object being active marks that PlayEffect already ran, which stops the
            // frames after zero from repeating it.
            if (!effectObject.activeSelf)
            {
                PlayEffect();
            }
        }
    }

    void LifeTimer()
    {
        lifeTime -= Time.deltaTime;

        // The lifetime runs alongside the countdown, so a timer above 15 seconds destroys the
        // object before its effect plays.
        if (lifeTime < 0)
        {
            DestroyImmediate(gameObject);
        }
    }

    public void PlayEffect()
    {
        effectObject.SetActive(true);
        sparksObject.SetActive(false);

        SoundPlayer.Instance.StopLoopSound();

        // FireworkOff matches both checks and loses wick and body. Firework loses only the wick
        // and Petard only the body.
        if (type == PetardType.Firework || type == PetardType.FireworkOff)
        {
            wickObject.SetActive(false);
        }

        if (type == PetardType.Petard || type == PetardType.FireworkOff)
        {
            bodyObject.SetActive(false);
        }
        SoundPlayer.Instance.PlaySound(effectSound.name);

        // Pays once per object, because the effect fires only once, through the running scene's game.
        if (EpicGame.Instance)
        {
            EpicGame.Instance.AddCurrency();
        }
        else
        {
            LABGame.Instance.AddCurrency();
        }
    }

    public void Play()
    {
        // The guard keeps a second call from restarting the tween and stacking another loop sound.
        if (!isPlay)
        {
            isPlay = true;
            moveScript.PlayForward();

            sparksObject.SetActive(true);
            SoundPlayer.Instance.PlayLoopSound(fuseSound);
        }
    }

    public void KillObject()
    {
        DestroyImmediate(gameObject);

    }
}

/*
 * Records whether the player picked gyroscope or touch control and applies that choice when a game
 * opens. SelectGyro and SelectTouch set the flag, and SetGyroChecker, called from EpicGame.Open,
 * enables the matching controller script. Touch is the default. On devices without a gyroscope,
 * Start shows a label and disables the gyro option's collider.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GyroChecker : MonoBehaviour
{
    public static GyroChecker Instance;

    EpicGame epicGame;

    // Gyro Settings
    public GyroController gyroScript;
    public TouchPad touchScript;

    public GameObject gyroObject;
    public GameObject gyroLabel;
    bool isGyro = false;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        epicGame = EpicGame.Instance;
        CheckSystem();
    }

    void CheckSystem()
    {
        if (!SystemInfo.supportsGyroscope)
        {
            gyroLabel.SetActive(true);
            // Disabling the collider keeps the gyro option from receiving clicks on devices that
            // lack the sensor.
            gyroObject.GetComponent<Collider>().enabled = false;
        }

    }

    public void SelectGyro()
    {
        isGyro = true;
        gyroScript.EnableGyro();
    }

    public void SelectTouch()
    {
        isGyro = false;
    }

    public void SetGyroChecker()
    {
        // Only the chosen script is enabled, and neither script is disabled here.
        if (isGyro)
        {
            gyroScript.enabled = true;
        }
        else
        {
            touchScript.enabled = true;
        }
    }

    void OnApplicationQuit()
    {
        if (isGyro)
        {
            gyroScript.DisableGyro();
        }
    }

    public bool IsGyro()
    {
        return isGyro;
    }
}

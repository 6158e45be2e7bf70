using UnityEngine;

public class GyroController : MonoBehaviour
{
    public void EnableGyro()
    {
        Input.gyro.enabled = true;
    }

    public void DisableGyro()
    {
        Input.gyro.enabled = false;
    }

    void Update()
    {
        // Turns the camera to the device's attitude.
        transform.rotation = Input.gyro.attitude;
    }
}

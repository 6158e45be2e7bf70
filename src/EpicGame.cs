/*
 * Runs the firework scene for the chosen item. Open stores the item's index and prefab, shows the
 * 3D scene and has GyroChecker enable gyro or touch control. SpawnFirework places that prefab
 * where the camera's view hits the scene, and AddCurrency pays one unit at that index's
 * multiplier.
 */
using UnityEngine;

public class EpicGame : MonoBehaviour
{
    public static EpicGame Instance;

    public GameObject player;
    public GameObject scene3D;

    // Game Items
    public int indexActiveItem;
    public GameObject[] gameItemPrefabs;
    public GameObject currentGameItemPrefab;

    public LayerMask _layerMask;

    void Awake()
    {
        Instance = this;

        //never sleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }

    public void Open(int index)
    {
        indexActiveItem = index;
        currentGameItemPrefab = gameItemPrefabs[index];

        scene3D.SetActive(true);
        GyroChecker.Instance.SetGyroChecker();
    }

    public void SpawnFirework()
    {
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        RaycastHit hit; //out
        // Only colliders on _layerMask layers within 10 units count, and a miss spawns nothing.
        if (Physics.Raycast(ray, out hit, 10f, _layerMask))
        {
            Instantiate(currentGameItemPrefab, hit.point, Quaternion.identity);
            Debug.DrawLine(ray.origin, hit.point);
        }
    }

    public void AddCurrency()
    {
        RewardedVideoController.Instance.AddCurrency(1, indexActiveItem);
    }

}

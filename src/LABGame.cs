/*
 * Keeps the screen awake and spawns the prefab picked by the last Open call where a ray from the
 * main camera hits a surface. Open also shows the 3D scene and calls GyroChecker. AddCurrency
 * passes the open index to RewardedVideoController.
 */
using UnityEngine;

public class LABGame : MonoBehaviour
{
    public static LABGame Instance;
    public GameObject player;
    public GameObject scene3D;
    public int indexActiveItem;
    public GameObject[] gameItemPrefabs;
    public GameObject currentGameItemPrefab;
    public LayerMask _layerMask;

    void Awake()
    {
        Instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    public void Open(int index)
    {
        indexActiveItem = index;
        // The index must be valid for gameItemPrefabs, or this throws before the scene is shown.
        currentGameItemPrefab = gameItemPrefabs[index];
        scene3D.SetActive(true);
        GyroChecker.Instance.SetGyroChecker();
    }
    public void SpawnFirework()
    {
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
     
        RaycastHit hit;
        // Only hits within 10 units on layers in _layerMask count, and a miss spawns nothing.
        if (Physics.Raycast(ray, out hit, 10, _layerMask))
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

/*
 * Holds one select entry's lock: available is loaded from and saved to PlayerPrefs under
 * "lockitem" plus itemIndex, stored as 1 once unlocked. Enabling and disabling report the item and
 * its state to RewardedVideoController.Instance, which must exist by then. Buy subtracts price,
 * then unlocks.
 */
using UnityEngine;

public class LockItem : MonoBehaviour
{
    public TypeOfLock typeLock;
    public bool useGlobalLock;
    public int price;
    public int itemIndex;
    public bool available;

    public void InitLockItem()
    {
        // Locked until it was unlocked and saved.
        available = PlayerPrefs.GetInt("lockitem" + itemIndex, 0) == 1;
    }

    void OnEnable()
    {
        RewardedVideoController.Instance.SetLockItem(this);
        RewardedVideoController.Instance.UpdateLockUI(typeLock, available);
    }

    void OnDisable()
    {
        RewardedVideoController.Instance.CloseLockUI(typeLock);
        RewardedVideoController.Instance.ClearLockItem();
    }

    public void Unlock()
    {
        available = true;
        PlayerPrefs.SetInt("lockitem" + itemIndex, 1);
        RewardedVideoController.Instance.UpdateLockUI(typeLock, available);
    }

    public void Buy()
    {
        RewardedVideoController.Instance.AddCurrency(-price);
        Unlock();
    }
}

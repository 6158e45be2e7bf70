/*
 * Keeps the player's currency, lock items and reward dialogs in one singleton tied to AdMob
 * rewarded-video events. Awake sets the base reward, audio, item indices and optional shop prices,
 * then loads the saved currency. OnEnable hooks sounds and dialog closing to the video shown and
 * not-shown events. SetLockItem and SetTimeBasedItem add per-item handlers that their Clear
 * methods remove. ShopLockDialogYes checks the price, calls LockItem.Buy and recomputes the video
 * reward, and AddCurrency scales payouts by a per-index multiplier and saves at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardedVideoController : MonoBehaviour
{

    public static RewardedVideoController Instance;


	[Header("Clear All Player Prefs")]
	public bool clearPrefsOnStart;
	public bool debug;

	[Header("LockItem Settings")]

	public bool noLockItems;

	public LockItem currentLockItem;
	public List<LockItem> lockItems = new List<LockItem>();

	[Header("Shop Settings")]
	public bool autogenerateShopPrices;

	public int currency;

    public bool dontUseMultipliers;
    public UILabel multiplierLabel;
    /// <summary>
    /// The three users index this array differently. AddCurrency uses itemIndex, SetLockItem uses
    /// itemIndex - 1, and price generation uses the shop position minus one. The default has 7
    /// entries, so anything past index 6 gets a key of 1.
    /// </summary>
    public float[] itemsRewardMultiplier = new float[] { 1f, 1.25f, 1.25f, 2f, 3f, 4f, 5f };

    public UILabel currencyLabel;
    public UILabel currentLockItemPriceLabel;
	public UILabel buyPriceLabel;


    [Header("Simple Lock UI")]
    public GameObject simpleLockUI;
    public GameObject simpleLockDialogUI;

    [Header("Shop Lock UI")]
    public GameObject shopLockUI;
    public GameObject shopLockDialogUI;

    [Header("Reward Settings")]
    public GameObject rewardDialogUI;
    public UILabel rewardAmountLabel;
    public int videoRewardAmount = 2000;

    /// <summary>
    /// Awake overwrites this with a quarter of videoRewardAmount, so a base of 2000 gives 500
    /// whatever value is set here.
    /// </summary>
    public int freeRewardAmount = 500;

    // Lock Items for shop //
    List<LockItem> shopItems = new List<LockItem>();

    //  TimeBasedCurrencyController //
    private TimeBasedItem currentTimeBasedItem;

    //  Audio Settings  //
    [Header("Audio Settings")]
    public AudioClip successSound;
    public AudioClip denySound;
    private AudioSource aSource;


    // Increase Video reward local members
    private int startVideoRewardAmount;

    /// <summary>
    /// ShowRewardDialog stores this so that RewardDialogYes knows whether to show a video or pay
    /// the free reward.
    /// </summary>
    private TypeOfReward currentRewardType;

    public delegate void RVLoadedEvent();
    /// <summary>
    /// Raised in Start, after every Awake, so subscribers can rely on Instance and the loaded
    /// currency.
    /// </summary>
    public static event RVLoadedEvent OnRewardedVideoControllerLoad;


    public void FreeReward()
    {
        AddCurrency(freeRewardAmount);
    }

    public void VideoReward()
    {
        AddCurrency(videoRewardAmount);
    }

    private void OnDisable()
    {
        // These remove exactly the handlers OnEnable adds, so a disabled controller stops reacting
        // to ad results.
        AdMob.OnRewardedVideoShown -= PlaySuccess;
        AdMob.OnRewardedVideoShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown -= CloseShopLockDialog;

        AdMob.OnRewardedVideoNotShown -= PlayDeny;
        AdMob.OnRewardedVideoNotShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown -= CloseShopLockDialog;
    }

    private void OnEnable()
    {
        AdMob.OnRewardedVideoShown += PlaySuccess;
        AdMob.OnRewardedVideoShown += CloseRewardDialog;
        AdMob.OnRewardedVideoShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown += CloseShopLockDialog;

        AdMob.OnRewardedVideoNotShown += PlayDeny;
        AdMob.OnRewardedVideoNotShown += CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown += CloseShopLockDialog;
    }

    private void Awake()
    {
        Instance = this;

        if (clearPrefsOnStart)
        {
            // Wiping prefs first makes the currency read below start at 0.
            PlayerPrefs.DeleteAll();
        }

        // Increase Video reward 
        startVideoRewardAmount = videoRewardAmount;
        freeRewardAmount = videoRewardAmount / 4;       // one forth of video For now //
        UpdateRewardLabel();

        // Deactivating here does not stop the rest of Awake, so items, prices and currency are
        // still set up.
        CheckForVideoAds();
        InitAudioSource();
        // This must come after startVideoRewardAmount and freeRewardAmount are set, because price
        // generation and the reward increase use them.
        InitLockItems();

        currency = PlayerPrefs.GetInt("shopcurrency", 0);
        UpdateCurrencyUI();

        if (dontUseMultipliers)
        {
            multiplierLabel.transform.parent.gameObject.SetActive(false);
        }

    }

    void Start()
    {
        if (OnRewardedVideoControllerLoad != null)
        {
            OnRewardedVideoControllerLoad();
        }

    }

    private void CheckForVideoAds()
    {
        // With no AdMob instance at all, the controller stays active.
        if (AdMob.Instance != null && !AdMob.Instance.useRewardBasedVideo)
        {
            gameObject.SetActive(false);
        }
    }

    // Initialization LockItem list of all items on scene
    private void InitLockItems()
    {
        if (!noLockItems)
        {
            if (lockItems.Count == 0)
            {
                Debug.LogError("Lock items array is empty!");
            }
            else
            {
                // index counts shop items only, starting at 2, while itemIndex numbers every item
                // from 2. The third item in the list therefore gets itemIndex 4.
                int index = 2;
                int itemIndex = 2;

                foreach (LockItem item in lockItems)
                {
                    item.itemIndex = itemIndex;
                    item.InitLockItem();

                    // Generating shop items prices
                    if (item.typeLock == TypeOfLock.Shop)
                    {
                        if (autogenerateShopPrices)
                        {
                            float key = 1f;

                            // The bounds check guards the index - 1 lookup that follows.
                            if (!dontUseMultipliers && index - 1 < itemsRewardMultiplier.Length)
                            {
                                key = itemsRewardMultiplier[index - 1];
                            }

                            // Example with the defaults (base 2000, free 500): the first shop item
                            // has index 2 and key 1.25, giving 500*1 + (int)(1000*2.5) = 3000. The
                            // second gives 1000 + 3750 = 4750. Shop items past the end of the
                            // array keep key 1, as AddCurrency does there.
                            item.price = (freeRewardAmount * (index - 1)) + ((int)(startVideoRewardAmount / 2 * (index * key)));
                        }

                        // saving to shopItems only Shop items for videoReward increase
                        shopItems.Add(item);
                        // Only shop items advance index, so the price sequence ignores simple
                        // locks placed between them.
                        index++;
                    }

                    itemIndex++;
                }
            }

            // This runs even when the list is empty, which leaves the video reward at its base.
            CheckForVideoRewardIncrease();
        }
    }

    private void InitAudioSource()
    {
        aSource = gameObject.AddComponent<AudioSource>();
        // A spatialBlend of 0 makes the sounds 2D, so camera position does not affect their
        // volume.
        aSource.spatialBlend = 0f;
    }

    #region MAIN_METHODS

    public void SetLockItem(LockItem item)
    {
        // While a global lock is held, the new item is ignored and currentLockItem stays
        // unchanged.
        if (currentLockItem != null && currentLockItem.useGlobalLock)
        {
            Debug.LogError("2 GlobalLocks at the same time!");
            return;
        }

        currentLockItem = item;
        if (currentLockItem.typeLock == TypeOfLock.Simple)
        {
            // The Unlock handler stays subscribed until ClearLockItem removes it.
            AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
        }
        else if (currentLockItem.typeLock == TypeOfLock.Shop)
        {
            currentLockItemPriceLabel.text = currentLockItem.price.ToString();
			buyPriceLabel.text = "-" + currentLockItem.price.ToString();
        }

        // Shop and simple items both show their multiplier here, and CloseLockUI hides the panel
        // again.
        if (!dontUseMultipliers && item.itemIndex - 1 < itemsRewardMultiplier.Length)
        {
            // The index is shifted by one, so itemIndex 2 reads entry 1 (1.25 by default). Items
            // past the end of the array show no multiplier, as AddCurrency pays them none.
            multiplierLabel.text = itemsRewardMultiplier[item.itemIndex - 1] + "";
            multiplierLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    public void ClearLockItem()
    {
        if (currentLockItem != null)
        {
            AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
            currentLockItem = null;
        }

    }

    #endregion

    #region TIME_BASED_CURRENCY

    public void SetTimeBasedItem(TimeBasedItem item)
    {
        currentTimeBasedItem = item;
        // ClearTimeBasedItem removes this handler, through CloseRewardDialog or
        // SimpleLockDialogYes.
        AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
    }

    private void ClearTimeBasedItem()
    {
        if (currentTimeBasedItem != null)
        {
            AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
            currentTimeBasedItem = null;
        }
    }

    #endregion


    // Open Video Banner
    public void ShowVideoBanner()
    { 
        // Without AdMob the call only logs, so no shown event fires and nothing is rewarded or
        // unlocked.
        if (AdMob.Instance)
        {
            AdMob.Instance.ShowVideoBanner();
        }
        else
        {
            Debug.Log("Video Show");
        }
    }

    #region REWARD_DIALOG

    private void CheckForVideoRewardIncrease()
    {
        int increaseReward = 0;
        // The rounding unit is 100, or 10 when the base reward is below 100. Each available
        // shop item adds a quarter of the base, rounded down to the unit. A base of 2000 adds 500
        // per item. A base of 90 adds 20, and a base under 40 adds nothing.
        int roundingUnit = 100;

        if (startVideoRewardAmount < roundingUnit)
        {
            roundingUnit /= 10;
        }

        foreach (LockItem item in shopItems)
        {
            // Only shop items flagged available add to the video reward.
            if (item.available)
            {
                // 1/4 of startVideoRewardAmount
                increaseReward += ((startVideoRewardAmount / 4) / roundingUnit) * roundingUnit;
            }
        }

        videoRewardAmount = startVideoRewardAmount + increaseReward;
        UpdateRewardLabel();
    }

    private void UpdateRewardLabel(int value = -1)
    {
        // -1 is the sentinel for showing the current videoRewardAmount, so -1 itself can never be
        // displayed.
        if (value == -1)
        {
            rewardAmountLabel.text = "+" + videoRewardAmount;
        }
        else
        {
            rewardAmountLabel.text = "+" + value;
        }
    }

    #endregion

    #region LOCK_UI

    public void UpdateLockUI(TypeOfLock typeLock, bool flag)
    {
        // A true flag hides the lock overlay, and false shows it.
        if (typeLock == TypeOfLock.Simple)
        {
            simpleLockUI.SetActive(!flag);
        }
        else if (typeLock == TypeOfLock.Shop)
        {
            shopLockUI.SetActive(!flag);
        }
    }

    public void CloseLockUI(TypeOfLock typeLock)
    {
        if (typeLock == TypeOfLock.Simple)
        {
            simpleLockUI.SetActive(false);
        }
        else if (typeLock == TypeOfLock.Shop)
        {
            shopLockUI.SetActive(false);
        }

        multiplierLabel.transform.parent.gameObject.SetActive(false);
    }

    #endregion

    #region SIMPLE_DIALOG

    public void ShowSimpleLockDialog()
    {
        simpleLockDialogUI.SetActive(true);
    }

    public void CloseSimpleLockDialog()
    {
        simpleLockDialogUI.SetActive(false);

        // Global locks survive closing the dialog. Other lock items are cleared, which also
        // removes their Unlock handler.
        if (currentLockItem != null && !currentLockItem.useGlobalLock)
        {
            ClearLockItem();
        }
    }

    public void SimpleLockDialogYes()
    {
        // Clearing first keeps a stale time-based item from also receiving this video's shown
        // event.
        ClearTimeBasedItem();
        ShowVideoBanner();
    }

    #endregion

    #region SHOP_DIALOG

    public void ShowShopLockDialog()
    {
        shopLockDialogUI.SetActive(true);
    }

    public void CloseShopLockDialog()
    {
        shopLockDialogUI.SetActive(false);
    }

    public void ShopLockDialogYes()
    {
        // currentLockItem must already be set by SetLockItem, since a null item throws here. A
        // price exactly equal to the currency is affordable.
        if (CanBuy(currentLockItem.price))
        {
            CloseShopLockDialog();
            currentLockItem.Buy();
            UpdateCurrencyUI();
            // The reward is recomputed from each shop item's available flag after the purchase.
            CheckForVideoRewardIncrease();

            PlaySound(successSound);
        }
        else 
        {
            PlaySound(denySound);
        }
    }

    #endregion

    #region REWARD_DIALOG

    public void ShowRewardDialog(TypeOfReward rewardType)
    {
        currentRewardType = rewardType;

        if (rewardType == TypeOfReward.Free)
        {
            UpdateRewardLabel(freeRewardAmount);
        }
        else if (rewardType == TypeOfReward.Video)
        {
            UpdateRewardLabel(videoRewardAmount);
        }

        rewardDialogUI.SetActive(true);
    }

    public void CloseRewardDialog()
    {
        ClearTimeBasedItem();
        rewardDialogUI.SetActive(false);
    }

    public void RewardDialogYes()
    {
        LockItem item = currentLockItem;
        // Clearing unsubscribes the held item's Unlock. The video path leaves it cleared, and the
        // free path restores the reference without resubscribing Unlock.
        ClearLockItem();

        if (currentRewardType == TypeOfReward.Video)
        {
            ShowVideoBanner();
        }
        else if (currentRewardType == TypeOfReward.Free)
        {
            // currentTimeBasedItem must be set. This call has to come before CloseRewardDialog,
            // because that clears it.
            currentTimeBasedItem.OnVideoShown();

            CloseRewardDialog();
            PlaySuccess();

            currentLockItem = item;
        }
    }

    #endregion

    #region SOUNDS

    public void PlaySound(AudioClip clip)
    {
        aSource.PlayOneShot(clip);
    }

    private void PlayDeny()
    {
        PlaySound(denySound);
    }

    private void PlaySuccess()
    {
        PlaySound(successSound);
    }

    #endregion

    #region SECONDS_TO_H_M_S_MS

    /// <summary>
    /// These statics are shared by every SecondsToTime call.
    /// </summary>
    static string result = string.Empty;
    static int secs;
    static int mins;
    static int hours;

    static float fractionSecs;

    public static string SecondsToTime(float seconds)
    {
        fractionSecs = seconds - (int)seconds;
        // Above one hour the result shows hours and minutes, so 3725 gives 1h:02m. Otherwise it
        // shows minutes and seconds, so 125 gives 2m:05s and exactly 3600 gives 60m:00s.
        if (seconds > 3600)
        {
            hours = (int)seconds / 3600;
            mins = (int)seconds / 60 - hours * 60;
            result = string.Format("{0:0}h:{1:00}m", hours, mins);
        }
        else
        {
            secs = (int)seconds % 60;
            mins = (int)seconds / 60;
            result = string.Format("{0:0}m:{1:00}s", mins, secs);
        }

        return result;
    }

    #endregion

    #region SHOP_MECHANICS

    public int AddCurrency(int value, int itemIndex = -1)
    {
        float key = 1f;

        // Unlike SetLockItem, itemIndex reads the array directly. itemIndex 3 gives key 2, so a
        // value of 1 pays 2.
        if (!dontUseMultipliers && itemIndex != -1 && itemIndex < itemsRewardMultiplier.Length)
        {
            key = itemsRewardMultiplier[itemIndex];
        }
        // The cast truncates, so a value of 1 at key 1.25 pays only 1.
        currency += (int)(value * key);

        SaveCurrency();
        UpdateCurrencyUI();

        // With itemIndex -1 the key stays 1, so both returns report the amount actually added.
        if (itemIndex != -1)
        {
            return (int)(value * key);
        }

        return value;
    }

    public int GetItemRewardMultiplierByIndex(int itemIndex)
    {
        // The cast truncates, so 1.25 is returned as 1.
        return (int)itemsRewardMultiplier[itemIndex];
    }

    public bool CanBuy(int price)
    {
        if (currency >= price)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void UpdateCurrencyUI()
    {
        currencyLabel.text = currency.ToString();
    }

    public void SaveCurrency()
    {
        // This uses the same key that Awake reads, and PlayerPrefs writes it to disk on its own
        // schedule.
        PlayerPrefs.SetInt("shopcurrency", currency);
    }

    #endregion
}

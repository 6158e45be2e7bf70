/*
 * Drives the item-selection screen. Exactly one selectItems entry is visible, and SwitchLeft and
 * SwitchRight cycle through the entries with wraparound. Load passes the current index to
 * EpicGame.Open, switches to the game container and turns on the joystick. ShowSelect and ShowGame
 * swap the containers and hide the controls, which ShowSelectControls turns back on.
 */
using UnityEngine;

public class EpicSelect : MonoBehaviour
{
    public static EpicSelect Instance;
    public GameObject selectContainer;
    public GameObject controlContainer;
    public GameObject gameContainer;

    public GameObject[] selectItems;

    private int itemIndex;
    private int maxIndex;
    private int prevIndex;

    void Awake()
    {
        Instance = this;
        // Awake needs selectItems to have at least one entry, since it reads element 0 and every
        // index lies between 0 and maxIndex.
        maxIndex = selectItems.Length - 1;
        selectItems[0].SetActive(true);
    }

    public GameObject JoyStick;

    void Start()
    {
        JoyStick.SetActive(false);
        ShowSelect();
    }

    void Update()
    {
    }

    public void SwitchLeft()
    {
        prevIndex = itemIndex;
        if (itemIndex == 0)
        {
            // Moving left from the first entry goes to the last, so with 4 items index 0 becomes
            // 3.
            itemIndex = maxIndex;
        }
        else
        {
            itemIndex--;
        }

        // The old entry is hidden before the new one is shown. With a single item both are the
        // same object, so it ends up active.
        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    public void SwitchRight()
    {
        prevIndex = itemIndex;
        if (itemIndex == maxIndex)
        {
            itemIndex = 0;
        }
        else
        {
            itemIndex++;
        }

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);
    }

    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        controlContainer.SetActive(false);
    }

    public void ShowSelectControls()
    {
        controlContainer.SetActive(true);
    }

    public void ShowGame()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
        controlContainer.SetActive(false);

    }

    public void JoyStickOff()
    {
        JoyStick.SetActive(false);
    }

    public void Load()
    {
        // The current selection index becomes EpicGame's item index, which also picks the reward
        // multiplier later.
        EpicGame.Instance.Open(itemIndex);
        ShowGame();
        JoyStick.SetActive(true);
    }

}

/*
 * Runs a looping carousel of selectItems with one item visible at a time, and switches between the
 * select, control and game containers. Awake activates item 0 and Start shows the select view with
 * the joystick hidden. Load passes the carousel position to LABGame.Open and moves to the game
 * view.
 */
using UnityEngine;

public class LABSelect : MonoBehaviour
{
    public static LABSelect Instance;
    public GameObject selectContainer;
    public GameObject controlContainer;
    public GameObject gameContainer;
    public GameObject[] selectItems;

    int itemIndex;
    int maxIndex;
    int prevIndex;
    public GameObject JoyStick;

    void Awake()
    {
        Instance = this;
        // selectItems must not be empty, since index 0 is read next.
        maxIndex = selectItems.Length - 1;
        selectItems[0].SetActive(true);
    }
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
        // With 4 items, stepping left from 0 wraps to 3, and stepping right from 3 wraps to 0.
        prevIndex = itemIndex;
        if (itemIndex == 0)
        {
            itemIndex = maxIndex;
        }
        else
        {
            itemIndex--;
        }
        // The old item is hidden before the new one is shown. With one item, both indices match,
        // so it is hidden and shown again.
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
    /// <summary>
    /// Only the controls are turned on, and the other containers keep their state.
    /// </summary>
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
        // The carousel position is used as the prefab index in LABGame.
        LABGame.Instance.Open(itemIndex);
        ShowGame();
        JoyStick.SetActive(true);
    }
}

// Stands in for the Level Menu 2D asset: a menu of item buttons that scrolls to the next or previous item and
// reports the item clicked; SwipeDetector reports vertical swipes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelMenu2D : MonoBehaviour
{
    public delegate void ItemClicked(int id, GameObject btn);

    static LevelMenu2D instance;
    public static LevelMenu2D I { get { return instance ? instance : (instance = FindObjectOfType<LevelMenu2D>()); } }

    public List<GameObject> items = new List<GameObject>();
    public int currentItem;

    public event ItemClicked OnItemClicked;

    public void gotoNextItem() { if (currentItem < items.Count - 1) currentItem++; }
    public void gotoBackItem() { if (currentItem > 0) currentItem--; }

    /// <summary>A tap on the item's button.</summary>
    public void clickItem(int id)
    {
        if (id < 0 || id >= items.Count) return;
        OnItemClicked?.Invoke(id, items[id]);
    }
}

public class SwipeDetector : MonoBehaviour
{
    public static event Action OnSwipeUp;
    public static event Action OnSwipeDown;

    public void SwipeUp() { OnSwipeUp?.Invoke(); }
    public void SwipeDown() { OnSwipeDown?.Invoke(); }
}

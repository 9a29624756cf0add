/*
 * Holds designer-assigned pools of item prefabs and turns them into ShopItemContainer lists with
 * random values for the running minigame. Awake publishes the scene's ShopList in a static field,
 * and Start counts the filled slots of three arrays. AddToAllmightyList appends prefabs into the
 * free tail of itemList_allmighty. The two Add methods then walk that array and keep items that
 * pass FitsShelf and FittingValue; each of these methods looks up the object tagged
 * MiniGameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShopList : MonoBehaviour
{
    [System.NonSerialized]
    public static ShopList instance;
    public GameObject anyItem;
    public GameObject anyItemCreator;
    public GameObject numberBoxCreator;
    public GameObject numberBox;
    public GameObject[] itemList_allmighty = new GameObject[50];
    public GameObject[] itemList_4 = new GameObject[16];
    public GameObject[] itemList_expensive = new GameObject[50];
    public GameObject[] categoryListGroceries = new GameObject[10];
    public GameObject[] categoryListGeometry = new GameObject[10];
    public GameObject[] categoryListBody = new GameObject[10];
    public GameObject[] categoryListMisc = new GameObject[10];
    public GameObject[] categoryListBling = new GameObject[10];
    public GameObject[] itemList_coins = new GameObject[5];
    public GameObject[] coinList = new GameObject[5];
    public int itemsInList_4;
    public int itemsInList_coins;
    public int coinsInList;

    /// <summary>
    /// Clearing the static on quit keeps later lookups from reaching a destroyed component.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        instance = null;
    }

    public virtual void Awake()
    {
        // Looks up the first active ShopList in the scene rather than using this, and the field
        // stays null if none is found.
        instance = (ShopList)FindObjectOfType(typeof(ShopList));
        if (instance == null)
            Debug.Log("Could not locate itemlist.");
    }

    /// <summary>
    /// Adds one container for each non-null prefab that passes the filters, with a value from the
    /// integer Random.Range, which excludes max: min 1 and max 4 yield 1, 2 or 3. The shelf filter
    /// applies only in Pattern mode.
    /// </summary>
    public virtual void AddItemsWithRandomValue(List<ShopItemContainer> targetList, int min, int max)
    {
        // Requires an object tagged MiniGameController that carries a MiniGame component;
        // otherwise the member access below throws.
        GameObject gameObject = GameObject.FindGameObjectWithTag("MiniGameController");
        MiniGame script = gameObject.GetComponent("MiniGame") as MiniGame;
        int num = 0;
        foreach (GameObject anItem in itemList_allmighty)
        {
            if (anItem != null)
            {
                if ((script.miniGameMode != MiniGameMode.Pattern || FitsShelf(anItem)) &&  FittingValue(anItem))
                {
                    targetList.Add(new ShopItemContainer(anItem, 0, -1, UnityEngine.Random.Range(min, max)));
                }
            }
            if (anItem != null)
            {
                num++;
            }
        }
    }

    /// <summary>
    /// Works like AddItemsWithRandomValue, but the controller's clone name chooses the shelf
    /// filter, and the random value is multiplied by offset: Range(1, 4) with offset 5 gives 5, 10
    /// or 15.
    /// </summary>
    public virtual void AddItemsWithRandomValueAndOffset(List<ShopItemContainer> targetList, int min, int max, int offset)
    {
        GameObject gameObject = GameObject.FindGameObjectWithTag("MiniGameController");
        MiniGame script = gameObject.GetComponent("MiniGame") as MiniGame;
        foreach (GameObject anItem in itemList_allmighty)
        {
            if (anItem != null)
            {
                if (gameObject.name != "ShelfGame Controller(Clone)" || FitsShelf(anItem))
                {
                    if (FittingValue(anItem))
                    {
                        targetList.Add(new ShopItemContainer(anItem, 0, -1, UnityEngine.Random.Range(min, max) * offset));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares by reference against itemList_4, so null slots never match a non-null item.
    /// </summary>
    public virtual bool FitsShelf(GameObject item)
    {
        foreach (GameObject gameObject in itemList_4)
        {
            if (gameObject == item)
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool FittingValue(GameObject item)
    {
        GameObject gameObject = GameObject.
            FindGameObjectWithTag("MiniGameController");
        MiniGame script = gameObject.GetComponent("MiniGame") as MiniGame;
        // A shop version other than "3", or the shelf game, accepts every item; otherwise only
        // items listed in itemList_expensive pass.
        if (StaticController.instance.shopVersion != "3" || gameObject.name == "ShelfGame Controller(Clone)")
        {
            return true;
        }
        foreach (GameObject gameObject2 in itemList_expensive)
        {
            if (gameObject2 == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the leading non-null run of array into the slots after the first null in
    /// itemList_allmighty. For example, 3 filled slots and a 2-item array fill slots 3 and 4.
    /// Entries after a gap in either array are ignored.
    /// </summary>
    public virtual void AddToAllmightyList(GameObject[] array)
    {
        var itemCount = 0;
        while (itemCount < itemList_allmighty.Length && itemList_allmighty[itemCount] != null)
        {
            itemCount++;
        }
        var tempArrayLength = 0;
        while (tempArrayLength < array.Length && array[tempArrayLength] != null)
        {
            tempArrayLength++;
        }
        var listCounter = 0;
        for (int i = itemCount; i < itemCount + tempArrayLength; i++)
        {
            itemList_allmighty[i] = array[listCounter];
            listCounter++;
        }
    }

    /// <summary>
    /// Counts non-null slots. The counters are added to, not reset, so they start from their
    /// serialized values.
    /// </summary>
    public virtual void Start()
    {
        foreach (GameObject anItem in itemList_4)
        {
            if (anItem != null)
            {
                itemsInList_4++;
            }
        }
        foreach (GameObject anItem in itemList_coins)
        {
            if (anItem != null)
            {
                itemsInList_coins++;
            }
        }
        foreach (GameObject anItem in coinList)
        {
            if (anItem != null)
            {
                coinsInList++;
            }
        }
    }

    public virtual void Main()
    {
    }
}

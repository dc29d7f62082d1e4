/*
 * Shows a horizontal bar of collected item icons. The bar starts hidden, and addItem shows it.
 * Each addItem clones the template image, sets its sprite and places the clone offsetX further
 * right than the previous icon. From the second icon on, it also moves the whole bar left by
 * offsetX, so the newest icon keeps the same screen position while older ones slide left. reset
 * destroys the clones, restores the bar's saved position and hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniDungeonItemBarCtr : MonoBehaviour
{
    public enum Item
    {
        NONE=0,
        KEY=1,
        REDGRASS=2,
        FIRE=3,
        MUSHROOM=4,
    }
    public Image img_itembase;
    public RectTransform rect_back;
    public Sprite[] sprites;

    int offsetX = 24;
    List<GameObject> list_item = new List<GameObject>();

    Vector3 basePos;
    int itemNum;

    RectTransform rect_this;
    // Use this for initialization
    void Start()
    {
        rect_this = this.gameObject.GetComponent<RectTransform>();
        // The starting position is saved before hiding, so reset can undo the leftward shifts that
        // addItem adds up.
        basePos = rect_this.localPosition;
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void addItem(Item item)
    {
        GameObject newItem = Instantiate(img_itembase.gameObject);
        Image itemImg = newItem.GetComponent<Image>();
        // Sprites are indexed by item value minus one: sprites[0] is the KEY icon and sprites[3]
        // is MUSHROOM. NONE has no sprite.
        itemImg.sprite = sprites[(int)item - 1];
        RectTransform rectItem = newItem.GetComponent<RectTransform>();
        rectItem.SetParent(this.gameObject.transform);
        Vector3 to = img_itembase.rectTransform.localPosition;
        // Icon n sits n × 24 to the right of the template. For example, the third icon is at
        // template x + 48.
        to.x += (offsetX * itemNum);
        rectItem.localPosition = to;
        rectItem.localScale = img_itembase.rectTransform.localScale;
        newItem.SetActive(true);

        list_item.Add(newItem);

        // Example: after three items, the bar has moved 48 left, so the third icon appears where
        // the first one did.
        if (itemNum > 0)
        {
            rect_this.localPosition += new Vector3(-offsetX, 0f, 0f);
        }
        itemNum++;

        this.gameObject.SetActive(true);
    }

    public void reset()
    {
        itemNum = 0;
        foreach (GameObject ob in list_item)
        {
            Destroy(ob);
        }
        list_item.Clear();
        rect_this.localPosition = basePos;
        this.gameObject.SetActive(false);
    }
}

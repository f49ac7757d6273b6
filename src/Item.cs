/*
 * Holds the display data for one shop entry and, when clicked, passes that data and itself to
 * Shop_Manager's selection; on start, tints its image yellow when the ID contains "gold".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Item : MonoBehaviour
{
    public string itemName;
    public string itemDescription;
    public string itemPrice;
    public string itemBalance;
    public string itemID;
    public Image itemImage;
    public Image currencyImage;

    public ProductType purchaseType;
    public Product item;
    public Text buttonName;
    public Text priceText;
    public Text valuteText;

    //when player clicks on item
    public void SelectItem()
    {
        Shop_Manager.instance.SelectItem(itemName, itemDescription, itemPrice, itemID, purchaseType, this);

    }

    // Use this for initialization
    void Start()
    {
        // The check is case-sensitive, so it matches only lowercase "gold".
        if (itemID.Contains("gold"))
            itemImage.color = Color.yellow;
    }

}

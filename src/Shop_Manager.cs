/*
 * Runs the in-app store through Unity IAP. Start registers two consumable and sixteen
 * non-consumable products and begins asynchronous initialization. OnInitialized stores the
 * controller and extensions in static fields, and IsInitialized gates purchasing, listing and
 * restoring on them. Opening the store fills two listing windows with buttons built from the live
 * product list. SelectItem either selects an owned character, which restarts the round, or starts
 * a purchase that ProcessPurchase later confirms.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;


public class Shop_Manager : MonoBehaviour, IStoreListener
{
    private static Shop_Manager _instance;

    public static Shop_Manager instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType<Shop_Manager>();
                // DontDestroyOnLoad runs only when the getter itself finds the object; an instance
                // registered by Awake is not marked.
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public System.Collections.Generic.Dictionary<string, GameObject> items;
    public Dictionary<string, bool> itemsAffordability;

    public GameObject storeWindow;
    public GameObject itemsListingWindow;
    public GameObject charactersListingWindow;


    public NotificationText notificationText;

    private string selectedItemID;

    public Text standardBrainsCount;
    public Text goldBrainsCount;
    public GameObject itemButton;

    public bool giveMoney;



    void Awake()
    {
        
        // A later copy neither replaces the registered instance nor is destroyed.
        if (_instance == null) {
            _instance = this;
        }

       
    }

    void CheckRemoveAds()
    {
        
    }



    // Start is called before the first frame update
    void Start()
    {

        // Store start-up is asynchronous, so products become usable only after OnInitialized.
        InitializeStore();
        CheckRemoveAds();
    }


    private void InitializeStore()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.


        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        // Consumables can be bought again; non-consumables keep a receipt once owned, and
        // SelectItem uses that receipt to unlock.
        builder.AddProduct("com.belrera.zombiebreakout.unibill.gold.100", ProductType.Consumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.gold.50", ProductType.Consumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.armzombie", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.beheaded", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.boy", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.bride", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.cat", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.classic", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.dog", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.fat", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.footless", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.frankenstein", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.girl", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.grandpa", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.granny", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.grim", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.mice", ProductType.NonConsumable);
        builder.AddProduct("com.belrera.zombiebreakout.unibill.quasimodo", ProductType.NonConsumable);
        // Kick off the remainder of the set-up with an asynchrounous call


        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtenstionProvider != null;
    }

    public void Buy(string itemID)
    {
        // Does nothing, without notice, when the store is not ready or the ID is unknown or
        // unavailable; a success arrives later in ProcessPurchase.
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(itemID);
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
        }
    }

    /// <summary>
    /// Restoring happens only on iPhone and macOS players, and the result passed to the callback is
    /// ignored.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.

            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
           

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtenstionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. ProcessPurchase is called
            // for previously purchased products to restore.
            apple.RestoreTransactions((result) => {
            });
        }
    }


    //  
    // --- IStoreListener
    //

    private static IStoreController          m_StoreController;          // The Unity Purchasing system.
    /// <summary>
    /// Static, so a store set up once stays available to instances created after a scene reload,
    /// and InitializeStore then returns early.
    /// </summary>
    private static IExtensionProvider        m_StoreExtenstionProvider;

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtenstionProvider = extensions;
    }

    /// <summary>
    /// Needs an initialized store, which OpenStore checks. Every available product except the one
    /// titled No Ads gets a button: consumables in the items window and non-consumables in the
    /// characters window.
    /// </summary>
    public void GenerateProducts() {

       
       
        foreach (Product item in m_StoreController.products.all)
        {
            if (item.availableToPurchase && item.metadata.localizedTitle != "No Ads")
            {


                if (item.definition.type == ProductType.Consumable)
                {
                    CreateButton(item.metadata.localizedTitle, item.metadata.localizedDescription, item.hasReceipt, item.metadata.localizedPriceString, item.definition.id, item.definition.type, item, itemsListingWindow);
                }

                if (item.definition.type == ProductType.NonConsumable)
                {
                    CreateButton(item.metadata.localizedTitle, item.metadata.localizedDescription, item.hasReceipt, item.metadata.localizedPriceString, item.definition.id, item.definition.type, item, charactersListingWindow);
                }

            }
        }
    }



    /// <summary>
    /// The store stays uninitialized, so Buy, product listing and restoring all do nothing.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason.
        Debug.Log(error + " - Store Failed Initialization");
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
       
        // Shows the product title with Purchased! for one second and refreshes the brain count.
        notificationText.ShowNotification(args.purchasedProduct.metadata.localizedTitle + " Purchased!", 1f, NotificationText.MessageType.Info);
        UpdateBrainsCurrency();
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        // A product purchase attempt did not succeed.

    }



    //user interface
    public void CreateButton(string name, string desc, bool isOwned, string price, string itemID, ProductType pT, Product item, GameObject listingWindow = null)
    {
        // Non-consumables go into the listingWindow passed in, so callers must set it for them.
        if (pT == ProductType.NonConsumable && name != "No Ads")
        {
            GameObject newButton = Instantiate(itemButton, Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout values instead of its world position.
            newButton.transform.SetParent(listingWindow.transform, false);
            Item newItem = newButton.GetComponent<Item>();

            newItem.itemName = name;
            newItem.buttonName.text = name;
            newItem.itemDescription = desc;
            newItem.purchaseType = pT;

            newItem.priceText.text = price;

            newItem.item = item;
            newItem.itemID = item.definition.id;
            // Owned characters show UNLOCKED with no currency icon or label; the others show the
            // store's localized price.
            if (isOwned)
            {
                newItem.priceText.text = "UNLOCKED";
                newItem.currencyImage.gameObject.SetActive(false);
               
                newItem.valuteText.text = string.Empty;
            }
            else {

                newItem.itemPrice = price;
                newItem.priceText.text = price;
            }
        


            newItem.itemID = itemID;
            // The sprite is looked up by the localized title, so titles must match the names
            // CharachterSelectionCamera knows.
            newItem.itemImage.sprite = CharachterSelectionCamera.instance.charachterSprite(name);

        }


        if (pT == ProductType.Consumable)
        {
            GameObject newButton = Instantiate(itemButton, Vector3.zero, Quaternion.identity);
            // Consumable buttons always go into itemsListingWindow, whatever listingWindow holds.
            newButton.transform.SetParent(itemsListingWindow.transform, false);
            Item newItem = newButton.GetComponent<Item>();

            newItem.itemName = name;
            newItem.buttonName.text = name;
            newItem.itemDescription = desc;
            newItem.purchaseType = pT;
            
            newItem.item = item;
          
            if (price != null)
            {

                newItem.itemPrice = price;
            }
          

            newItem.itemID = itemID;

        }



    }

    public void SelectItem(string name, string desc, string price, string selectedItem, ProductType itemType, Item item)
    {
        if (itemType == ProductType.NonConsumable)
        {
            Product prod = m_StoreController.products.WithID(item.itemID);
           
            // The selection is stored before branching, so SelectOwnedCharacter reads the name
            // chosen here.
            selectedItemCheck = item;
            selectedItemID = selectedItem;
            selectedItemString = name;
            // A receipt means the character is owned: the button is marked unlocked and the
            // character is selected, which restarts the round.
            if (prod != null && prod.hasReceipt)
            {
               
                item.priceText.text = "UNLOCKED";
                item.currencyImage.gameObject.SetActive(false);

                item.valuteText.text = string.Empty;

                SelectOwnedCharacter();
            }
            else if(!item.item.availableToPurchase) {
                notificationText.ShowNotification("Not enough brains!", 1f, NotificationText.MessageType.Error);
                charactersListingWindow.SetActive(false);
                itemsListingWindow.SetActive(true);
            }
            else
            {
                Buy(item.itemID);
                // The count is refreshed at once even though the purchase completes later;
                // ProcessPurchase refreshes it again.
                UpdateBrainsCurrency();
            }
        }


        if (itemType == ProductType.Consumable)
        {

            // Consumables go through the same availability check but stay on the current window.
            if (!item.item.availableToPurchase)
            {
                notificationText.ShowNotification("Not enough brains!", 1f, NotificationText.MessageType.Error);
               
                
            }
            else
            {
                Buy(item.itemID);
                UpdateBrainsCurrency();
            }
           
           
        }

    }





  

    private Item selectedItemCheck;
    public string selectedItemString;



    /// <summary>
    /// Depends on selectedItemString having been set by SelectItem; Restart then steps the ad
    /// countdown and reloads the scene.
    /// </summary>
    public void SelectOwnedCharacter()
    {
        CharachterSelectionCamera.instance.SelectCharacter(selectedItemString);
        Game_Manager.instance.Restart();
       
       

    }


    // store stuff

    public void OpenStore()
    {

        // The store opens only while the current character's input is off.
        if (!Game_Manager.instance.currentCharacter.canInput)
        {
            storeWindow.SetActive(true);
            UpdateBrainsCurrency();
            if (IsInitialized())
            {
                // Product buttons are added only once the store has initialized.
                GenerateProducts();
            }
        }
    }

    void UpdateBrainsCurrency()
    {
        // Shows Game_Manager's bScore padded to four digits, so 42 appears as 0042.
        standardBrainsCount.text = string.Format("{0:0000}", Game_Manager.instance.bScore);
    }

    public void CloseStore()
    {
        storeWindow.SetActive(false);
    }



}

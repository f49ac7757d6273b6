/*
 * Starts the Unity Ads service when the platform supports it and serves as the entry point for
 * ads. CheckForAD reveals Game_Manager's ad object once an ad is ready, and ShowAd hands off to
 * Ads_Counter's countdown unless adsRemoved is set.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads_Manager : MonoBehaviour
{

    public bool adsRemoved;

    private static Ads_Manager _instance;

    public static Ads_Manager instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType<Ads_Manager>();
            }
            return _instance;
        }
    }

    void Awake() {
        if (Advertisement.isSupported)
        {    // Initialize the Ads service:
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }
        else
        {
            Debug.Log("Plaftorm not supported");
        }



        // Unlike Ads_Counter, this object does not call DontDestroyOnLoad, and a second copy is
        // destroyed.
        if (_instance == null) {
            _instance = this;
        }
        else if (this != _instance) {
            Destroy(gameObject);
        }
    }

    public void CheckForAD() {
        if (Advertisement.isSupported)
        {
            if (Advertisement.isInitialized)
            {
                if (Advertisement.IsReady())
                {
                    Game_Manager.instance.UnityADObj.SetActive(true);
                }
            }
        }
    }

    void Start() {
    }


    public void ShowAd() {
        if (!adsRemoved)
        {
            Ads_Counter.instance.ShowAd();
        }
    }
}

/*
 * Keeps one ad countdown that survives scene loads. Each ShowAd call lowers it, and at zero an ad
 * plays if one is ready and a new count is drawn. Ads_Manager.ShowAd calls it unless ads are
 * removed.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads_Counter : MonoBehaviour
{

    private static Ads_Counter _instance;

    int adsCounter;


    public static Ads_Counter instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType<Ads_Counter>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }


    void Awake() {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance) {
            Destroy(gameObject);
        }
        // Integer Random.Range excludes the upper bound, so each countdown lasts 1 to 4 calls.
        adsCounter = Random.Range(1, 5);
    }


    public void ShowAd() {
        // Every few calls, as many as the count drawn, an ad is shown if one is ready.
        adsCounter--;
        if (adsCounter <= 0)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            adsCounter = Random.Range(1, 5);
        }
    }
}

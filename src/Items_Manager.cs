using UnityEngine;
using UnityEngine.UI;

public class Items_Manager : MonoBehaviour
{
    public static Items_Manager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Items_Manager>();
            }

            return _instance;
        }
    }

    private static Items_Manager _instance = null;

    public int currentBrainMultipler;
    public int brainMultipler;
    bool brainMultiplerState;
    float brainMultiplerStateTime;

    void Update()
    {
        // The multiplier holds only while the timer is positive; once it runs out, the else branch
        // restores 1x and clears the state, so expiry needs no separate reset call.
        if (brainMultiplerState && brainMultiplerStateTime > 0)
        {
            currentBrainMultipler = brainMultipler;
            brainMultiplerStateTime -= Time.deltaTime;

            print(brainMultiplerStateTime);
        }
        else
        {
            currentBrainMultipler = 1;//1x multipler, default mode
            brainMultiplerState = false;

        }
    }

    /// <summary>
    /// The duration is in seconds, for example ActivateBrainMultipler(10, 2) gives 2x for ten
    /// seconds, then back to 1x.
    /// </summary>
    public void ActivateBrainMultipler(float duration, int multiplier)
    {
        brainMultiplerStateTime = duration;
        brainMultipler = multiplier;
        brainMultiplerState = true;

    }

    // Use this for initialization
    void Awake()
    {
        brainMultipler = 1;
    }


}

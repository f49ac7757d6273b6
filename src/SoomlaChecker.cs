/*
 * Keeps a single SoomlaChecker alive across scene loads and exposes its isSoomlaIntialized flag
 * through instance.
 */
using UnityEngine;

public class SoomlaChecker
  : MonoBehaviour
{

    private static SoomlaChecker _instance;
    public bool isSoomlaIntialized;
    public static SoomlaChecker instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SoomlaChecker>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }
    private void Awake()
    {
        // The first instance to wake claims the static slot; later copies, such as those in a
        // reloaded scene, destroy their own GameObject.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
            {
                Destroy(gameObject);
            }
        }
    }

}

/*
 * Spawns one copy of each character prefab held by Game_Manager.instance, then lets callers show
 * one of them by name or look up its icon. Awake fills both items and characters, with characters
 * keyed by each spawned object's name, so SelectCharacter and charachterSprite only find anything
 * after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CharachterSelectionCamera: MonoBehaviour
{

    private static CharachterSelectionCamera _instance;

    public static CharachterSelectionCamera instance
    {
        get
        {
            if (_instance == null)
            {
                // FindObjectOfType returns null when the scene has no such component, so instance
                // can still be null.
                _instance = GameObject.FindObjectOfType<CharachterSelectionCamera>();
            }

            return _instance;
        }
    }
    public Sprite defaultSprite;
    public List<PlayerController> items = new List<PlayerController>();
    public Dictionary<string, PlayerController> characters = new Dictionary<string, PlayerController>();



    public void Awake()
    {
        for (var i = 0; i < Game_Manager.instance.characters.Length; i++)
        {
            var prefabObject = Instantiate(
              Game_Manager.instance.characters[i],
              Vector3.zero,
              Quaternion.identity);
            items.Add(prefabObject.GetComponent<PlayerController>());
            // Dictionary.Add throws if two spawned objects share a name, for example when the same
            // prefab is listed twice.
            characters.Add(prefabObject.name, prefabObject.GetComponent<PlayerController>());
        }
    }
    public PlayerController SelectCharacter(string character)
    {
        // Every character is hidden first, so at most one is active when the method returns.
        foreach (KeyValuePair<string, PlayerController> pair in characters)
        {
            pair.Value.gameObject.SetActive(false);

        }
        foreach (KeyValuePair<string, PlayerController> pair in characters)
        {
            // The match is a case-insensitive substring test: a clone named "Bob(Clone)" becomes
            // "bob", so a request such as "BobRed" also matches it, and dictionary order decides
            // which one wins.
            if (character.ToLower().Contains(pair.Value.name.ToLower().Replace("(clone)", string.Empty)))
            {
                pair.Value.gameObject.SetActive(true);
                pair.Value.canInput = false;
                PlayerPrefs.SetString("SelectedCharacter", character);
                return pair.Value;
            }

        }

        // With no match, null is returned and every character stays hidden.
        return null;
    }
    public Sprite charachterSprite(string character)
    {
        Sprite characterSprite = null;
        foreach (KeyValuePair<string, PlayerController> pair in characters)
        {
            // The loop does not stop at a match, so the last matching character's icon wins; null
            // if none match.
            if (character.ToLower().Contains(pair.Value.name.ToLower().Replace("(clone)", string.Empty)))
            {
                characterSprite = pair.Value.characterIcon;
            }


        }
        return characterSprite;
    }
}

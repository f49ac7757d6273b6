/*
 * Handles the physics contacts of the player's collision child, which PlayerController.Awake
 * creates with a box collider and a frozen rigidbody. Trigger contacts are sorted by layer into
 * car deaths, train deaths or brain pickups. Solid contacts with a Segment record that segment as
 * the character's current one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CollisionChecker : MonoBehaviour
{
	PlayerController currChar;
	BoxCollider myCollider;


    private void Start()
    {
        currChar = Game_Manager.instance.currentCharacter; 
        myCollider = gameObject.GetComponent<BoxCollider>();
    }
    void OnTriggerEnter(Collider other)
    {
        // Layer 11 is a car kill and layer 10 a train kill; the collider is then disabled so no
        // further triggers fire.
        if (other.gameObject.layer == 11)
        {
            Game_Manager.instance.currentCharacter.Kill(PlayerController.DeathType.Car,other.gameObject);
            myCollider.enabled = false;
        }
        if (other.gameObject.layer == 10)
        {
            Game_Manager.instance.currentCharacter.Kill(PlayerController.DeathType.Train,other.gameObject);
            myCollider.enabled = false;
        }
        if(other.gameObject.layer == 9)
        {
            // On layer 9 the brain count is credited at once, scaled by the item multiplier, while
            // the fly-to-UI animation runs on its own.
            StartCoroutine(collectBrainAnim(other.gameObject));
            Game_Manager.instance.UpdateBrain(1 * Items_Manager.instance.currentBrainMultipler);
            
        }

    }
    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.GetComponent<Segment>())
        {
            // Uses currChar as cached in Start, not a fresh lookup.
            currChar.currentSegment =  other.gameObject.GetComponent<Segment>();
        }
    }

    IEnumerator collectBrainAnim(GameObject brain)
    {
        Text UIBrainText = Game_Manager.instance.brainText;
        Transform UIBrain = UIBrainText.gameObject.transform;
        Vector3 newPosition = Camera.main.ScreenToWorldPoint(UIBrain.position);

        // MoveTowards lands exactly on the target once it is within one step, so the
        // exact-equality loop ends; the counter text grows every frame and is reset to scale 1
        // afterwards.
        do
        {
            brain.transform.position = Vector3.MoveTowards(brain.transform.position, newPosition, 100f * Time.deltaTime);

            UIBrainText.rectTransform.localScale = Vector3.MoveTowards(UIBrainText.rectTransform.localScale,UIBrainText.rectTransform.localScale + new Vector3(.005f, .005f, .005f), 100f * Time.deltaTime);
            yield return null;
        } while (brain.transform.position != newPosition);

        UIBrain.localScale = new Vector3(1,1,1);
        brain.SetActive(false);
    }
}

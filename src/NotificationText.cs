/*
 * Shows a coloured message on this object's Text component for a given number of seconds, then
 * hides the object again. The object starts hidden, and ShowNotification activates it before
 * starting the coroutine, because Unity cannot start a coroutine on an inactive object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationText : MonoBehaviour {

    Text myText;
    public enum MessageType {
        Warrning,
        Error,
        Info
    }
    public void Awake()
    {
        myText = GetComponent<Text>();
    }
    public void Start() {
        gameObject.SetActive(false);
    }
    public void ShowNotification(string message, float time, MessageType messageType) {
        gameObject.SetActive(true);
        // A new message stops the timer of the one before, so each message is shown its full time.
        StopAllCoroutines();
        StartCoroutine(ShowNotificationC(message, time, messageType));
    }
    public IEnumerator ShowNotificationC(string message, float time, MessageType messageType) {
        myText.text = message;
        // Error is red, Warrning yellow, Info green.
        switch (messageType) {

            case MessageType.Error:
                myText.color = Color.red;
                break;

            case MessageType.Warrning:
                myText.color = Color.yellow;
                break;

            case MessageType.Info:
                myText.color = Color.green;
                break;

        }
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the message stays on
        // screen.
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }

}

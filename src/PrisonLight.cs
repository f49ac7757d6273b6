/*
 * Pulses lightImage between black and a colour every frame, using idleColor or alarmColor
 * depending on lightType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrisonLight : MonoBehaviour {

    public Image lightImage;
    public Color idleColor;
    public Color alarmColor;

    public enum LightType {
        Idle,
        Alarm
    }
    public LightType lightType; 
    void Update () {
        if (lightType == LightType.Idle)
        {
            // PingPong(Time.time * 2, 1) runs 0 to 1 and back once per second; the alarm's factor
            // of 5 gives 2.5 pulses per second.
            lightImage.color = Color.Lerp(Color.black, idleColor, Mathf.PingPong(Time.time * 2f, 1f));
        }
        if (lightType == LightType.Alarm)
        {
            lightImage.color = Color.Lerp(Color.black, alarmColor, Mathf.PingPong(Time.time * 5f, 1f));
        }
    }
}

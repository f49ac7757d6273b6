/*
 * Makes an object hop and bounce on its local Y axis at random times. Start sets the first hop 0–6
 * s away, and each Update counts it down and calls Hop when it runs out. Hop sets an upward speed
 * and 2 or 3 bounces. The integration step then moves hopY, which is written to localPosition with
 * X and Z held at zero.
 */
using UnityEngine;

public class Brain : MonoBehaviour
{
    public bool hooping;
    int bounces;
    float nextHop;
    float hopVel;
    float hopY;
    Transform myTransform;
    // Use this for initialization
    void Start ()
    {
        myTransform = transform;
        nextHop = Random.Range(0, 6f);
    }
	
	// Update is called once per frame
	void Update ()
    {
        nextHop -= Time.deltaTime;

        if (nextHop <= 0)
        {
            nextHop = Random.Range(3f, 8f);
            Hop();
        }

        if (hooping)
        {
            float gravity = 22f;

            // hopY grows by velocity times dt plus a gravity-scaled dt² term. Velocity drops by 22
            // × 0.98 per second, so the arc rises and then comes back down through zero.
            hopY += hopVel * Time.deltaTime + 1f * gravity * Mathf.Pow(Time.deltaTime, 2);
            hopVel -= Time.deltaTime * gravity * 0.98f;

            if (hopY <= 0)
            {
                if (bounces <= 0)
                {
                    
                    hooping = false;
                    hopY = 0;
                }
                else {
                    hopY = 0;
                    // A landing with bounces left relaunches at half the impact speed; for
                    // example, landing at -4 gives 2 upward. One step is applied at once, so hopY
                    // is above zero before the next frame.
                    hopVel = Mathf.Abs(hopVel / 2);

                    hopY += hopVel * Time.deltaTime + 1f * gravity * Mathf.Pow(Time.deltaTime, 2);

                    bounces -= 1;
                }
            }
        }

        myTransform.localPosition = new Vector3(0, hopY, 0);
    }

    void Hop()
    {
        hopVel = Random.Range(2f, 5);
        hooping = true;
        hopY = 0;
        bounces = Random.Range(2, 4);
    }
}

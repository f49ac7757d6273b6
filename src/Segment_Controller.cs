/*
 * Builds and recycles the track the character runs on. Awake creates a start segment plus
 * segmentsCount random segments and chains them end to end. PoolSegments moves the segments behind
 * the character to the front once the character nears the far end, and checkSegmentsDistances
 * hides segments far ahead. Both read Game_Manager's current character and keep intializedSegments
 * in track order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Segment_Controller : MonoBehaviour {

    static Segment_Controller _instance;

    public static Segment_Controller instance
    {
        get
        {
            if (_instance == null) { 
                _instance = FindObjectOfType<Segment_Controller>();
            }
            return _instance;
        }
    }

    public Segment[] segments;
    public Segment startSegment;
    public int segmentsCount;
    /// <summary>
    /// How many of the most recently passed segments stay behind the character instead of moving
    /// forward.
    /// </summary>
    public int offsetDestroy;
    
    /// <summary>
    /// Distance between the bottom anchors of the first and last pooled segments; half of it is the
    /// recycle threshold.
    /// </summary>
    private float totalLenght;
    private Segment currentSegment;

    private List<Segment> intializedSegments = new List<Segment>();
    public List<Segment> passedSegments = new List<Segment>();


    public void checkSegmentsDistances() {
        for (int i = 0; i < intializedSegments.Count; i++)
        {
            // Segments whose origin is more than 40 units ahead in z are deactivated; all others
            // are active.
            if ((intializedSegments[i].transform.position.z - Game_Manager.instance.currentCharacter.myTransform.position.z) > 40.0f)
            {
                intializedSegments[i].gameObject.SetActive(false);
            }
            else {
                intializedSegments[i].gameObject.SetActive(true);
            }
        }
    }

    public void Awake () {
        IntializeSegements(segmentsCount);	
	}

    //initializing the segments
    public void IntializeSegements(int n) {
           // The start segment anchors the chain at the origin so that SortSegments can place the
           // others after it.
           Segment startSeg = Instantiate(startSegment, Vector3.zero, Quaternion.identity);
        intializedSegments.Add(startSeg);
        for (int i = 0; i < n; i++) {
            Segment nextSeg = segments[Random.Range(0, segments.Length)];
            Segment newSegment = Instantiate(nextSeg, Vector3.zero, Quaternion.identity);
            intializedSegments.Add(newSegment);
        }

        SortSegments(); //sort by thier position

        // Removing it after sorting leaves it in place but outside the pool, so PoolSegments never
        // moves it.
        intializedSegments.RemoveAt(0);


        totalLenght = intializedSegments[intializedSegments.Count - 1].sD.anchors.bottom.z - intializedSegments[0].sD.anchors.bottom.z;
        checkSegmentsDistances();
    }

    public void SortSegments() {

        for (int i = 0; i < intializedSegments.Count; i++)
        {
            if (i != intializedSegments.Count - 1)
            {
                intializedSegments[i].nextSegment = intializedSegments[i + 1];
            }
            if (i > 0)
            {
                // Each segment sits at the previous one's top anchor plus its own length in z;
                // index 0 keeps its position.
                intializedSegments[i].transform.position = intializedSegments[i-1].sD.anchors.top + new Vector3(0, 0, intializedSegments[i].sD.lenght);
                intializedSegments[i].previousSegment = intializedSegments[i - 1];
            }
        }
    }

	public void PoolSegments ()
    {
        // Triggers once the last segment's bottom is less than half the track length ahead: with
        // 200 units in total, 90 ahead recycles and 110 does not.
        if ((intializedSegments[intializedSegments.Count-1].sD.anchors.bottom.z - Game_Manager.instance.currentCharacter.myTransform.position.z) < (totalLenght/2))
        {
            for (int i = 0; i < intializedSegments.Count;i++)
            {
                if (intializedSegments[i] == Game_Manager.instance.currentCharacter.currentSegment)
                {
                    // Keeps the offsetDestroy segments nearest behind the character in place; this
                    // needs at least that many passed segments.
                    for (int j = 0; j < offsetDestroy; j++) {
                        passedSegments.RemoveAt(passedSegments.Count-1);
                    }
                    break;
                }
                else
                {
                    passedSegments.Add(intializedSegments[i]);
                }
            }

            for (int k = 0; k < passedSegments.Count; k++) {
                    // Speed rises 0.005 per recycled segment, so three segments moved at once add
                    // 0.015.
                    Camera_Controller.instance.originalMovementSpeed += 0.005f;

                if (k == 0)
                {
                    
                    passedSegments[k].transform.position = intializedSegments[intializedSegments.Count - 1].sD.anchors.top + new Vector3(0, 0, passedSegments[k].sD.lenght);
                    // The first passed segment is at index 0, because collection started at the
                    // front of the list.
                    intializedSegments.RemoveAt(k);
                    intializedSegments.Add(passedSegments[k]);
                    passedSegments[k].CreateGrid();
                }
                else {
                    passedSegments[k].transform.position = intializedSegments[intializedSegments.Count - 1].sD.anchors.top + new Vector3(0, 0, passedSegments[k].sD.lenght);
                    intializedSegments.Remove(passedSegments[k]);
                    intializedSegments.Add(passedSegments[k]);
                    passedSegments[k].CreateGrid();
                }
            }

            passedSegments.Clear();
            // Relinks neighbours and repositions every segment after index 0 in list order.
            SortSegments();

        }
	}
}

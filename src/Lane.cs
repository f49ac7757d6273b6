/*
 * Holds a lane's props and its passed segments; poolPassedSegment removes one passed segment at
 * random and returns it.
 */
using System.Collections.Generic;
using UnityEngine;


public struct Lane  
{

    public List<SegmentProp> laneProps;

    public List<SegmentProp> passedSegments;

    public Lane(int t)
    {
        laneProps = new List<SegmentProp>();

        passedSegments = new List<SegmentProp>();


    }

    public SegmentProp poolPassedSegment() 
    {
        
        // The upper bound is exclusive, and an empty list throws at the index.
        int r = Random.Range(0, passedSegments.Count);
        SegmentProp t = passedSegments[r];
        passedSegments.RemoveAt(r);

        return t;
    }

}

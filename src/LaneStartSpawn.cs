/*
 * Runs a spawn timer per lane that takes pooled props from myLane, activates them and gives each a
 * random speed. The first expiry places a prop at a random x across the lane. Later expiries place
 * it at startLaneX and pass along the time the timer overshot. A successful spawn calls Setup,
 * which re-randomizes the timer and the gap pattern.
 */
using UnityEngine;


public class LaneStartSpawn : MonoBehaviour {

	public const float bigGapModifier = 12;
	public const float smallGapModifier = 6;

	public int miniGaps = 2;
	public Lane myLane;
	public float nextSpawnTimer;
	public float moveSpeed;
	public int currentGap;
	public SegmentProp lastProp;
	private bool startOfGame = true;



	public void SetNewRandomSpeed()
	{
		float modifier = 2;
		// Speed is 3 plus a random value in [0, modifier], where modifier is 2 + min(difficulty,
		// 5), plus a harder bonus once the score passes 100, and it is capped at 9; difficulty 1
		// at score 50 gives 3 to 6.
		modifier += Mathf.Min(Game_Manager.instance.getDifficulty(),5);

		
		if(Game_Manager.instance.pScore>100)
			modifier+= Game_Manager.instance.getDifficultyHarder();
		
		moveSpeed = 3+UnityEngine.Random.Range(0f, modifier);
		
		if(moveSpeed>9)
			moveSpeed = 9;
		
	}
	
	public void Setup()
	{
		SetNewRandomSpeed();
		nextSpawnTimer = UnityEngine.Random.Range(0, bigGapModifier/moveSpeed);
		// The integer Range excludes its upper bound, so miniGaps is 0 to 5; with miniGaps 0,
		// Range(0,0) returns 0.
		miniGaps = UnityEngine.Random.Range(0,6);
		if(miniGaps > 5) miniGaps = 1;
		currentGap = UnityEngine.Random.Range(0,miniGaps);
	}
	
	bool canSpawn()
	{
		bool spawnCar = false;
		if(lastProp != null)
		{
			// Blocks a spawn while the last prop is still within 8 units of this spawner.
			if(Vector3.Distance(transform.position,lastProp.transform.position)>8)
				spawnCar = true;
			else
				spawnCar = false;
		}
		else spawnCar = true;
		
		return spawnCar;
	}
	
	void SpawnProp(float leadTime = 0)
	{
		// A spawn is skipped, and only the gap below is added, when the object is inactive, the
		// lane has no passed segments, or the last prop is too close.
		if (gameObject.activeSelf && myLane.passedSegments.Count > 0 && canSpawn())
		{
			SegmentProp prop = myLane.poolPassedSegment();

			prop.gameObject.SetActive(true);
			lastProp = prop;
			prop.myTransform.position = new Vector3(prop.startLaneX,prop.myTransform.position.y,prop.myTransform.position.z);
			SetNewRandomSpeed();
			prop.movementSpeed = moveSpeed;

			// The amount the timer overshot becomes skipTime, so a prop spawned late can catch up
			// to where it would have been.
			if(leadTime>0)
				prop.skipTime = leadTime;

			
			Setup();
		}
	}

	void StartSpawnProp()
	{
		if (gameObject.activeSelf)
		{

			GetNewProp(3);
		}
	}

	public void GetNewProp(int i)
	{
			SpawnPropRandom();
	}

	public void SpawnPropRandom()
	{
		SegmentProp prop = myLane.poolPassedSegment();
		prop.gameObject.SetActive(true);
		lastProp = prop;
		                                      
		prop.myTransform.position = new Vector3(UnityEngine.Random.Range(prop.startLaneX, prop.endLaneX.x),prop.myTransform.position.y,prop.myTransform.position.z);
		
		
		SetNewRandomSpeed();
		prop.movementSpeed = moveSpeed;
		
		Setup();
	}

	void Tick(float dt)
	{
		nextSpawnTimer -= dt;
		
		// The loop can spawn several times in one long frame; each pass adds 2/moveSpeed for a
		// short gap, or 4/moveSpeed after miniGaps short ones, e.g. 0.5 s or 1 s at speed 4. After
		// a successful spawn, Setup has reset the timer, so the gap is added on top of a fresh
		// random delay.
		while (nextSpawnTimer <= 0)
		{
			
			if(startOfGame)
			{
				StartSpawnProp();
				startOfGame = false;
			}
			else
				SpawnProp(Mathf.Abs(nextSpawnTimer));
			
			if (currentGap < miniGaps) {
				nextSpawnTimer +=  2f/(moveSpeed);
				currentGap++;
			}
			else { nextSpawnTimer +=  4f/(moveSpeed); currentGap = 0; }
		}
	}
	
	void Update () 
	{
		Tick(Time.deltaTime);		
	}
}

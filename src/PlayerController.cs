/*
 * Drives a hopping character. Update reads a tap or swipe only while the character stands at y =
 * 0, is not in the store, the game is not over and input is allowed. ReadInput asks currentSegment
 * for the neighbouring node in the swipe direction, falling back to the current node when that
 * neighbour is not walkable, and starts MoveCharacter. MoveCharacter squashes the character while
 * the pointer is held, then hops it to the raised target and drops it to the ground. After landing
 * it checks what is below, pools segments and reports the score. Kill is guarded by the dead flag,
 * so only the first death counts.
 */
using UnityEngine;
using System.Collections;
using System;


public class PlayerController : MonoBehaviour {



	public Sprite characterIcon;
	public AudioClip[] startSounds;
	public AudioClip[] deathSounds;
	public AudioClip jumpSound;
	public AudioSource audioPlayer;
	public DeathType deathType = DeathType.Car;
	public float squeezeSize;
	public float moveSpeed;
	public float moveLength;
	public float scaleSpeed;
	public float jumpHeight;
	Vector2 fingerStartPos = Vector2.zero;
	public bool dead = false;


	float fingerStartTime = 0.0f;
	bool isSwipe = false;
	Node n = new Node(false,Vector3.zero,0,0);
	/// <summary>
	/// A swipe needs more than 50 pixels of travel in under 0.5 s; anything else counts as a tap.
	/// </summary>
	float minSwipeDist = 50.0f;
	float maxSwipeTime = 0.5f;
	public PlayerController Control;
	public bool canInput = true;

	BoxCollider bC;
	Rigidbody rB;
	Vector3 lastPostion;
	public Segment currentSegment;
	public bool onPlatform;
	public bool inStore;
	public Transform myTransform;
	public GameObject collisionChecker;

	public SwipeDirection swipeDirection = SwipeDirection.Up;
	public CollisionType collisionType;





	public void PlayDeathSound()
	{
		// The integer Range excludes its upper bound, so any clip in the array can be picked.
		if(deathSounds.Length > 0)
		audioPlayer.PlayOneShot(deathSounds[UnityEngine.Random.Range(0,deathSounds.Length)]);
	}

	public void PlayStartSound()
	{

		if(startSounds.Length > 0)
		audioPlayer.PlayOneShot(startSounds[UnityEngine.Random.Range(0,startSounds.Length)]);
	}






	void Awake() {
		myTransform = transform;
		Control = gameObject.GetComponent<PlayerController>();
		
		
		// A child holds the .8-unit box collider and a frozen rigidbody, so trigger events reach
		// the CollisionChecker added alongside them.
		collisionChecker = new GameObject();
		collisionChecker.transform.parent = transform;
		bC = collisionChecker.AddComponent<BoxCollider>();
		
		bC.size = new Vector3(.8f,.8f,.8f);
		
		rB = collisionChecker.AddComponent<Rigidbody>();
		collisionChecker.AddComponent<CollisionChecker>();
		rB.useGravity = false;
		rB.constraints = RigidbodyConstraints.FreezeAll;
		canInput = true;

	}
	
	public void Update () {
		if (!inStore && !Game_Manager.instance.gameOverVar)
		{
			// Uses an exact y of 0; MoveCharacter sets y to 0 on landing, which lets input in
			// again.
			if (myTransform.position.y == 0 && canInput)
			{
				ReadInput();

			}
			
			
		}
	}

	public enum DeathType
	{
		Car,
		CarSide,
		Train,
		TrainSide,
		Water,
		Log,
		TooSlow
	}

	public enum SwipeDirection
	{
		Up,
		Left,
		Right,
		Down,
	}

	public enum CollisionType
	{
		ObstacleBlock,
		ObstacleDeath,
		ObstaclePlatform,
		NoCollision,
		Brain

	}

	public void Kill(DeathType dT, GameObject killer = null)
	{
		if(dead) return;
		dead = true;

		deathType = dT;
		// Car, Train and Water end the game here, Log only ends it, TooSlow only spawns the eagle,
		// and CarSide and TrainSide do neither; every case plays a death sound and cancels any hop
		// in progress.
		if(dT == DeathType.Car)
		{
			Game_Manager.instance.GameOver();
			Splat(killer,false);
		}
		else if(dT == DeathType.Train)
		{
			Game_Manager.instance.GameOver();
			Splat(killer,true);
		}
		else if(dT == DeathType.Water)
		{
			Game_Manager.instance.PlaySoundEffect(Game_Manager.instance.waterSplashSound);
			Game_Manager.instance.GameOver();
			Drown();
		}
		else if(dT ==DeathType.Log)
		{
			Game_Manager.instance.GameOver();
		}
		else if(dT == DeathType.TooSlow)
		{
			Game_Manager.instance.EagleSpawn();
		}

		PlayDeathSound();
		StopAllCoroutines();
	}

	void Splat(GameObject killer, bool isTrain)
	{
		Game_Manager.instance.bloodFXT.transform.localPosition = myTransform.localPosition;
		Game_Manager.instance.bloodFXT.Play();
		Camera_Controller.instance.testShake = true;
		canInput = false;
		if (!isTrain) 
		{
			myTransform.localScale = new Vector3(1f,.1f,1f);
		}
		else
		{
			myTransform.localScale = new Vector3(0.4f,1f,1f);
			// A train kill parents the squashed character to the killer so it rides along, which
			// needs a non-null killer.
			myTransform.parent = killer.transform;
		}


	}

	void Drown()
	{
		Game_Manager.instance.waterFXT.transform.localPosition = myTransform.position;
		Game_Manager.instance.waterFXT.Play();
		// Drops the character to y = -100, out of view.
		myTransform.localPosition = new Vector3(myTransform.localPosition.x,-100,myTransform.localPosition.z);
	}

	void ReadInput()
	{

		if(Input.GetMouseButton(0))
		{
			// While the pointer is held the character is pinned to the ground and squeezed toward
			// squeezeSize.
			myTransform.position = new Vector3(myTransform.position.x,0,myTransform.position.z);
			
			Vector3 scaleDown = new Vector3(myTransform.localScale.x,squeezeSize,myTransform.localScale.z);
			myTransform.localScale = Vector3.MoveTowards(myTransform.localScale,scaleDown,scaleSpeed*Time.deltaTime);
		}
		
		
		//swipe implementation
		if (Input.GetMouseButtonDown(0))
		{
			
			isSwipe = true;
			fingerStartTime = Time.time;
			fingerStartPos = Input.mousePosition;
		}
		if(Input.GetMouseButtonUp(0))
		{
			Node n = new Node(false,Vector3.zero,0,0);
			
			float gestureTime = Time.time - fingerStartTime;
			float gestureDist = (new Vector2(Input.mousePosition.x, Input.mousePosition.y) - fingerStartPos).magnitude;
			
			if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
			{
				Vector2 direction = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - fingerStartPos;
				Vector2 swipeType = Vector2.zero;
				
				// The dominant axis decides the direction: a 0.2 s drag of (120, 30) counts as
				// Right.
				if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
				{
					swipeType = Vector2.right * Mathf.Sign(direction.x);
				}
				else
				{
					swipeType = Vector2.up * Mathf.Sign(direction.y);
				}
				
				
				if (swipeType.x != 0.0f)
				{
					if (swipeType.x > 0.0f)
					{
						if(currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"right").walkable)
						{
							// At x ≥ 8 a right swipe only restores the scale and returns without
							// starting a hop; left swipes stop the same way at -8, matching the
							// camera's follow limits.
							if(myTransform.position.x>=8)
							{
								myTransform.localScale = new Vector3(1f,1f,1f);
								return;
							}
							else
								n = currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"right");
						}
						else
						{
							n = currentSegment.NodeFromWorldPosition(myTransform.position);
						}
						
						swipeDirection = SwipeDirection.Right;
					}
					else
					{
						if(currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"left").walkable)
						{
							if(myTransform.position.x <=-8)
							{
								myTransform.localScale = new Vector3(1f,1f,1f);
								return;
							}
							else
								n = currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"left");
						}
						else
						{
							n = currentSegment.NodeFromWorldPosition(myTransform.position);
						}
						swipeDirection = SwipeDirection.Left;
					}
				}
				
				if (swipeType.y != 0.0f)
				{
					if (swipeType.y > 0.0f)
					{
						swipeDirection = SwipeDirection.Up;
						if(currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"up").walkable)
						{
							n = currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"up");
						}
						else
						{
							n = currentSegment.NodeFromWorldPosition(myTransform.position);
						}
					}
					else
					{
						swipeDirection = SwipeDirection.Down;
						if(currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"down").walkable)
						{
							n = currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"down");
						}
						else
						{
							n = currentSegment.NodeFromWorldPosition(myTransform.position);
						}
					}
				}
			}
			else
			{
				//tap
				if(currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"up").walkable)
				{
					n = currentSegment.ForwardNodeFromWorldPosition(myTransform.position,"up");
				}
				else
				{
					n = currentSegment.NodeFromWorldPosition(myTransform.position);
				}
				swipeDirection = SwipeDirection.Up;
			}
			// Cancels any hop in progress before starting the new one.
			StopAllCoroutines();
			
			StartCoroutine(MoveCharacter(swipeDirection,scaleSpeed,jumpHeight,n));
		}
	}

	public IEnumerator MoveCharacter(SwipeDirection sD, float sS, float jH, Node movePos)
	 {
		bool moved = false;
		bool up = false;
		Vector3 scaleDown = new Vector3(myTransform.localScale.x,squeezeSize,myTransform.localScale.z);
		myTransform.localPosition = new Vector3(myTransform.localPosition.x,0,myTransform.localPosition.z);
		lastPostion = myTransform.localPosition;
		// The target x and z are rounded to whole units, and y is lifted by the jump height so the
		// hop arcs upward.
		Vector3 newPosition = new Vector3(Mathf.RoundToInt(movePos.worldPosition.x), movePos.worldPosition.y + (jH), Mathf.RoundToInt(movePos.worldPosition.z));
		do
		{
			// While the pointer is still down, the character keeps squeezing and sinking toward
			// the ground; up is cleared so releasing starts the move.
			if ((Input.touchCount > 0 && canInput) || (Input.GetMouseButton(0) && canInput)) 
			{


				myTransform.localScale = Vector3.MoveTowards(myTransform.localScale,scaleDown,sS*Time.deltaTime);
				myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition,new Vector3(myTransform.localPosition.x,0,myTransform.localPosition.z),sS*Time.deltaTime);

				
				up = false;
				
			}
			else 
			{

				myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, new Vector3(myTransform.localScale.x,1,myTransform.localScale.z),sS*Time.deltaTime);
				// When parented to a log or train, the first frame only detaches the character,
				// and the move starts on the next frame; LookAt turns toward the target, then
				// pitch is zeroed.
				if((myTransform.localPosition-newPosition).sqrMagnitude > 0 && !up)
				{
					canInput = false;
					if(myTransform.parent == null)
					{
						myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition,
						                                                                     newPosition,
						                                                                     moveSpeed*Time.deltaTime);
					}
					else
					{
						myTransform.parent = null;

					}



					myTransform.LookAt(new Vector3(newPosition.x, newPosition.y,newPosition.z));
					myTransform.localEulerAngles = new Vector3(0f, myTransform.localEulerAngles.y, myTransform.localEulerAngles.z);

				}
				else
				{
					// On arrival the character is nudged 0.2 back in z and the ground below is
					// checked, which ends the first phase.
					myTransform.localPosition = new Vector3(myTransform.localPosition.x,myTransform.localPosition.y,myTransform.localPosition.z - .2f);
					checkPlatform();


						up = true;
						moved = true;
				}

			}
			yield return null;
		}
		while (!moved);
		
		// The second phase drops the character to y = 0 until it is within a squared distance of
		// 0.1, about 0.32 units.
		do
		{
			myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition,new Vector3(myTransform.localPosition.x,0,myTransform.localPosition.z),moveSpeed*Time.deltaTime);


			if((myTransform.localPosition-new Vector3(myTransform.localPosition.x, 0, myTransform.localPosition.z)).sqrMagnitude < .1f)
			{
				moved = false;
			}


			yield return null;
		}
		while (moved);

		Segment_Controller.instance.PoolSegments();
		myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);				
		// The int cast truncates z/moveLength: z 7.4 with moveLength 1 reports 7.
		Game_Manager.instance.UpdateScore((int)(myTransform.localPosition.z /moveLength));
		Segment_Controller.instance.checkSegmentsDistances();
		currentSegment.NodeFromWorldPosition(myTransform.position);
		canInput = true;
		audioPlayer.PlayOneShot(jumpSound);
		

		StopAllCoroutines();
		 }

	/// <summary>
	/// Casts 5 units down along the character's local down. Layer 12 dips the log, parents the
	/// character to it, sets onPlatform and returns true. Layer 4 kills with Water. Any other hit
	/// clears onPlatform. A miss leaves onPlatform unchanged and returns false.
	/// </summary>
	public bool checkPlatform()
	{
		RaycastHit hit;
		Vector3 down = myTransform.TransformDirection(Vector3.down);
		bool result = false;
		if (Physics.Raycast(myTransform.position, down,out hit, 5)) 
		{
			GameObject go = hit.collider.gameObject;
			if(go.layer == 12)
			{
				result = true;

				hit.collider.gameObject.GetComponent<SegmentProp>().Dip();


				myTransform.parent = go.transform;
				//attach to log
				onPlatform = true;
			}
			else if(go.layer == 4)
			{

				Kill(DeathType.Water);
				//drown
			}
			else
			{
				result = false;
				onPlatform = false;
			}
		}
		
		
		return result;

	}
}

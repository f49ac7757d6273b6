/*
 * Moves a spawned prop along its lane and reacts to triggers. Update forwards to Tick. Tick moves
 * Dynamic props toward their local right once skipTime has run out, and moves Train props every
 * frame. A train is reset to startLaneX when its spawn timer runs out, and the warning sign is
 * switched on in the last 1.2 s. Entering another prop's trigger slows a moving prop to the slower
 * speed. The lane end trigger returns the prop to its lane's passedSegments and deactivates it.
 */
using UnityEngine;

public class SegmentProp : MonoBehaviour
{
	public enum PropType { Static = 0, Dynamic = 1, Train=2};

	public PropType propType;

	public float movementSpeed;
	public float startLaneX;
	public Vector3 endLaneX;
	public Vector3 movementDirection;
	float originalSpeed;

	private bool visible;

	RaycastHit hit;
	public Rigidbody myRigidbody;
	public Transform myTransform;
	public SegmentProp me;
	public Segment mySegment;
	public Lane myLane;
	public AudioSource sFXPlayer;
	public AudioClip sfX;
	public bool isBrain;
	/// <summary>
	/// While this is positive, a Dynamic prop stays still and the value counts down by frame time.
	/// </summary>
	public float skipTime;

	public float nextSpawnTimer;
	private bool warn;

	public WarnSign warnSign;

	void Awake()
	{
		me = GetComponent<SegmentProp>();
		originalSpeed = movementSpeed;
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();

		if (propType == PropType.Dynamic) {
			nextSpawnTimer = Random.Range(1f, 4f);
		}

		if (propType == PropType.Train)
		{
			nextSpawnTimer = Random.Range(2f, 5f);
		}
    }
	public void Dip()
	{
		sFXPlayer.PlayOneShot(sfX);

		// Shrinks the prop by 0.1 in Y. OnTriggerExit adds the same 0.1 back when a
		// CollisionChecker leaves.
		myTransform.localScale = myTransform.localScale - new Vector3(0, 0.1f, 0);
	}
	public void Tick(float dT)
	{
		if (myTransform.gameObject.activeSelf && propType != PropType.Static)
		{
			if (propType == PropType.Dynamic && skipTime <= 0)
			{
				myTransform.Translate(Vector3.right * movementSpeed * Time.deltaTime);
			}
			else
			{
				skipTime -= Time.deltaTime;
			}

			if (propType == PropType.Train)
			{
				myTransform.Translate(Vector3.right * movementSpeed * Time.deltaTime);

				nextSpawnTimer = nextSpawnTimer - Time.deltaTime;

				// Warn calls the sign only when the state changes. For example, a timer of 3 turns
				// the warning on from 1.2 s until the reset, and it clears on the next frame after
				// the reset sets 3–5 s.
				if (nextSpawnTimer > 1.2)
				{
					Warn(false);
				}
				else
				{
					Warn(true);
				}

				if (nextSpawnTimer <= 0)
				{
					//reset position

					myTransform.position = new Vector3(startLaneX, myTransform.position.y, myTransform.position.z);
					nextSpawnTimer = 3 + Random.Range(0f, 2f);
				}
			}
		}
	}

	public void Update()
	{
		Tick(Time.deltaTime);
	}

	public void Warn(bool on)
	{
		if (warnSign != null)
		{
			if (on && !warn)
			{
				warnSign.SetWarning(1);
				warn = true;
			}
			else if(!on & warn)
			{
				warnSign.SetWarning(0);
				warn = false;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (propType != PropType.Static  && propType != PropType.Train)
		{
			if (other.gameObject.layer == 12 || other.gameObject.layer == 11)
			{
				SegmentProp _prop = other.gameObject.GetComponent<SegmentProp>();

				// On meeting a slower prop on layer 11 or 12, this prop takes that speed and steps
				// back 1 unit against its movement direction.
				if (this.movementSpeed > _prop.movementSpeed)
				{
					this.movementSpeed = _prop.movementSpeed;

					if (movementDirection == Vector3.right)
					{
						myTransform.localPosition = myTransform.localPosition - new Vector3(1, 0, 0);
					}

					if (movementDirection == Vector3.left)
					{
						myTransform.localPosition = myTransform.localPosition + new Vector3(1, 0, 0);
					}
				}
			}
			// Layer 14 is the lane end trigger that Segment creates. A character on a platform
			// beyond ±9 in X at that moment is killed with the water death.
			if (other.gameObject.layer == 14)
			{
				myLane.passedSegments.Add(me);

				if (Game_Manager.instance.currentCharacter.onPlatform && Game_Manager.instance.currentCharacter.myTransform.transform.position.x < -9f)
				{
					Game_Manager.instance.currentCharacter.onPlatform = false;
					Game_Manager.instance.currentCharacter.Kill(PlayerController.DeathType.Water);
				}
				if(Game_Manager.instance.currentCharacter.onPlatform && Game_Manager.instance.currentCharacter.myTransform.position.x > 9f)
				{
					Game_Manager.instance.currentCharacter.onPlatform = false;
					Game_Manager.instance.currentCharacter.Kill(PlayerController.DeathType.Water);
				}
				gameObject.SetActive(false);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		var _object = other.gameObject.GetComponent<CollisionChecker>();
		if (_object)
		{
			myTransform.localScale = myTransform.localScale + new Vector3(0, 0.1f, 0); ;
		}
	}
}

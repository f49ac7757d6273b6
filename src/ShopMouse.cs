using UnityEngine;
using UnityEngine.UI;

public class ShopMouse : MonoBehaviour {

	RectTransform rT;
	public float moveSpeed;
	float directionTime;

	// Use this for initialization
	public void Start ()
	{
		// Integer Random.Range excludes 12, so each leg lasts 5 to 11 s.
		directionTime = Random.Range(5,12);
		rT = this.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		rT.localPosition += new Vector3(moveSpeed * Time.deltaTime, 0);

		directionTime -= Time.deltaTime;

		if (directionTime <= 0)
		{
			ChangeDirection();
		}
	}

	void ChangeDirection()
	{
		directionTime = Random.Range(5, 12);
		moveSpeed = moveSpeed * -1;
		rT.localScale = new Vector3(rT.localScale.x * -1, 1,1);

		// If the flip heads further out beyond ±700, speed and facing are reversed again so it
		// moves inward for 12 s.
		if (rT.localPosition.x > 700 && moveSpeed > 0)
		{
			moveSpeed = moveSpeed * -1;
			rT.localScale = new Vector3(rT.localScale.x * -1, 1,1);
			directionTime = 12;
		}
		if (rT.localPosition.x < -700 && moveSpeed < 0)
		{
			moveSpeed = moveSpeed * -1;
			rT.localScale = new Vector3(rT.localScale.x * -1, 1,1);
			directionTime = 12;
		}
	}
}

/*
 * Moves the camera rig forward along z behind the current character, speeds it up while the
 * character is far ahead, and kills the character with TooSlow once it falls too far behind. It
 * also shakes the child camera around its rest position, and it can save a screenshot as a PNG and
 * share it through an Android send intent. Update runs the follow and shake logic every frame. A
 * shake is requested either by Shake or by another script setting testShake, as Splat does.
 * WriteCapture must be run as a coroutine, because it waits for the end of the frame before
 * reading pixels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

public class Camera_Controller : MonoBehaviour {

	/// <summary>
	/// Cache for the instance property, which fills it lazily with FindObjectOfType on first
	/// access.
	/// </summary>
	static Camera_Controller _instance = null;
	Transform myTransform;


	public float shakeFrequency = 0.2f;
	public float movementSpeed;
	public float originalMovementSpeed;
	/// <summary>
	/// Rest local position of cameraT, read in Awake; every shake target is an offset from it, and
	/// the camera eases back to it when no shake is running.
	/// </summary>
	Vector3 originalPosition;
	public bool testShake = false;
	float nextShakeTime = 0;
	Vector3 shakeTo;
	float shakeDuration = 0;
	float shakeDurationElapsed = 0;
	float shakeStrength = 0;
	float shakeStrengthElapsed = 0;
	public Camera cameraT;
	public bool moveCamera = false;
	public float shakeLerp = 0.9f;
	public Vector3 shakePower = Vector3.one;
	public float endDistance = 0;
	public float catchDistance = 0;


	private int captureWidth;
	private int captureHeight;



	public static Camera_Controller instance
	{
		get {
			if (_instance == null) _instance = FindObjectOfType<Camera_Controller>();
			return _instance;
		}
	}

	void Awake()
	{
		myTransform = transform;
		// cameraT must be assigned before Awake runs, because its local position is read here.
		originalPosition = cameraT.transform.localPosition;
		shakeTo = originalPosition;
		shakeDuration = 0.0f;
		// Base speed that the catch-up logic in Update ramps away from and back toward.
		originalMovementSpeed = movementSpeed;
	}

	public void Shake(float strength, float duration) 
	{
		// A new shake replaces the running one only if it is stronger than the strength left now,
		// so a weaker call leaves the current fade untouched; with 0.5 strength left, Shake(0.3,
		// 2) changes nothing.
		if (strength > shakeStrengthElapsed) 
		{
			shakeStrengthElapsed = strength;
			shakeStrength = shakeStrengthElapsed;
			
			shakeDurationElapsed = duration;
			shakeDuration = shakeDurationElapsed;
		}
		testShake = true;
	}

	void Update()
	{
		if(moveCamera)
		{
			float posX = Game_Manager.instance.currentCharacter.myTransform.position.x;

			// Beyond x = ±8 the camera keeps its own x, so it stops tracking sideways at the edges
			// of the play area.
			if(Game_Manager.instance.currentCharacter.myTransform.position.x <= -8 || Game_Manager.instance.currentCharacter.myTransform.position.x >= 8)
				posX = myTransform.position.x;

			// The target is always movementSpeed ahead in z and moves on every frame, so the rig
			// never reaches it and advances at movementSpeed units per second.
			myTransform.position = Vector3.MoveTowards(myTransform.position,
			                                           new Vector3(posX,myTransform.position.y,
			            			 					myTransform.position.z + movementSpeed),
			                                           movementSpeed*Time.deltaTime);


			// The character's position in the camera's local space, where z is how far ahead of
			// the camera it is.
			Vector3 tempLoc = myTransform.InverseTransformPoint(Game_Manager.instance.currentCharacter.myTransform.position);
			if(tempLoc.z >= catchDistance)
			{
				// Ramps toward eight times the base speed, e.g. base 2 gives a target of 16; the
				// step scales with the current speed, so the ramp gets faster as speed rises.
				movementSpeed = Mathf.MoveTowards(movementSpeed,originalMovementSpeed*8,movementSpeed*Time.deltaTime);
			}
			else
			{
				movementSpeed = Mathf.MoveTowards(movementSpeed,originalMovementSpeed,movementSpeed*Time.deltaTime);

				// endDistance is a positive distance behind the camera: with 3, the character is
				// killed once it is 3 or more units behind.
				if(tempLoc.z <= endDistance*-1)
				{
					Game_Manager.instance.currentCharacter.Kill(PlayerController.DeathType.TooSlow,null);
				}
			}
		}

		// A frame with testShake set and no shake running starts one at strength 1 for 1 s, so a
		// shake that Shake stored keeps its own strength and duration.
		if (testShake && shakeDurationElapsed <= 0)
		{
			float strDur = 1;
			shakeStrengthElapsed = strDur;
			shakeStrength = shakeStrengthElapsed;
			
			shakeDurationElapsed = strDur;
			shakeDuration = shakeDurationElapsed;
		}
		
		if (shakeDurationElapsed > 0) 
		{	

			shakeDurationElapsed -= Time.deltaTime;
			if(shakeDurationElapsed > 0)
			{
				//camera new shake position
				nextShakeTime -= Time.deltaTime;
				// Strength fades linearly with the time left: strength 1 over 1 s with 0.25 s
				// remaining gives 0.25.
				shakeStrengthElapsed = shakeStrength*(shakeDurationElapsed/shakeDuration);

				if (nextShakeTime <= 0) 
				{
					// A new random target is picked every shakeFrequency seconds, and the camera
					// eases toward it by Time.deltaTime*shakeLerp each frame instead of jumping.
					nextShakeTime = shakeFrequency;
					// Each axis is offset by a random value in [-shakePower, shakePower] scaled by
					// the faded strength.
					shakeTo = originalPosition + new Vector3(UnityEngine.Random.Range(-1f,1f)*shakePower.x,UnityEngine.Random.Range(-1f,1f)*shakePower.y,UnityEngine.Random.Range(-1f,1f)*shakePower.z) * shakeStrengthElapsed;
				}
				cameraT.transform.localPosition = Vector3.Lerp(cameraT.transform.localPosition,shakeTo,Time.deltaTime*shakeLerp);

			}
			else
				shakeDurationElapsed = 0;
		}
		else if (cameraT.transform.localPosition != originalPosition)
		{
			cameraT.transform.localPosition = Vector3.Lerp(cameraT.transform.localPosition,originalPosition,Time.deltaTime);
			
		}
		// Cleared every frame, so testShake acts as a request that lasts a single frame.
		testShake = false;

	}
	void Start () {
		// The capture size is read once here, so later resolution changes are not picked up.
		captureHeight = Screen.height;
		captureWidth = Screen.width;
	}

	public IEnumerator WriteCapture(String fileName)
	{
		Game_Manager.instance.gameOverScreen.gameObject.SetActive(false);
		Game_Manager.instance.shareWindow.SetActive(true);
		Game_Manager.instance.shopButton.gameObject.SetActive(false);
		Game_Manager.instance.pauseButton.gameObject.SetActive(false);
		
		// Waits until rendering finishes so ReadPixels captures this frame, with the share window
		// showing and the other UI hidden.
		yield return new WaitForEndOfFrame();
		
		Texture2D captureImage = new Texture2D(captureWidth, captureHeight, TextureFormat.RGB24, false);
		captureImage.ReadPixels(new Rect(0, 0, captureWidth, captureHeight),0,0);
		byte[] PNG = captureImage.EncodeToPNG();
		Destroy(captureImage);
		
		fileName = DateTime.Now.ToString("yyyyMMddhhmmss") + ".png";
		// Every .png in persistentDataPath is deleted first, so only the newest capture stays on
		// disk; its name is kept in PlayerPrefs under CaptureImageName.
		delNormerixImg(Application.persistentDataPath);
		PlayerPrefs.SetString("CaptureImageName",fileName);
		PlayerPrefs.Save();
		string filePath = Path.Combine(Application.persistentDataPath, fileName);
		print(filePath);
		File.WriteAllBytes(filePath,PNG);

		Game_Manager.instance.gameOverScreen.gameObject.SetActive(true);
		Game_Manager.instance.shareWindow.SetActive(false);
		Game_Manager.instance.shopButton.gameObject.SetActive(true);
		Game_Manager.instance.pauseButton.gameObject.SetActive(true);
		
		ShareImage(filePath);
		
		Social.ReportProgress("ACHIEVEMENT_ID",100,result => {});

	}

	/// <summary>
	/// Android only: builds an ACTION_SEND intent carrying the file URI as EXTRA_STREAM with type
	/// image/png, and starts it from Unity's current activity.
	/// </summary>
	void ShareImage(string filePath)
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
		
	}
	
	void delNormerixImg( string srcFolder)
	{
		// Looks only at the top folder, and the extension match is exact, so only files ending in
		// lowercase .png are removed.
		DirectoryInfo TheFolder = new DirectoryInfo(srcFolder);
		foreach (FileInfo NextFile in TheFolder.GetFiles())
			if(NextFile.Extension == ".png")
				NextFile.Delete();
	}
	
}

/*
 * Runs one round of the game scene: it spawns the saved character, starts play, keeps score and
 * brain counts, handles pause and resume, and ends the round. Other components reach it through
 * the static instance, which falls back to FindObjectOfType. A round ends through EagleSpawn,
 * whose coroutine carries the character off and then calls GameOver. GameOver saves the best
 * score, plays the HUD animations backwards and asks Ads_Manager whether to show the ad object.
 * Restart steps the ad counter and reloads the scene, so the next round starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Game_Manager : MonoBehaviour
{
  
    static Game_Manager _instance;
    public static Game_Manager instance
    {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<Game_Manager>();
            }
            return _instance;
        }
    }

  
   

    public GameObject[] characters;
    public GameObject eagle;


    public PlayerController currentCharacter;

    int characterSelected;

    /// <summary>
    /// Raised by UpdateScore; it is also the input to both difficulty curves.
    /// </summary>
    public int pScore;
    /// <summary>
    /// Brain count added to by UpdateBrain; Shop_Manager shows it in the store.
    /// </summary>
    public int bScore;

    public Text scoreTest;
    public Text brainText;


    public ParticleSystem waterFX;
    public ParticleSystem bloodFX;

    /// <summary>
    /// Scene copies made in Awake from waterFX and bloodFX.
    /// </summary>
    public ParticleSystem waterFXT;
    public ParticleSystem bloodFXT;


    public Animation gameOverScreen;


    //sounds
    public AudioClip[] gameplayMusic;
    public AudioSource gameplayMusicPlayer;
    public AudioSource effectSoundPlayer;

    public AudioClip waterSplashSound;
    public AudioClip brainPickupSound;




    public GameObject loginWindow;

    public TextMesh highScoreMesh;

    /// <summary>
    /// Cached copy of the stored BestScore, read in LoadBestScore and compared in GameOver.
    /// </summary>
    int bestScore;
    //scrennshot

    public Text shareWindowText; // single share window



    public Animation shopButton;
    public Animation brainCounter;
    public Animation scoreCounter;


    //ads


    public GameObject UnityADObj;

    public GameObject loginButton;
    public Text BestScoreGO;
    public Text ScoreGO;
    public bool gameOverVar;


    public void PlaySoundEffect(AudioClip sFX) {
        effectSoundPlayer.PlayOneShot(sFX);
    }



    public void LoadBestScore() {
        // GetInt returns 0 for a key that was never saved, so a first run shows the tap hint
        // instead of a score.
        bestScore = PlayerPrefs.GetInt("BestScore");
     
        if (bestScore == 0)
        {
            highScoreMesh.text = "TAP TO JUMP!";
        }
        else {
            highScoreMesh.text = "BEST SCORE: " + bestScore + "  ||  BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    BEST SCORE: " + bestScore + "    ";
        }

        // Pushes the mesh forward by twice the best score in z (a best of 15 moves it 30 units)
        // and lifts it 0.1. The move adds to the current position, so each call shifts it again.
        highScoreMesh.transform.localPosition = highScoreMesh.transform.localPosition + new Vector3(0, 0.1f, bestScore * 2.0f);

    }


    void Start() {
        Application.targetFrameRate = 30;
    }

    /// <summary>
    /// Grows linearly with score: 40 points give 0.5 and 80 give 1.0.
    /// </summary>
    public float getDifficulty() {
        return pScore / 80.0f;
    }

    /// <summary>
    /// Four times as steep: 20 points already give 1.0.
    /// </summary>
    public float getDifficultyHarder() {
        return pScore / 20.0f;
    }

    void Awake() {
        // Time.timeScale is global and persists across scene reloads, so a round restarted while
        // paused would otherwise stay frozen at 0.
        Time.timeScale = 1.0f;
        // The effect copies start far off at z -100 and are tilted -90 degrees on x.
        waterFXT = Instantiate(waterFX, new Vector3(0, 0, -100), Quaternion.identity);
        waterFXT.transform.eulerAngles = new Vector3(-90f, 0, 0);

        bloodFXT = Instantiate(bloodFX, new Vector3(0, 0, -100), Quaternion.identity);
        bloodFXT.transform.eulerAngles = new Vector3(-90f, 0, 0);

        SpawnCharacter(PlayerPrefs.GetString("SelectedCharacter"));
        LoadBestScore();
    }

    public void SpawnCharacter(string character) {

      
        // Any name of one character or fewer falls back to the classic zombie.
        if (character.Length <= 1)
        {
            character = "ZombieClassic";
        }

        // The PlayerController returned here becomes the character that all round logic uses.
        currentCharacter = CharachterSelectionCamera.instance.SelectCharacter(character);







    }

    public void StartGame()
    {
        // Without a spawned character the call does nothing.
        if (currentCharacter != null)
        {
            Camera_Controller.instance.moveCamera = true;
            currentCharacter.PlayStartSound();
            currentCharacter.canInput = true;
            shopButton.Play();
            brainCounter.Play();
            scoreCounter.Play();

          

            // Index 1 is the in-round track and GameOver plays index 0, so the array needs at
            // least two clips.
            gameplayMusicPlayer.clip = gameplayMusic[1];
            gameplayMusicPlayer.Play();
        }


    }


    public void QuitGame() {
        Application.Quit();
    }

    public void PlayUnityAD()
    {

        // Only a ready ad is shown; HandeShowResult receives the outcome through the callback.
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = HandeShowResult };
            Advertisement.Show(null, options);
        }


    }
    private void HandeShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // A completed ad reports full progress on an achievement when the player is signed
                // in; skipped and failed ads are only logged.
                if (Social.localUser.authenticated)
                {
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0, (bool success) => { });
                }



                break;
            case ShowResult.Skipped:
                Debug.LogWarning("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }



    //gamover
    
    public void GameOver() {

        gameOverScreen.gameObject.SetActive(true);
        ScoreGO.text = pScore.ToString();
        // The best score is written and saved only when it is beaten, so a tie keeps the stored
        // value.
        if (pScore > bestScore)
        {
            bestScore = pScore;
            PlayerPrefs.SetInt("BestScore", bestScore);
            PlayerPrefs.Save();
        }
        BestScoreGO.text = bestScore.ToString();


        if (Social.localUser.authenticated)
        {
            // Reports every final score to the leaderboard while signed in, and ignores the
            // result.
            Social.ReportScore(pScore, "YOUR_LEADERBOARD_ID", (bool successScore) => { });

        }


        // Stops input and camera travel; zeroing originalMovementSpeed also clears the speed that
        // Segment_Controller built up.
        currentCharacter.canInput = false;
        Camera_Controller.instance.moveCamera = false;
        Camera_Controller.instance.originalMovementSpeed = 0;


        gameOverScreen.Play();

        // Each HUD animation plays backwards from its end (speed -1, time set to its length),
        // which reverses what StartGame played.
        shopButton["ShopIcon_Animation"].speed = -1.0f;
        shopButton["ShopIcon_Animation"].time = shopButton["ShopIcon_Animation"].length;
        shopButton.Play();

        brainCounter["BrainsCounter_Animation"].speed = -1.0f;
        brainCounter["BrainsCounter_Animation"].time = brainCounter["BrainsCounter_Animation"].length;
        brainCounter.Play();

        scoreCounter["ScoreCounter_Animation"].speed = -1.0f;
        scoreCounter["ScoreCounter_Animation"].time = scoreCounter["ScoreCounter_Animation"].length;
        scoreCounter.Play();


       
         gameplayMusicPlayer.clip = gameplayMusic[0];
        gameplayMusicPlayer.Play();


        // Activates the ad object only if an ad is ready.
        Ads_Manager.instance.CheckForAD();

        gameOverVar = true;
    }

    public void EagleSpawn() {
        // Input is cut at once so that no tap lands during the eagle sequence.
        currentCharacter.canInput = false;

        endGame = true;
        StartCoroutine(GameOverScene());

    }



    bool endGame;
    //gameover logic
    public IEnumerator GameOverScene() {
        bool scenePlaying = true;

        // Lines the eagle up with the character on x while keeping its own height and depth.
        eagle.transform.position = new Vector3(currentCharacter.myTransform.position.x, eagle.transform.position.y, eagle.transform.position.z);
        do
        {
            // Moves 20 units per second toward the character. MoveTowards lands exactly on the
            // target once it is within one step, which lets the zero-distance test succeed.
            eagle.transform.position = Vector3.MoveTowards(eagle.transform.position, currentCharacter.myTransform.position, 20.0f * Time.deltaTime);
            if ((eagle.transform.position - currentCharacter.myTransform.position).sqrMagnitude <= 0.0f)
            {
                // Parenting makes the character travel with the eagle during the second loop.
                currentCharacter.myTransform.parent = eagle.transform;
                //eagle get the char and then does UI
                GameOver();
                scenePlaying = false;
            }




            yield return null;
        } while (scenePlaying);

        do
        {
            // Flies up 5 and back 20 units per second along the eagle's local axes until no camera
            // renders it.
            eagle.transform.Translate(new Vector3(0, 5 * Time.deltaTime, -20 * Time.deltaTime));
            yield return null;
        } while (eagle.GetComponent<Renderer>().isVisible);

        // Also stops every other coroutine on this component, such as a running PauseC.
        StopAllCoroutines();
    }

    public void UpdateScore(int newScore) {
        // The score never goes down; a score of 7 is shown as 0007.
        if (newScore > pScore)
        {
            pScore = newScore;
            scoreTest.text = string.Format("{0:0000}", pScore);
        }

    }

    public void UpdateBrain(int newBrain)
    {
      
      
        PlaySoundEffect(brainPickupSound);
        // Brains accumulate, and every pickup plays its sound.
        bScore += newBrain;
        brainText.text = string.Format("{0:0000}", bScore);

    }


    public void Restart()
    { 
        // Steps the ad countdown before the reload, so a restart may show an ad.
        Ads_Manager.instance.ShowAd();
      
        Application.LoadLevel(Application.loadedLevelName);
    }

    public GameObject shareWindow;
    //puase

    public Image pauseButton;
    public Sprite pause;
    public Sprite play;
    public Animation pauseWindow;
    bool gamePaused;
    public Text pauseTimerText;

    public void Pause() {

        StartCoroutine(PauseC());
    }

    IEnumerator PauseC() {
        // Each call toggles the state, so the same button both pauses and resumes.
        gamePaused = !gamePaused;
        float pauseTimer = 3.0f;
        if (gamePaused)
        {
            pauseWindow.gameObject.SetActive(true);
            pauseTimerText.text = "3";
            pauseWindow["GameOver_Animation"].speed = 1.0f;
            pauseWindow["GameOver_Animation"].time = 0.0f;
            pauseWindow.Play();
            pauseButton.sprite = play;
            //when our window ends then we pause the game
            while (pauseWindow.isPlaying && pauseWindow["GameOver_Animation"].time < pauseWindow["GameOver_Animation"].length)
            {
                yield return null;
            }
            // Once the window has finished opening, an ad may show, and then time stops.
            Ads_Manager.instance.ShowAd(); 
            Time.timeScale = 0.0f;
            // This also ends the current coroutine.
            StopAllCoroutines();
        }
        else {
           
            // Unscaled time is needed because with timeScale at 0 the scaled delta is zero and the
            // countdown would never end.
            pauseTimer -= Time.unscaledDeltaTime;
            do
            {
                pauseTimer -= Time.unscaledDeltaTime;
                // Truncation shows 2.4 seconds as 2, so after the initial 3 the text reads 2, 1, 0
                // before play resumes.
                pauseTimerText.text = ((int)pauseTimer).ToString();
                yield return null;
            } while (pauseTimer > 0.0f);


            if (pauseTimer <= 0.0f)
            {
                Time.timeScale = 1.0f;
                pauseButton.sprite = pause;
                pauseWindow["GameOver_Animation"].speed = -1.0f;
                pauseWindow["GameOver_Animation"].time = pauseWindow["GameOver_Animation"].length;
                pauseWindow.Play();
                pauseWindow.gameObject.SetActive(false);
                StopAllCoroutines();
            }

        }
    }



    public void ButtonShare() {
       // Runs on Camera_Controller, so StopAllCoroutines on this component does not cancel the
       // capture.
       Camera_Controller.instance.StartCoroutine(Camera_Controller.instance.WriteCapture("ZombieCross.png"));



    }
    IEnumerator DelayShareScreenshot() {
       

        yield return new WaitForEndOfFrame();




    }




    //showing the last moment
    public void CaptureKill(Vector3 position) {
        // Snaps the camera to the given position.
        Camera_Controller.instance.transform.position = position;
    }
}

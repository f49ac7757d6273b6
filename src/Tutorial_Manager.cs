/*
 * Shows a tutorial overlay whose touch icon pulses and rocks while the overlay is active; a start
 * tap hides the overlay, slides the game title right and starts the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Manager : MonoBehaviour
{

    public GameObject TutorialScreen;
    public enum Swipe { Left, Right, Top, Bottom, Touch }
    public Swipe swipe;
    public RectTransform[] swipeIcons;
    public Transform gameTitle;
    public bool moveTitle;
    // Use this for initialization
    void Awake()
    {
        showSwipe(Swipe.Touch);
    }

    public void ShowTutorial()
    {
        TutorialScreen.SetActive(!TutorialScreen.activeSelf);
    }

    public void showSwipe(Swipe s)
    {
        if (s == Swipe.Touch)
        {
            RectTransform r = swipeIcons[0];
            StartCoroutine(swipeAnimation(r));

        }

    }

    public IEnumerator swipeAnimation(RectTransform s)
    {
        // Runs for at least one frame, and ends on the first frame after TutorialScreen is hidden,
        // for instance by TapStart.
        do
        {
            float scale = PingPong(Time.time, 1, 2);
            float rotation = PingPong(Time.time * 180, -45, 45);
            s.localScale = new Vector3(scale, scale, scale);
            s.eulerAngles = new Vector3(s.eulerAngles.x, s.eulerAngles.y, rotation);
            yield return null;
        } while (TutorialScreen.activeSelf);
    }

    void Update()
    {
        if (moveTitle)
        {
            gameTitle.transform.position = new Vector3(50 * Time.deltaTime, 0, 0) + gameTitle.transform.position;

            // The title moves 50 units per second and stops once x passes 100.
            if (gameTitle.transform.position.x > 100)
            {
                moveTitle = false;
            }
        }

    }
    private float PingPong(float aValue, float aMin, float aMax)
    {
        // Shifts Mathf.PingPong into the aMin to aMax range: with aValue 2.5, aMin 1 and aMax 2,
        // PingPong(2.5, 1) is 0.5, which gives 1.5.
        return Mathf.PingPong(aValue, aMax - aMin) + aMin;
    }

    public void TapStart()
    {

        ShowTutorial();
        moveTitle = true;
        Game_Manager.instance.StartGame();
    }

}

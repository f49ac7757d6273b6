/*
 * Drives the game through the same commands a player sends, one scenario per test, and checks what
 * results: track layout, hops and score, traffic, deaths, game over, pause, restarts with ads,
 * sharing, the shop and decorations. Every test rests on GameTest's seeded start, so facts such as
 * River being the first segment after the start hold. Do hands each command to Program.Command,
 * and waits run frames, so each assertion reads the state those frames left.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, driven as a player drives the example.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_BuildsChainedTrackWithDefaultCharacterAndSign()
    {
        // Walks the chain from the start: each next segment sits 10 further along z and points
        // back, and the start plus eight links gives the count of 9, the eight segments GameTest
        // lists after it.
        Segment start = UnityEngine.Object.FindObjectOfType<Segment>();
        Assert.Equal(Segment.SegmentType.Start, start.segmentType);
        int count = 1;
        for (Segment s = start; s.nextSegment; s = s.nextSegment, count++)
        {
            Assert.Equal(s.transform.position.z + 10, s.nextSegment.transform.position.z, 3);
            Assert.Same(s, s.nextSegment.previousSegment);
            // Only what lies within 40 of the player is shown.
            Assert.Equal(s.nextSegment.transform.position.z <= 40, s.nextSegment.gameObject.activeSelf);
        }
        Assert.Equal(9, count);
        Assert.Equal("ZombieClassic(Clone)", Player.name);
        Assert.Same(start, Player.currentSegment);
        // Until the start command the player cannot hop, and the sign shows the tap prompt.
        Assert.False(Player.canInput);
        Assert.Equal("TAP TO JUMP!", Game.highScoreMesh.text);
    }

    [Fact]
    public void Start_HidesTutorialAndHandsOverControl()
    {
        Tutorial_Manager tutorial = UnityEngine.Object.FindObjectOfType<Tutorial_Manager>();
        Assert.True(tutorial.TutorialScreen.activeSelf);

        // The camera check below needs these thirty frames: by then the camera must have moved
        // past z 0.9.
        Do("start", "wait 30");

        Assert.False(tutorial.TutorialScreen.activeSelf);
        Assert.True(Player.canInput);
        Assert.True(Camera_Controller.instance.transform.position.z > 0.9f);
        Assert.Same(Game.gameplayMusic[1], Game.gameplayMusicPlayer.clip);
        Assert.True(Game.gameplayMusicPlayer.isPlaying);
    }

    [Fact]
    public void Hop_TapAndSwipesMoveOneCellAndScore()
    {
        Do("start");
        // Each hop moves one cell of 2: a tap or a swipe up goes 2 along z, from 1.8 to 3.8 here,
        // and a side swipe goes 2 along x.
        Hop("tap");
        AssertAt(0, 1.8f);
        Hop("swipe right");
        AssertAt(2, 1.8f);
        Hop("swipe left");
        AssertAt(0, 1.8f);
        Hop("swipe up");
        AssertAt(0, 3.8f);
        // The score shows four digits, and stepping back down to 1.8 leaves it at 0001, so
        // retreating never lowers it.
        Assert.Equal("0001", Game.scoreTest.text);
        Hop("swipe down");
        AssertAt(0, 1.8f);
        Assert.Equal("0001", Game.scoreTest.text);
        // After the 16 frames the hop has landed at ground height, y 0.
        Assert.Equal(0, At.y);
    }

    [Fact]
    public void EndlessTrack_RecyclesPassedSegmentsAheadAndSpeedsCameraUp()
    {
        // Seven steps from River pass Grass, Road, Railway, Railway, River, River and reach the
        // last Railway, the end of the first chain of nine.
        Segment river = Track("River");
        Segment lastRailway = river.nextSegment.nextSegment.nextSegment.nextSegment.nextSegment.nextSegment.nextSegment;
        Do("start");
        // With the player moved to z 41.8, River, at z 10, is recycled: it goes to 90, ten past
        // the last Railway at 80, and is linked in after it.
        Player.myTransform.position = new Vector3(0, 0, 41.8f);
        Do("wait 1");
        Hop("swipe right");

        Assert.Equal(90, river.transform.position.z, 3);
        Assert.Same(lastRailway, river.previousSegment);
        Assert.Same(river, lastRailway.nextSegment);
        // At 90, River lies more than 40 ahead of the player near z 44 and stays hidden, while the
        // last Railway at 80 is within range and shown.
        Assert.False(river.gameObject.activeSelf);
        Assert.True(lastRailway.gameObject.activeSelf);
        // The camera's base speed after the recycle is checked to four places.
        Assert.Equal(1.005f, Camera_Controller.instance.originalMovementSpeed, 4);
        Assert.True(Camera_Controller.instance.movementSpeed > 1.1f);
    }

    [Fact]
    public void Traffic_LanesSendPropsAcrossAndBringThemBack()
    {
        Segment road = Track("Road");
        // Moving waits until one of the road's props is active; five frames later its x must have
        // changed with the sign of its movement direction.
        SegmentProp car = Moving(road);
        Lane lane = road.lanes.First(l => l.laneProps.Contains(car));
        float x = car.transform.position.x;
        Do("wait 5");
        Assert.Equal(car.movementDirection.x > 0, car.transform.position.x > x);

        // A prop that drives off is hidden and listed in its lane's passedSegments; when it
        // returns it leaves that list and starts within 3 of its lane's start x.
        Until(() => !car.gameObject.activeSelf);
        Assert.Contains(car, lane.passedSegments);
        Until(() => car.gameObject.activeSelf);
        Assert.DoesNotContain(car, lane.passedSegments);
        Assert.True(Mathf.Abs(car.transform.position.x - car.startLaneX) < 3);
    }

    [Fact]
    public void Traffic_TrainWarnsBeforeItComesBack()
    {
        Segment railway = Track("Railway");
        SegmentProp train = railway.propsObjects[0];
        AudioSource sign = railway.warnSign.GetComponent<AudioSource>();
        // With the timer at 1.5 the sign is silent after 2 frames and playing 10 frames later;
        // once the timer is above 2 again, the train stands at its lane's start x and the sign
        // stops within a frame.
        train.nextSpawnTimer = 1.5f;
        Do("wait 2");
        Assert.False(sign.isPlaying);
        Do("wait 10");
        Assert.True(sign.isPlaying);
        Until(() => train.nextSpawnTimer > 2);
        Assert.Equal(train.startLaneX, train.transform.position.x, 3);
        Do("wait 1");
        Assert.False(sign.isPlaying);
    }

    [Fact]
    public void Death_CarFlattensThePlayerAndEndsTheRun()
    {
        Do("start");
        SegmentProp car = Moving(Track("Road"));
        // Standing where the car is makes the hit land within one frame.
        Player.myTransform.position = car.transform.position;
        Do("wait 1");

        Assert.True(Player.dead);
        Assert.Equal(PlayerController.DeathType.Car, Player.deathType);
        // A car flattens the body to a y scale of 0.1.
        Assert.Equal(0.1f, Player.myTransform.localScale.y, 3);
        Assert.True(Game.gameOverScreen.gameObject.activeSelf);
        Assert.False(Player.canInput);
    }

    [Fact]
    public void Death_TooSlowEndsWhenTheEagleHasTheBody()
    {
        Do("start");
        // A player who never hops dies of TooSlow, but the game over screen waits until the eagle
        // holds the body.
        Until(() => Player.dead);
        Assert.Equal(PlayerController.DeathType.TooSlow, Player.deathType);
        Assert.False(Game.gameOverScreen.gameObject.activeSelf);

        // By the time the screen shows, the player's transform hangs under the eagle's and the
        // camera has stopped.
        Until(() => Game.gameOverScreen.gameObject.activeSelf);
        Assert.Same(Game.eagle.transform, Player.myTransform.parent);
        Assert.False(Camera_Controller.instance.moveCamera);
    }

    [Fact]
    public void GameOver_ShowsScoreAndKeepsBestForTheSign()
    {
        Do("start");
        // Two taps give a score of 1, which is also the best, as the fresh preferences hold none.
        Hop("tap");
        Hop("tap");
        Until(() => Game.gameOverVar);
        Assert.Equal("1", Game.ScoreGO.text);
        Assert.Equal("1", Game.BestScoreGO.text);
        float signZ = Game.highScoreMesh.transform.localPosition.z;

        // After the restart the sign carries that best score and sits 2 further along z.
        Do("restart");

        Assert.StartsWith("BEST SCORE: 1  ||", Game.highScoreMesh.text);
        Assert.Equal(signZ + 2, Game.highScoreMesh.transform.localPosition.z, 3);
        Assert.Equal("0000", Game.scoreTest.text);
    }

    [Fact]
    public void Brains_PickUpCountsWithTheMultiplierUntilItRunsOut()
    {
        Do("start");
        // Two brains half a unit apart on the row at z 2 are both taken by the one hop onto it, so
        // the count reads 0002.
        SegmentProp brain = Place(1, 0, 2), beside = Place(1, 0.5f, 2);
        Hop("tap");
        Assert.Equal("0002", Game.brainText.text);
        Assert.False(brain.gameObject.activeSelf);
        Assert.False(beside.gameObject.activeSelf);

        // With the multiplier on, the next brain counts 3, taking 0002 to 0005; thirty frames
        // later the multiplier is back at 1.
        Items_Manager.instance.ActivateBrainMultipler(1, 3);
        Place(1, 0, 4);
        Hop("tap");
        Assert.Equal("0005", Game.brainText.text);
        Do("wait 30");
        Assert.Equal(1, Items_Manager.instance.currentBrainMultipler);
    }

    [Fact]
    public void Pause_FreezesTimeAndResumesAfterCountdown()
    {
        // Pausing sets timeScale to 0, so the camera does not move over the thirty frames that
        // follow.
        Do("start", "pause");
        Assert.True(Game.pauseWindow.gameObject.activeSelf);
        Assert.Same(Game.play, Game.pauseButton.sprite);
        Assert.Equal(0, Time.timeScale);
        float cameraZ = Camera_Controller.instance.transform.position.z;
        Do("wait 30");
        Assert.Equal(cameraZ, Camera_Controller.instance.transform.position.z);

        // Unpausing starts a countdown shown as 2; timeScale is still 0 after 80 frames and back
        // at 1 by 90, when the window closes and the pause sprite returns.
        Do("pause");
        Assert.Equal("2", Game.pauseTimerText.text);
        Do("wait 80");
        Assert.Equal(0, Time.timeScale);
        Do("wait 10");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.pauseWindow.gameObject.activeSelf);
        Assert.Same(Game.pause, Game.pauseButton.sprite);
    }

    [Fact]
    public void Restart_ReloadsTheSceneWithAnAdEveryFewTimes()
    {
        Game_Manager first = Game;
        Do("start", "tap", "wait 16", "restart");
        Assert.NotSame(first, Game);
        Assert.Equal("0000", Game.scoreTest.text);
        // Assert.True on a GameObject uses its implicit bool, so this checks the sign exists in
        // the rebuilt scene.
        Assert.True(Game.highScoreMesh.gameObject);

        // Seven more restarts make eight in all with the one above.
        for (int i = 1; i < 8; i++)
        {
            Do("restart");
        }
        // One ad in every one to four restarts: with this seed, three in eight.
        Assert.InRange(Advertisement.shown, 2, 4);
    }

    [Fact]
    public void Share_WritesOneScreenshotAndSendsIt()
    {
        // An older png and a text file are put in the data folder first: afterwards the only png
        // left is the one named under CaptureImageName, beginning with the PNG signature, and the
        // text file is kept.
        File.WriteAllBytes(Path.Combine(dataPath, "older.png"), new byte[] { 1 });
        File.WriteAllText(Path.Combine(dataPath, "notes.txt"), "kept");
        Do("share");

        string name = PlayerPrefs.GetString("CaptureImageName");
        string[] pngs = Directory.GetFiles(dataPath, "*.png");
        Assert.Equal(new[] { Path.Combine(dataPath, name) }, pngs);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(pngs[0]).Take(4));
        Assert.True(File.Exists(Path.Combine(dataPath, "notes.txt")));
        Assert.True(Game.gameOverScreen.gameObject.activeSelf);
        Assert.False(Game.shareWindow.activeSelf);
        Assert.True(Game.shopButton.gameObject.activeSelf);
        // The screenshot's path reaches the activity the stub recorded as a file URI.
        Assert.Contains("parse(file://" + pngs[0] + ")", AndroidJavaObject.startedActivity.ToString());
    }

    [Fact]
    public void Ad_ButtonAtGameOverShowsAnAd()
    {
        // The ad button is hidden until the run is over, and one press shows exactly one ad.
        Assert.False(Game.UnityADObj.activeSelf);
        Do("start");
        Until(() => Game.gameOverVar);
        Assert.True(Game.UnityADObj.activeSelf);
        Do("ad");
        Assert.Equal(1, Advertisement.shown);
    }

    [Fact]
    public void Shop_ListsCharactersAndPacksWithBrainsHeld()
    {
        // UpdateBrain(3) on fresh preferences makes the shop show 0003; the listing puts the two
        // characters before the two brain packs.
        Game.UpdateBrain(3);
        Do("shop");
        Assert.True(Shop_Manager.instance.storeWindow.activeSelf);
        Assert.Equal("0003", Shop_Manager.instance.standardBrainsCount.text);
        Assert.Equal(new[] { "ZombieBride", "ZombieCat", "100 Brains", "50 Brains" }, Program.Listed().Select(i => i.itemName));
        Item bride = Program.Listed().First();
        Assert.Equal("$0.99", bride.priceText.text);
        Assert.Same(CharachterSelectionCamera.instance.characters["ZombieBride(Clone)"].characterIcon, bride.itemImage.sprite);

        // Buying an unpurchased character raises no notice and changes nothing: after the restart
        // the classic character still plays.
        Do("buy ZombieBride");
        Assert.False(Shop_Manager.instance.notificationText.gameObject.activeSelf);
        Do("restart");
        Assert.Equal("ZombieClassic(Clone)", Player.name);

        Do("shop", "close");
        Assert.False(Shop_Manager.instance.storeWindow.activeSelf);
    }

    [Fact]
    public void Shop_PurchasedCharacterIsChosenAndPlayedAfterRestart()
    {
        // Completing the purchase of the product with id bride reports ZombieBride as bought; the
        // buy command then makes the bride the player and saves her as the chosen character.
        Do("shop");
        UnityPurchasing.CompletePurchase("bride");
        Assert.Equal("ZombieBride Purchased!", Shop_Manager.instance.notificationText.GetComponent<Text>().text);

        Do("buy ZombieBride");
        Assert.Equal("ZombieBride(Clone)", Player.name);
        Assert.Equal("ZombieBride", PlayerPrefs.GetString("SelectedCharacter"));
    }

    [Fact]
    public void Decorations_MoveOnTheirOwn()
    {
        // Within five frames of opening the shop the prison light's color changes and the shop
        // mouse has moved off x 0.
        Image light = UnityEngine.Object.FindObjectOfType<PrisonLight>().lightImage;
        Color before = light.color;
        Do("shop", "wait 5");
        Assert.NotEqual(before, light.color);
        Assert.NotEqual(0, UnityEngine.Object.FindObjectOfType<ShopMouse>().transform.localPosition.x);

        // The brain model, the placed prop's first child, must bob above 0.1.
        Transform brain = Place(1, 4, 4).transform.GetChild(0);
        Until(() => brain.localPosition.y > 0.1f);

        // A notice given 1 as its time is still up after 20 frames and gone by 32.
        NotificationText note = Shop_Manager.instance.notificationText;
        note.ShowNotification("Hello", 1, NotificationText.MessageType.Info);
        Do("wait 20");
        Assert.True(note.gameObject.activeSelf);
        Do("wait 12");
        Assert.False(note.gameObject.activeSelf);

        // A shake of 30 and 1 must push the view more than 2 from rest, a squared distance above
        // 4.
        Transform view = Camera_Controller.instance.cameraT.transform;
        Vector3 rest = view.localPosition;
        Camera_Controller.instance.Shake(30, 1);
        Until(() => (view.localPosition - rest).sqrMagnitude > 4);
    }

    [Fact]
    public void Quit_EndsTheGame()
    {
        Do("quit");
        Assert.True(Engine.quitting);
    }
}

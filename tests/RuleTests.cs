/*
 * Checks the branches the jobs rest on: the saved character and its fallback, blocked and edge
 * hops, grid placement, a lane holding a faster prop back, each kind of death and a repeated kill,
 * keeping the best score, and the shop's guards and restore. Each test sets state directly, such
 * as positions, speeds, timers or preferences, then runs commands and frames and reads the
 * outcome.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData("Z", "ZombieClassic(Clone)")]
    [InlineData("ZombieCat", "ZombieCat(Clone)")]
    public void Launch_PlaysTheSavedCharacterOrTheDefaultForOneLetter(string saved, string played)
    {
        // A one-letter saved name falls back to the classic character, a full name plays that one,
        // and in both cases exactly one character of the selection is active.
        PlayerPrefs.SetString("SelectedCharacter", saved);
        Do("restart");
        Assert.Equal(played, Player.name);
        Assert.Equal(1, CharachterSelectionCamera.instance.characters.Values.Count(c => c.gameObject.activeSelf));
    }

    [Fact]
    public void Hop_StaysPutAtABlockedCellAndAtTheEdge()
    {
        Do("start");
        Hop("tap");
        // Four swipes right from x 0 reach 8, the edge.
        for (int i = 0; i < 4; i++)
        {
            Hop("swipe right");
        }
        AssertAt(8, 1.8f);

        // A tree at 7.9, 4.1 blocks the cell ahead once the start segment's grid is rebuilt, so
        // the tap leaves the player at z 1.8.
        Place(0, 7.9f, 4.1f);
        UnityEngine.Object.FindObjectOfType<Segment>().CreateGrid();
        Hop("tap");
        AssertAt(8, 1.8f);

        // At the edge a swipe right changes nothing: no squash, no camera move and no death.
        float cameraX = Camera_Controller.instance.transform.position.x;
        Hop("swipe right");
        AssertAt(8, 1.8f);
        Assert.Equal(1, Player.myTransform.localScale.y);
        Assert.Equal(cameraX, Camera_Controller.instance.transform.position.x);
        Assert.False(Player.dead);
    }

    [Fact]
    public void Hop_GridCellsLieOnTheSegmentWhereverItStands()
    {
        Segment grass = Track("Grass");
        // Grass is moved 4 to the right with bounds 26 wide: its outer nodes lie at 4 - 12 and 4 +
        // 12, the last one 4 behind the segment's centre in z, and its first point at 4 - 12.1.
        grass.transform.position += new Vector3(4, 0, 0);
        grass.mRenderer.localBounds = new Bounds(Vector3.zero, new Vector3(26, 1, 9.99999f));
        grass.CreateGrid();

        Node first = grass.endXNode(0), last = grass.startXNode(12);
        Assert.Equal(4 - 12, first.worldPosition.x, 3);
        Assert.Equal(4 + 12, last.worldPosition.x, 3);
        Assert.Equal(grass.transform.position.z - 4, last.worldPosition.z, 3);
        Assert.Equal(4 - 12.1f, grass.allSegmentPoints()[0].x, 3);
    }

    [Fact]
    public void Traffic_SlowerPropHoldsAFasterOneBehindIt()
    {
        Segment road = Track("Road");
        Lane lane = road.lanes.First(l => l.laneProps.Count >= 2);
        // Every prop of the lane is hidden and dropped from passedSegments, so only the two set up
        // below move.
        foreach (SegmentProp p in lane.laneProps)
        {
            p.gameObject.SetActive(false);
            lane.passedSegments.Remove(p);
        }
        // The slow prop's x direction, ahead, gives the sign of behind: the fast one starts 2.5
        // behind at speed 8 against 1, must drop to 1 while still more than 1.6 back, and the slow
        // one keeps 1.
        SegmentProp slow = lane.laneProps[0], fast = lane.laneProps[1];
        float ahead = slow.movementDirection.x;
        slow.gameObject.SetActive(true);
        fast.gameObject.SetActive(true);
        slow.transform.position = new Vector3(0, 0, slow.transform.position.z);
        fast.transform.position = new Vector3(-2.5f * ahead, 0, slow.transform.position.z);
        slow.movementSpeed = 1;
        fast.movementSpeed = 8;

        Until(() => fast.movementSpeed == 1);
        Assert.True((slow.transform.position.x - fast.transform.position.x) * ahead > 1.6f);
        Assert.Equal(1, slow.movementSpeed);
    }

    [Fact]
    public void Death_TrainCarriesTheBodyAlong()
    {
        // Standing where the train is kills by Train, hangs the body under it, squeezes its x
        // scale to 0.4 and ends the run within the frame.
        Do("start");
        SegmentProp train = Track("Railway").propsObjects[0];
        Player.myTransform.position = train.transform.position;
        Do("wait 1");

        Assert.Equal(PlayerController.DeathType.Train, Player.deathType);
        Assert.Same(train.transform, Player.myTransform.parent);
        Assert.Equal(0.4f, Player.myTransform.localScale.x, 3);
        Assert.True(Game.gameOverVar);
    }

    [Fact]
    public void Death_HopIntoWaterDrowns()
    {
        Do("start");
        // Two taps take the player to z 3.8, so the third lands at 5.8, in the river row whose
        // logs lie near 6.1; with those logs hidden, the body sinks to y -100.
        Hop("tap");
        Hop("tap");
        foreach (SegmentProp log in Track("River").propsObjects.Where(p => Mathf.Abs(p.transform.position.z - 6.1f) < 0.5f))
        {
            log.gameObject.SetActive(false);
        }
        Hop("tap");

        Assert.Equal(PlayerController.DeathType.Water, Player.deathType);
        Assert.Equal(-100, At.y);
        Assert.True(Game.gameOverScreen.gameObject.activeSelf);
    }

    [Fact]
    public void Death_CarriedOffOnALogPastTheSide()
    {
        Do("start");
        Hop("tap");
        Hop("tap");
        // One active log of that row is kept and the others hidden, and it is put at x 0 where the
        // player lands.
        SegmentProp[] logs = Track("River").propsObjects.Where(p => Mathf.Abs(p.transform.position.z - 6.1f) < 0.5f).ToArray();
        Until(() => logs.Any(p => p.gameObject.activeSelf));
        SegmentProp log = logs.First(p => p.gameObject.activeSelf);
        foreach (SegmentProp other in logs)
        {
            other.gameObject.SetActive(other == log);
        }
        // Riding it, the player hangs under the log; when the player dies the log is hidden, the
        // player is off the platform and sits at local y -100.
        log.transform.position = new Vector3(0, 0, 6.1f);
        log.skipTime = 1;
        Hop("tap");
        Assert.Same(log.transform, Player.myTransform.parent);

        Until(() => Player.dead);
        Assert.False(log.gameObject.activeSelf);
        Assert.Equal(PlayerController.DeathType.Water, Player.deathType);
        Assert.False(Player.onPlatform);
        Assert.Equal(-100, Player.myTransform.localPosition.y);
        Assert.True(Game.gameOverScreen.gameObject.activeSelf);
    }

    [Fact]
    public void Death_ASecondKillChangesNothing()
    {
        Do("start");
        // The second Kill, of another type and with a parent, is ignored: the car's 0.1 scale
        // stays and no parent is set.
        Player.Kill(PlayerController.DeathType.Car);
        Player.Kill(PlayerController.DeathType.Train, Game.eagle);

        Assert.Equal(PlayerController.DeathType.Car, Player.deathType);
        Assert.Equal(new Vector3(1, 0.1f, 1), Player.myTransform.localScale);
        Assert.Null(Player.myTransform.parent);
    }

    [Fact]
    public void GameOver_ALowerScoreKeepsTheBest()
    {
        // A saved best of 5 shows on the sign after the restart, and a run scoring 1 leaves it at
        // 5 both on screen and in the preferences.
        PlayerPrefs.SetInt("BestScore", 5);
        Do("restart", "start");
        Assert.StartsWith("BEST SCORE: 5  ||", Game.highScoreMesh.text);
        Hop("tap");
        Hop("tap");
        Until(() => Game.gameOverVar);

        Assert.Equal("1", Game.ScoreGO.text);
        Assert.Equal("5", Game.BestScoreGO.text);
        Assert.Equal(5, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void Shop_StaysShutDuringARun()
    {
        // Opening the shop during a run leaves its window shut.
        Do("start", "shop");
        Assert.False(Shop_Manager.instance.storeWindow.activeSelf);
    }

    [Fact]
    public void Shop_UnavailableCharacterSendsThePlayerToThePacks()
    {
        Do("shop");
        // A character marked unavailable turns the buy into a red notice and swaps the characters
        // list for the packs list.
        Program.Listed().First().item.availableToPurchase = false;
        Do("buy ZombieBride");

        Text note = Shop_Manager.instance.notificationText.GetComponent<Text>();
        Assert.Equal("Not enough brains!", note.text);
        Assert.Equal(Color.red, note.color);
        Assert.False(Shop_Manager.instance.charactersListingWindow.activeSelf);
        Assert.True(Shop_Manager.instance.itemsListingWindow.activeSelf);
    }

    [Fact]
    public void Shop_BuyIgnoresAnUnknownProduct()
    {
        // An id that is not in the store gives no notice, even a frame later.
        Shop_Manager.instance.Buy("no.such.product");
        Do("wait 1");
        Assert.False(Shop_Manager.instance.notificationText.gameObject.activeSelf);
    }

    [Fact]
    public void Shop_RestoreHandsPurchasesBackOnAppleOnly()
    {
        // After the 50-brain purchase its notice is gone within 40 frames, and restore on the
        // default Linux platform shows nothing.
        Do("shop");
        UnityPurchasing.CompletePurchase("gold.50");
        GameObject note = Shop_Manager.instance.notificationText.gameObject;
        Do("wait 40", "restore");
        Assert.False(note.activeSelf);

        // On iPhone, restore brings the 50 Brains notice back.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Do("restore");
        Assert.True(note.activeSelf);
        Assert.Equal("50 Brains Purchased!", note.GetComponent<Text>().text);
    }
}

/*
 * Tests whole features of the game end to end, mostly one feature per test. Each drives Game.Run
 * with command strings or the shared play script, then inspects scene objects, components and
 * PlayerPrefs. Several tests pause and resume, or call Host.Reset and Game.Start, to check what
 * survives through saved prefs and what is rebuilt. Other tests write PlayerPrefs directly to
 * reach states such as little remaining time, another spawn point or a raised kill count without
 * playing up to them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One short test a job of the game, started as the example starts it.
public class JobTests : GameTest {
    [Fact]
    public void MainMenu_ResumeAndDeleteShowOnlyForASavedGame_ResumeOutlivesAQuit() {
        Assert.Equal("menu: NewGame", Game.Status());
        Assert.StartsWith("no ResumeGame", Run("ResumeGame"));
        Assert.StartsWith("Level1 | time 5:00", Run("NewGame"));
        // After one second of play, pausing leads back to a menu that now offers ResumeGame and
        // DeleteSavedData.
        Assert.Equal("menu: NewGame ResumeGame DeleteSavedData", Run("1", "0.02 Pause=1"));
        // Saving, resetting the host and starting again stands in for quitting the app; the
        // resumed clock reads 4:59, one second below the 5:00 a new game starts with.
        PlayerPrefs.Save();
        Host.Reset();
        Game.Start();
        Assert.StartsWith("Level1 | time 4:59", Run("ResumeGame"));
        Assert.Equal("menu: NewGame", Run("0.02 Pause=1", "DeleteSavedData"));
        Assert.False(PlayerPrefs.HasKey(Constants.GetString(Constants.PlayerStats.CanResume)));
    }

    [Fact]
    public void Owl_WalksFlapsTwiceBeforeLanding_WallsStopIt_StartsAtTheSavedSpawnPoint() {
        Run("NewGame", "0.5", "1 Horizontal=1");
        Assert.Equal(5, Owl.transform.position.x, 0);
        Assert.Equal(0.78, Owl.transform.position.y, 1);
        int flaps = 0;
        float vy = 0;
        // A flap shows as vertical velocity rising by more than 1 between two 0.1 s steps. After
        // the first 30 steps exactly two flaps are expected; by step 40 there must be more.
        for (int i = 0; i < 40; i++) {
            Run("0.1 Jump=1");
            if (Owl.GetComponent<Rigidbody2D>().velocity.y > vy + 1) flaps++;
            vy = Owl.GetComponent<Rigidbody2D>().velocity.y;
            if (i == 29) Assert.Equal(2, flaps);
        }
        Assert.True(flaps > 2);
        // Four more seconds of walking right should leave the owl stopped at x 10.25.
        Run("4 Horizontal=1");
        Assert.Equal(10.25, Owl.transform.position.x, 1);

        // Writing the spawn point and an orientation of -1, then resuming, should place the owl at
        // x -3.5 facing left.
        PlayerPrefs.SetString(Constants.GetString(Constants.PlayerStats.SpawnPoint), "A2");
        PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Orientation), -1);
        Run("0.02 Pause=1", "ResumeGame");
        Assert.Equal(-3.5, Owl.transform.position.x, 1);
        Assert.False(Owl.GetComponent<Animator>().GetBool("FacingRight"));
    }

    [Fact]
    public void Traps_ActionPicksUpLyingTraps_HammockHangsAtPosts_TubeAndBoxLieUnderTheOwl() {
        PlayUntil("Back to the hammock posts");
        // The script up to this note leaves one trap of each kind collected and the lying hammock
        // gone.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Stats.nHammocks, Stats.nTubes, Stats.nBoxes });
        Assert.Null(GameObject.Find("HammockLying"));
        Transform controls = Find<CanvasGroup>().transform;
        Assert.Equal(Color.white, controls.Find("Hammock_btn").GetComponent<Image>().color);

        // Standing at the posts parents the bouncing arrow under Posts and sets the popup sprite
        // to keyZ.
        Run("2.2 Horizontal=1", "0.6");
        GameObject arrow = Owl.GetComponent<TrapLaying>().bouncingArrow;
        Assert.True(arrow.activeSelf && arrow.transform.parent.name == "Posts" && GameObject.Find("PostsArrow") != null);
        PlayerControlPopup popup = Owl.GetComponentInChildren<PlayerControlPopup>();
        Assert.Equal(popup.keyZ, popup.GetComponent<SpriteRenderer>().sprite);
        // Laying hangs a hammock clone under Posts, and the button greys because no hammock is
        // left.
        Run("0.1 LayHammockTrap=1");
        Assert.NotNull(GameObject.Find("Posts").transform.Find("Hammock(Clone)"));
        Assert.Equal(Color.gray, controls.Find("Hammock_btn").GetComponent<Image>().color);
        // Picking it up again hides the key and shows Z at once; both fades end.
        Run("0.6", "0.02 Action=1", "1");
        // The colour is set by hand and checked 0.1 s later: if a fade were still running, it
        // would have overwritten the red.
        popup.GetComponent<SpriteRenderer>().color = Color.red;
        Run("0.1");
        Assert.Equal(Color.red, popup.GetComponent<SpriteRenderer>().color);
        Stats.nHammocks = 2; // a full post takes no second hammock
        // With the count forced to 2, the first lay uses one hammock; the second is refused, so
        // one remains.
        Run("0.1 LayHammockTrap=1", "0.6", "0.1 LayHammockTrap=1");
        Assert.Equal(1, Stats.nHammocks);

        Run("1 Horizontal=1", "0.6", "0.02 LayTubeTrap=1", "0.6", "0.02 LayBoxTrap=1", "0.1");
        // Both traps are expected exactly under the owl at ground height y 0.
        Vector3 under = new Vector3(Owl.transform.position.x, 0);
        Assert.True(GameObject.Find("Tube(Clone)").transform.position == under && GameObject.Find("Box(Clone)").transform.position == under);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Stats.nHammocks, Stats.nTubes, Stats.nBoxes });
    }

    [Fact]
    public void Ferrets_WalkWaitAndTurnBack_ClimbAndLoop() {
        Run("NewGame");
        FerretController a = Ferret("FerretA"), b = Ferret("FerretB");
        // aMax starts at -20 and aMin at 0, so ferret A's samples, which stay left of 0, replace
        // them at once.
        float aMin = 0, aMax = -20, bTop = 0;
        bool waited = false, looped = false;
        for (int i = 0; i < 100; i++) {
            Run("0.1");
            aMin = Mathf.Min(aMin, a.transform.position.x);
            aMax = Mathf.Max(aMax, a.transform.position.x);
            waited |= a.mindState == FerretController.MindState.Waiting;
            bTop = Mathf.Max(bTop, b.transform.position.y);
            // Looped means ferret B rose above y 2.5 and was later seen left of x 4.2.
            looped |= bTop > 2.5f && b.transform.position.x < 4.2f;
        }
        Assert.InRange(aMin, -8.2f, -7.8f);
        Assert.InRange(aMax, -4.6f, -4.3f);
        Assert.True(waited && looped);
    }

    [Fact]
    public void Ferret_HidesAtItsSafeNodeAndRecovers_AfterMaxScaresLeavesTheLevelForGood() {
        // Walking left toward ferret A scares it; flying back right leaves it hiding between x -9
        // and -8, and after four more seconds it is neither hiding nor scared.
        Run("NewGame", "2.5", "0.7 Horizontal=-1");
        FerretController a = Ferret("FerretA");
        Assert.Equal(FerretController.MindState.Scared, a.mindState);
        Run("0.5", "1.4 Horizontal=1");
        Assert.Equal(FerretController.MindState.Hiding, a.mindState);
        Assert.InRange(a.transform.position.x, -9, -8);
        Run("4");
        Assert.DoesNotContain(a.mindState, new[] { FerretController.MindState.Hiding, FerretController.MindState.Scared });
        Assert.Equal(3, a.maxScares);

        Run("0.02 Pause=1");
        // Playing the script to the map note makes FerretC leave for good: it is listed in the
        // Scared world string, and MaxToCatch and the map's red figure both drop to 3. Resuming
        // must not bring it back.
        PlayUntil("Look at the map");
        Assert.Null(GameObject.Find("FerretC"));
        Assert.Equal("FerretC;", PlayerPrefs.GetString(Constants.GetString(Constants.WorldStats.Scared, 1)));
        Assert.Equal(3, Pref(Constants.WorldStats.MaxToCatch));
        Assert.Contains("/<color=#AA1111A8>3", Text(Find<MapElement>().transform.Find("ferretsCaught").gameObject));
        Run("0.02 Pause=1", "ResumeGame");
        Assert.Null(GameObject.Find("FerretC"));

        // FerretB, on its way back to node 0 of its loop, meets the owl: it runs back along the loop.
        Run("0.02 Pause=1", "NewGame", "3.2", "0.6 Horizontal=1");
        FerretController b = Ferret("FerretB");
        // The loop gives ferret B at most 2 s (100 steps of 0.02) to notice the owl.
        for (int i = 0; i < 100 && !b.IsScared(); i++) Run("0.02");
        Assert.Equal(b.path.Length - 1, b.curNode);
    }

    [Fact]
    public void Hammock_HoldsAFerret_TheOwlCollectsIt_TheFerretNeverComesBack() {
        // By this note FerretA is gone into the hammock at the posts while FerretB remains, and
        // nothing is counted as caught yet.
        string status = PlayUntil("FerretA sleeps");
        Assert.False(Ferret("FerretB") == null || GameObject.Find("FerretA") != null);
        Assert.True(GameObject.Find("Posts").GetComponentInChildren<HammockTrap>().tripped);
        Assert.Contains("caught 0", status);
        // Continuing from that note to "Lay the tube" collects the ferret, which returns the
        // hammock and sets Score and Caught to 1.
        Assert.Contains("caught 1", PlayUntil("Lay the tube", "FerretA sleeps"));
        Assert.Equal(1, Stats.nHammocks);
        Assert.Equal(1, Pref(Constants.PlayerStats.Score));
        Assert.Equal(1, Pref(Constants.WorldStats.Caught));
        Run("0.02 Pause=1", "ResumeGame");
        Assert.Null(GameObject.Find("FerretA"));
        Assert.Contains("caught 1", Game.Status());
    }

    [Fact]
    public void Hud_CountsDown_AlarmsAndPulsesUnderAMinute_FadesTheControlsAfter18Seconds() {
        Assert.Contains("time 4:59", Run("NewGame", "1"));
        CanvasGroup controls = Find<CanvasGroup>();
        // At 17.5 s the controls are still nearly opaque; at 24.5 s they have faded almost fully.
        Run("16.5");
        Assert.InRange(controls.alpha, 0.95f, 1);
        Run("7");
        Assert.InRange(controls.alpha, 0, 0.05f);

        Run("0.02 Pause=1");
        // With 61 s stored, resuming shows 1:01 and the alarm is silent; 1.6 s later 59.4 s
        // remain, displayed as 0:59, and the alarm plays with the countdown no longer white.
        PlayerPrefs.SetFloat("RemainingTime", 61);
        Assert.Contains("time 1:01", Run("ResumeGame"));
        PlayerStatsUI ui = Find<PlayerStatsUI>();
        Assert.False(ui.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("time 0:59", Run("1.6"));
        Assert.True(ui.GetComponent<AudioSource>().isPlaying);
        Assert.NotEqual(Color.white, ui.txtCountDownParent.GetComponent<Text>().color);
    }

    [Fact]
    public void Map_ShowMapTurnsInTheVisitedLevel_ItsTilePulsesWithTheOwlsMarker() {
        Run("NewGame", "1");
        MapElement tile = Find<MapElement>();
        // The tile rests turned 90 degrees about y; holding ShowMap turns it to 0, and 0.5 s after
        // release it is back at 90.
        Assert.Equal(90, tile.transform.rotation.eulerAngles.y, 0);
        Run("1 ShowMap=1 Horizontal=1");
        Assert.Equal(0, tile.transform.rotation.eulerAngles.y, 0);
        Assert.Equal("<color=#2869EAA8>0</color>/<color=#2869EAA8>4</color>", Text(tile.transform.Find("ferretsCaught").gameObject));
        // The marker's x is the owl's x scaled by 0.5 / 7.5; for example an owl at x 3 puts the
        // marker at 0.2.
        Assert.Equal(Owl.transform.position.x / 7.5f * 0.5f, tile.transform.Find("player_mapicon").GetComponent<RectTransform>().anchoredPosition.x, 2);
        Assert.NotEqual(Color.white, tile.transform.Find("Border").GetComponent<Image>().color);
        Run("0.5");
        Assert.Equal(90, tile.transform.rotation.eulerAngles.y, 0);
    }

    [Fact]
    public void Goat_LaserFindsTheOwlTracksAndHurtsIt_ItsKillsGiveItHornsAndTrophies() {
        Run("NewGame", "2.2 Horizontal=1", "0.5 Jump=1 Horizontal=1", "0.3 Horizontal=1");
        LineRenderer beam = Find<Goat>().GetComponentInChildren<LineRenderer>();
        // Up to 10 s (500 steps of 0.02) are allowed for the beam to switch on; its last point
        // must then lie within one unit of the owl.
        for (int i = 0; i < 500 && !beam.enabled; i++) Run("0.02");
        Assert.True(beam.enabled);
        Assert.True((beam.positions.Last() - Owl.transform.position).magnitude < 1);
        Run("0.1");
        Assert.True(Owl.GetComponent<PlayerMovement>().SmokeFX.emissionRate > 0);
        // The goat's kill count in Level1_Goat must reach 1 within 2 s, and then all ferrets
        // celebrate and four PresentThrower objects exist.
        for (int i = 0; i < 100 && PlayerPrefs.GetInt("Level1_Goat") == 0; i++) Run("0.02");
        Assert.Equal(1, PlayerPrefs.GetInt("Level1_Goat"));
        Assert.All(Object.FindObjectsOfType<FerretController>(), f => Assert.Equal(FerretController.MindState.Celebrating, f.mindState));
        Assert.Equal(4, Object.FindObjectsOfType<PresentThrower>().Length);

        Run("2.1");
        Assert.NotNull(GameObject.Find("Goat_trophies"));
        // After one kill this grandchild of the goat stays inactive; with Level1_Goat set to 5 and
        // the level resumed, it is active.
        Assert.False(GameObject.Find("Goat").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        PlayerPrefs.SetInt("Level1_Goat", 5);
        Run("0.02 Pause=1", "ResumeGame");
        Assert.True(GameObject.Find("Goat").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Death_OnTheSpikesTheOwlBreaksUp_TheLevelRestartsWithScoreAndFoundTrapsKept() {
        // Score is set to 1 before the owl walks left onto the spikes; the death must keep it.
        PlayUntil("Back to the hammock posts");
        PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Score), 1);
        Run("1 Horizontal=-1");
        Assert.NotNull(GameObject.Find("owl_debris_4"));
        // FoundTraps 7 has bits 1, 2 and 4 set, one per trap found so far.
        Assert.Equal(7, Pref(Constants.PlayerStats.FoundTraps));
        // Two seconds on, the level has restarted with the owl at (0, 0.8), a score of 1 and one
        // trap of each kind, and the found tube stays off the ground.
        Assert.Contains("caught 1 | owl (0.0, 0.8) | hammocks 1 tubes 1 boxes 1", Run("2"));
        Assert.Null(GameObject.Find("owl_debris_4"));
        Assert.Null(GameObject.Find("TubeLying"));
    }

    [Fact]
    public void TimeUp_TheEndingShowsLoseOrWin_ItsButtonGoesBackToTheMenu() {
        Run("NewGame", "0.02 Pause=1");
        // While paused, three seconds of play leave the remaining time unchanged.
        float left = GameManager.Instance.GetRemainingTime();
        Run("3");
        Assert.Equal(left, GameManager.Instance.GetRemainingTime());
        PlayerPrefs.SetFloat("RemainingTime", 1);
        // With one second stored, the game is still running at 0.8 s and shows the Lose ending by
        // 1.0 s; Load leads back to the menu.
        Run("ResumeGame", "0.8");
        Assert.Equal("ending: Lose", Run("0.2"));
        Assert.Equal("menu: NewGame ResumeGame DeleteSavedData", Run("Load"));
        // With the score at the win minimum, resuming goes straight to the Win ending.
        PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.Score), Constants.MinFerretsToWin);
        Assert.Equal("ending: Win", Run("ResumeGame"));
    }

    [Fact]
    public void Tutorial_FlashesItsPictureAndTextWhenTheOwlEnters_FadesAfterItsTimeout() {
        TutorialTrigger sign = null;
        // The owl walks left for 1.8 s, where the sign image is still clear; after 0.3 s more of
        // walking and 0.7 s of waiting, picture and text are visible, and 3.5 s later both have
        // faded below alpha 0.05.
        Run("NewGame", "1.8 Horizontal=-1");
        sign = Find<TutorialTrigger>();
        Assert.Equal(Color.clear, sign.helpImg.color);
        Run("0.3 Horizontal=-1", "0.7");
        Assert.True(sign.helpImg.color.a > 0 && sign.textContainer.color.a > 0);
        Assert.Equal("Walk beside a trap\nand press Action", sign.textContainer.text);
        Run("3.5");
        Assert.True(sign.helpImg.color.a < 0.05f && sign.textContainer.color.a < 0.05f);
    }

    [Fact]
    public void Scenery_BobsFliesTurnsAndHangsItsRopes() {
        Run("NewGame");
        Transform cloud = GameObject.Find("Cloud").transform, butterfly = GameObject.Find("Butterfly").transform;
        Vector3 from = butterfly.position;
        float turned = GameObject.Find("Sun").transform.eulerAngles.z;
        // After 1.5 s the sun has turned 75 degrees, the cloud sits between y 7.2 and 7.3, and the
        // butterfly has moved.
        Run("1.5");
        Assert.InRange(cloud.position.y, 7.2f, 7.3f);
        Assert.NotEqual(from, butterfly.position);
        Assert.Equal(turned + 75, GameObject.Find("Sun").transform.eulerAngles.z, 0);
        Vector3[] rope = GameObject.Find("Rope").GetComponent<LineRenderer>().positions;
        // The rope runs from (-13, 6) to (-10, 6) and its middle point sags below y 5.1; the vine
        // is a straight two-point line.
        Assert.True(rope[0] == new Vector3(-13, 6) && rope[4] == new Vector3(-10, 6) && rope[2].y < 5.1f);
        Assert.Equal(new[] { new Vector3(8, 7), new Vector3(9, 4) }, GameObject.Find("Vine").GetComponent<LineRenderer>().positions);
    }
}

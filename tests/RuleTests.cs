/*
 * Checks the single rules that the features rest on: how kills are counted, the FoundTraps bit
 * mask, HUD icon layout, map tile colours, and how each trap kind treats a ferret. Lay
 * instantiates one of the owl's TrapLaying prefabs at a chosen point, so a trap can be tested
 * without the owl laying it; index 1 yields a TubeTrap and index 2 a BoxTrap.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules that the jobs rest on.
public class RuleTests : GameTest {
    static GameObject Lay(int kind, float x, float y) {
        return (GameObject)Object.Instantiate(Owl.GetComponent<TrapLaying>().traps[kind], new Vector3(x, y), Quaternion.identity);
    }

    [Fact]
    public void KillPlayer_CountsOnceALife() {
        Run("NewGame", "0.5");
        // Two kills within one life count once; after the 2.1 s restart a third call counts again,
        // raising the total to 2.
        GameManager.Instance.KillPlayer(Find<Goat>().gameObject);
        GameManager.Instance.KillPlayer(Find<Goat>().gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1_Goat"));
        Run("2.1");
        GameManager.Instance.KillPlayer(Find<Goat>().gameObject);
        Assert.Equal(2, PlayerPrefs.GetInt("Level1_Goat"));
    }

    [Fact]
    public void FoundTraps_EachBitRemovesOnlyItsOwnLyingTrap() {
        Run("NewGame");
        // Each bit hides only its own lying trap: bit 1 the hammock, bit 2 the tube, bit 4 the
        // box. For example, with bit 2 only TubeLying is missing.
        foreach (int bit in new[] { 1, 2, 4 }) {
            Run("0.02 Pause=1");
            PlayerPrefs.SetInt(Constants.GetString(Constants.PlayerStats.FoundTraps), bit);
            Run("ResumeGame");
            bool[] lying = new[] { "HammockLying", "TubeLying", "BoxLying" }.Select(n => GameObject.Find(n) != null).ToArray();
            Assert.Equal(new[] { bit != 1, bit != 2, bit != 4 }, lying);
        }
    }

    [Fact]
    public void HudIcons_TakeTheirPlacesAsTrapsAreFound_GreyWhenNoneIsLeft() {
        Run("NewGame", "2.4 Horizontal=-1", "0.02 Action=1");
        Transform controls = Find<UnityEngine.UI.CanvasGroup>().transform;
        System.Func<string, float> x = n => controls.Find(n).GetComponent<RectTransform>().anchoredPosition.x;
        // With only the box found, its icon sits at x 17 and its button at 30, the background is
        // 100 wide, and the tube icon is clear.
        Assert.Equal(new[] { 17f, 30f, 100f }, new[] { x("Box"), x("Box_btn"), controls.Find("bg").GetComponent<RectTransform>().sizeDelta.x });
        Assert.Equal(Color.clear, controls.Find("Tube").GetComponent<UnityEngine.UI.Image>().color);
        Run("0.5 Horizontal=-1", "0.02 Action=1", "0.5 Horizontal=-1", "0.02 Action=1");
        // With all three traps found, the icons follow the order of finding at 17, 95 and 165,
        // each button sits just right of its icon, and the background widens to 300.
        Assert.Equal(new[] { 17f, 30f, 95f, 105f, 165f, 180f, 300f },
            new[] { x("Hammock"), x("Hammock_btn"), x("Box"), x("Box_btn"), x("Tube"), x("Tube_btn"), controls.Find("bg").GetComponent<RectTransform>().sizeDelta.x });
        // Laying the only box greys its button but leaves its icon white.
        Run("0.6", "0.02 LayBoxTrap=1");
        Assert.Equal(Color.gray, controls.Find("Box_btn").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Color.white, controls.Find("Box").GetComponent<UnityEngine.UI.Image>().color);
    }

    [Fact]
    public void MapTile_MaximumLoweredTurnsRed_AllCaughtTurnsGreen() {
        // The caught count of 3 is shown green because it equals the maximum, and that maximum
        // shows red because it has been lowered to 3.
        PlayUntil("Look at the map");
        Assert.Equal("<color=#11AA11A8>3</color>/<color=#AA1111A8>3</color>",
            Text(Find<MapElement>().transform.Find("ferretsCaught").gameObject));
    }

    [Fact]
    public void BoxTrap_LetsTheFerretGoAfterFiveSeconds_ThenHoldsNothingToCollect() {
        Run("NewGame");
        BoxTrap box = Lay(2, 3.5f, 0).GetComponent<BoxTrap>();
        FerretController b = Ferret("FerretB");
        // The box is laid in FerretB's path, and the loop allows up to 4 s for it to trip; the
        // ferret is then held inactive. At 4.9 s it is still held; by 5.1 s it is free and the box
        // is broken.
        for (int i = 0; i < 200 && !box.tripped; i++) Run("0.02");
        Assert.False(b.gameObject.activeSelf);
        Run("4.9");
        Assert.False(b.gameObject.activeSelf || box.broken);
        Run("0.2");
        Assert.True(b.gameObject.activeSelf && box.broken);
        // Walking over the broken box adds no score.
        Run("0.7 Horizontal=1", "0.5");
        Assert.Equal(0, Stats.getScore());
        box.Collect(); // it let its ferret go, so it has none to hand in
        Assert.Equal(0, Pref(Constants.WorldStats.Caught));
    }

    [Fact]
    public void TubeTrap_PassesOneFerretThroughToItsOtherEnd_HoldsTwo() {
        Run("NewGame");
        TubeTrap tube = Lay(1, -6, 0).GetComponent<TubeTrap>();
        FerretController a = Ferret("FerretA"), b = Ferret("FerretB"), d = Ferret("FerretD");
        bool inside = false;
        // The loop ends once ferret A has been seen inactive inside the tube and has come out
        // again; it must come out at x -7.5 without tripping the tube or being caught.
        for (int i = 0; i < 100 && !(inside && a.gameObject.activeSelf); i++) {
            Run("0.02");
            inside |= !a.gameObject.activeSelf;
        }
        Assert.Equal(-7.5, a.transform.position.x, 1);
        Assert.False(tube.tripped || tube.caught > 0);

        Object.Destroy(tube.gameObject);
        // The owl picks up the traps, lays the tube in the path of ferrets B and D, and walks
        // away; the tube must then hold both of them.
        Run("2.4 Horizontal=-1", "0.02 Action=1", "0.5 Horizontal=-1", "0.02 Action=1", "3.7 Horizontal=1", "0.5", "0.02 LayTubeTrap=1", "0.9 Horizontal=-1");
        tube = Find<TubeTrap>();
        for (int i = 0; i < 300 && !tube.tripped; i++) Run("0.02");
        Run("1");
        Assert.True(tube.tripped && tube.caught == 2 && !b.gameObject.activeSelf && !d.gameObject.activeSelf);
        // Walking over the full tube collects both ferrets and returns the tube to the owl.
        string status = Run("1 Horizontal=1");
        Assert.True(status.Contains("caught 2") && status.Contains("tubes 1"), status);
    }

    [Fact]
    public void ScaredFerret_TripsNoHammockOrBox() {
        Run("NewGame");
        FerretController a = Ferret("FerretA");
        a.mindState = FerretController.MindState.Scared;
        // The traps are laid at y 10, and Trip is called directly with the scared ferret, so only
        // the scared state can account for neither trap tripping or catching.
        foreach (Trap trap in new[] { Lay(0, 10, 10).GetComponent<Trap>(), Lay(2, 12, 10).GetComponent<Trap>() }) {
            Run("0.02");
            trap.Trip(a.gameObject);
            Assert.False(trap.tripped || trap.caught > 0);
        }
        Assert.True(a.gameObject.activeSelf);
    }
}

/*
 * Each test starts a fresh game through Game.Start, drives it with the same one-line commands the
 * example host reads, and then checks the scene's objects, the PlayerPrefs file or the status
 * line. Every command runs one frame after it acts, and "frames N" runs N frames in all: N-1 in
 * its loop and one more at the end, so "frames 10" advances exactly ten. Clicking piece 0, the
 * green one, is what starts the laser, so several tests click it first. Tests that call "zap" wire
 * in Game.Electrify, because that command throws when no electricity component exists.
 */
using System.Collections.Generic;
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

// One test a job of the game, each on the example's scene, driven as its host drives it.
public class JobTests
{
    [Fact]
    public void StartingLaysTheStarterFloorAndReadsThePlayerPrefs()
    {
        // The wire runs after the scene is built and before its first frame, so these values are
        // already in the new temporary PlayerPrefs file when the game first reads them.
        Host host = Game.Start(game => { PlayerPrefs.SetInt("High Score", 42); PlayerPrefs.SetInt("Is Drag Mode", 1); });
        List<FloorController> floors = host.Game.floorManager.ActiveFloors;
        PlayerManager player = host.Game.playerManager;

        Assert.Equal(0, floors[0].transform.position.y);
        Assert.Equal(new[] { true, false, false, false, false, false, false, false }, floors[0].FloorPieces.Select(piece => piece.GetComponent<MeshRenderer>().material.color.Equals(Color.green)));
        Assert.True(floors.Last().transform.position.y <= player.Pillar.transform.position.y - 18);
        // The laser field stays empty and the laser stays at height 8 until the green piece is
        // clicked.
        Assert.Contains("state=Game page=none alive=True score=0 best=0 high=42 laser= level=0", host.Command("frames 10"));
        Assert.Equal(8, host.Game.Laser.transform.position.y);
        Assert.Equal(ControlMode.Drag, player.ControlMode);
        // The three pages are opened in turn, because Button searches the scene's existing buttons
        // and the drag-mode button belongs to the Controls page.
        host.Command("button OpenMenu");
        host.Command("button OpenSettings");
        host.Command("button OpenControls");
        Assert.True(host.Button(MenuEvent.SET_DRAG_MODE).ActiveIcon.activeSelf);
    }

    [Fact]
    public void PressHoldAndReleaseTurnThePlayer()
    {
        Host host = Game.Start();
        PlayerManager player = host.Game.playerManager;

        // Screen.width is 1920, so x=1800 lies in the right half. One held frame there turns the
        // player to 353, seven degrees the other way from the 7 that RuleTests gets at x=100.
        host.Command("press 1800");
        Assert.Equal(2, player.RBody.angularDrag);
        host.Command("hold 1800");
        Assert.Equal(353, player.transform.eulerAngles.y, 3);
        host.Command("release 1800");
        Assert.Equal(20, player.RBody.angularDrag);
    }

    [Fact]
    public void ClickingTheGreenPieceExplodesItAndStartsTheLaser()
    {
        Host host = Game.Start();
        FloorController starter = host.Game.floorManager.ActiveFloors[0];
        FloorPiece green = starter.FloorPieces[0];

        // Piece 1 is not the green piece, so it stays active and the laser does not move.
        host.Command("click 1");
        Assert.True(starter.FloorPieces[1].IsActive());
        Assert.Equal(8, host.Game.Laser.transform.position.y);

        // The message is sent directly rather than through Command, so no frame runs and the state
        // immediately after the click can be checked.
        green.gameObject.SendMessage("OnMouseDown");
        Assert.True(green.HolePiece.activeSelf);
        Assert.False(green.IsActive());
        Assert.False(green.GetComponent<MeshRenderer>().enabled);
        Assert.True(green.Explosion.emission.enabled);
        host.Command("frames 80");
        Assert.True(host.Game.Laser.transform.position.y < 8);
        // After 80 frames the exploded piece has been taken out of the floor's piece list.
        Assert.DoesNotContain(green, starter.FloorPieces);
    }

    [Fact]
    public void FloorsAreAddedBelowTheFallingPlayerAndReusedFromAbove()
    {
        Host host = Game.Start(Game.Electrify);
        FloorManager floorManager = host.Game.floorManager;
        HashSet<float> heights = new HashSet<float>();
        HashSet<Object> floors = new HashSet<Object>(), pieces = new HashSet<Object>(), holes = new HashSet<Object>(), electricity = new HashSet<Object>();
        List<float> distances = floorManager.floorInfo.Select(info => info.FloorDistance).ToList();

        // Forty rounds of ten frames, 400 frames of falling, is long enough for the lowest floor
        // to pass -200.
        for (int i = 0; i < 40; i++)
        {
            host.Command("frames 10");
            // Floors at y 0 or above, which includes the starter floor at 0, are left out of the
            // per-floor checks.
            foreach (FloorController floor in floorManager.ActiveFloors.Where(floor => floor.transform.position.y < 0))
            {
                heights.Add(floor.transform.position.y);
                floors.Add(floor);
                pieces.UnionWith(floor.FloorPieces);
                holes.UnionWith(floor.HolePieces);
                electricity.UnionWith(floor.FloorComponents.SelectMany(row => row));
                Assert.InRange(floor.FloorPieces.Count, 6, 7);
                // With their y angles sorted, a floor's pieces and holes together give exactly the
                // rotations in Data.FloorPieceRotations, so each slot is filled by either a piece
                // or a hole.
                Assert.Equal(Data.FloorPieceRotations, floor.FloorPieces.Select(piece => piece.transform).Concat(floor.HolePieces.Select(hole => hole.transform)).Select(t => t.localEulerAngles.y).OrderBy(angle => angle));
                // Electrify sets electricity as the only weighted component, so each of these
                // floors carries exactly one.
                Assert.Single(floor.FloorComponents.SelectMany(row => row));
            }
            List<float> ys = floorManager.ActiveFloors.Select(floor => floor.transform.position.y).ToList();
            // ActiveFloors runs from top to bottom, so Zip pairs each floor with the one above it.
            // Each positive gap must equal one of the configured FloorDistance values to within
            // 0.001.
            Assert.All(ys.Skip(1).Zip(ys, (below, above) => above - below), gap => Assert.Contains(distances, distance => Mathf.Abs(distance - gap) < 0.001f));
        }
        Assert.True(floorManager.ActiveFloors[0].transform.position.y < -200);
        // Had every height used a new object, the counts would reach the number of heights, or six
        // times it for pieces. Staying at half or less shows that objects from above are moved
        // down and reused.
        Assert.InRange(floors.Count, 1, heights.Count / 2);
        Assert.InRange(pieces.Count, 1, heights.Count * 6 / 2);
        Assert.InRange(holes.Count, 1, heights.Count / 2);
        Assert.InRange(electricity.Count, 1, heights.Count / 2);
    }

    [Fact]
    public void FallingDeeperRaisesTheScoresAndThePlayerLevel()
    {
        Host host = Game.Start(game => PlayerPrefs.SetInt("High Score", 50));
        PlayerManager player = host.Game.playerManager;
        Transform laser = host.Game.Laser.transform;

        host.Command("click 0");
        // The laser's drop over one frame at level 0 is kept, to compare with its drop after the
        // level rises.
        float height = laser.position.y;
        host.Command("frames 1");
        float levelZeroSpeed = height - laser.position.y;
        host.Command("frames 200");
        // The depth is the negated floor of the pillar's height: a pillar at -123.4 floors to -124
        // and reads "124".
        string depth = (-Mathf.FloorToInt(player.Pillar.transform.position.y)).ToString();
        Assert.Contains($"score={depth} best={depth} high={depth}", host.Status());
        // Once the fall is deeper than the stored 50, the high score follows the current depth and
        // is written back to PlayerPrefs.
        Assert.Equal(depth, PlayerPrefs.GetInt("High Score").ToString());
        Assert.All(host.Game.overlayManager.scoreBoardManager.ScoreControllers, score => Assert.True(score.goldStar.activeSelf));
        Assert.Equal(1, player.PlayerLevelIndex);
        Assert.Equal(0.4f, player.RBody.mass);
        Assert.True(player.BallCamera.transform.localPosition.z < -15);
        height = laser.position.y;
        host.Command("frames 1");
        // At level 1 the laser moves further in one frame than it did at level 0.
        Assert.True(height - laser.position.y > levelZeroSpeed);
    }

    [Fact]
    public void LandingFastBreaksThePieceAndPushesTheBallOn()
    {
        Host host = Game.Start();
        Rigidbody ball = host.Game.playerManager.RBody;

        // Sixty frames of falling bring the ball down toward the floor below it.
        host.Command("frames 60");
        FloorPiece piece = host.FloorBelow().FloorPieces.First(p => p.IsActive());
        float velocity = ball.velocity.y;
        // "land" sends the ball's velocity to the first active piece of the highest floor below
        // the ball. This landing is fast enough to break that piece, and the ball moves on
        // downward more than 1 faster than before.
        host.Command("land");
        Assert.False(piece.IsActive());
        Assert.True(ball.velocity.y < velocity - 1);
    }

    [Fact]
    public void TouchingElectricityKillsThePlayer()
    {
        Host host = Game.Start(Game.Electrify);

        Assert.Contains("alive=False", host.Command("zap"));
    }

    [Fact]
    public void TheLaserChasesTheBallAndKillsItWhenItReachesIt()
    {
        Host host = Game.Start();
        Transform laser = host.Game.Laser.transform, ball = host.Game.playerManager.Ball.transform;

        host.Command("click 0");
        // Right after the first frame the ball is still slow, and Host makes the body kinematic
        // when the piece holds. The ball therefore waits on the piece while the laser comes down
        // to it.
        host.Command("land");
        host.Command("frames 10");
        // The laser field shows the laser's height above the ball with two decimals, and reads
        // 0.00 once the laser has reached the ball and killed it.
        Assert.Equal((laser.position.y - ball.position.y).ToString("0.00"), host.Game.overlayManager.laserDistanceVal.text);
        Assert.Contains("alive=True", host.Status());
        Assert.Contains("alive=False", host.Command("frames 150"));
        Assert.Equal("0.00", host.Game.overlayManager.laserDistanceVal.text);
    }

    [Fact]
    public void DeathShowsTheExplosionThenTheGameOverPage()
    {
        Host host = Game.Start(Game.Electrify);
        PlayerManager player = host.Game.playerManager;
        Transform laser = host.Game.Laser.transform;

        host.Command("click 0");
        host.Command("zap");
        Assert.False(player.Ball.enabled);
        Assert.True(player.Explosion.emission.enabled);
        host.Command("frames 10");
        Assert.NotEqual(0, player.CameraHolder.eulerAngles.y);
        // Together with the earlier 10 frames, 100 frames after death the game-over page appears
        // and the state becomes Menu.
        Assert.Contains("state=Menu page=Game_Over alive=False", host.Command("frames 90"));
        float height = laser.position.y;
        host.Command("frames 10");
        Assert.Equal(height, laser.position.y);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("state=Game page=none alive=True", host.Command("button NewGame"));
    }

    [Fact]
    public void TheMenuOpensItsPagesAndStopsTime()
    {
        Host host = Game.Start();

        // Opening the menu sets the time scale to 0, and OpenMenu returns to Main from any
        // sub-page.
        Assert.Contains("state=Menu page=Main", host.Command("button OpenMenu"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("page=History", host.Command("button OpenHistory"));
        Assert.Contains("page=Main", host.Command("button OpenMenu"));
        Assert.Contains("page=Settings", host.Command("button OpenSettings"));
        Assert.Contains("page=Sound", host.Command("button OpenSound"));
        host.Command("button OpenMenu");
        host.Command("button OpenSettings");
        Assert.Contains("page=Controls", host.Command("button OpenControls"));
        host.Command("button OpenMenu");
        Assert.Contains("state=Game page=none", host.Command("button CloseMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NewGameLaysANewStarterFloorAndResetsThePlayerAndTheLaser()
    {
        Host host = Game.Start();
        FloorManager floorManager = host.Game.floorManager;
        PlayerManager player = host.Game.playerManager;

        host.Command("click 0");
        host.Command("frames 150");
        host.Command("button OpenMenu");
        // New Game from the menu, after a 150-frame fall, returns to play with score 0 and a
        // living player.
        Assert.Contains("state=Game page=none alive=True score=0", host.Command("button NewGame"));
        FloorController starter = floorManager.ActiveFloors[0];
        Assert.Equal(0, starter.transform.position.y);
        Assert.Equal(8, starter.FloorPieces.Count);
        // The replaced floors are laid again just below the new starter at 0, all within 25 units
        // of it.
        Assert.All(floorManager.ActiveFloors, floor => Assert.InRange(floor.transform.position.y, -25f, 0f));
        Assert.True(starter.FloorPieces.All(piece => piece.IsActive()));
        Assert.InRange(player.Pillar.transform.position.y, 2f, 3f);
        Assert.Equal(0, player.PlayerLevelIndex);
        host.Command("frames 5");
        // As at the start, the laser stays at 8 until the green piece is clicked again.
        Assert.Equal(8, host.Game.Laser.transform.position.y);
    }

    [Fact]
    public void TheControlButtonsSetShowcaseAndSaveTheMode()
    {
        Host host = Game.Start();
        host.Command("button OpenMenu");
        host.Command("button OpenSettings");
        host.Command("button OpenControls");
        FBUIButton touch = host.Button(MenuEvent.SET_TOUCH_MODE), drag = host.Button(MenuEvent.SET_DRAG_MODE);
        ButtonInfo dragInfo = host.Game.overlayManager.menuManager.ActivePage.Buttons.Find(info => info.EventName == MenuEvent.SET_DRAG_MODE);
        // Touch is the mode shown as active when no "Is Drag Mode" value has been saved.
        Assert.True(touch.ActiveIcon.activeSelf);

        // Picking a control mode also closes the menu and returns to play.
        Assert.Contains("state=Game page=none", host.Command("button SetDragMode"));
        Assert.Equal(ControlMode.Drag, host.Game.playerManager.ControlMode);
        Assert.Equal(1, PlayerPrefs.GetInt("Is Drag Mode"));
        Assert.True(drag.ActiveIcon.activeSelf);
        Assert.False(touch.ActiveIcon.activeSelf);
        Assert.Equal(dragInfo.ShowcaseColor, drag.ImageObj.color);
    }

    [Fact]
    public void EndAppQuitsTheApplication()
    {
        Host host = Game.Start();
        host.Command("button OpenMenu");

        // EndApp reaches Application.Quit, whose quitting handler sets Host.Quit, and that flag
        // stops the Program loop.
        host.Command("button EndApp");
        Assert.True(host.Quit);
    }

    [Fact]
    public void MenuButtonsAreMadeFromTheirInfoAndAnswerThePointer()
    {
        Host host = Game.Start();
        host.Command("button OpenMenu");
        MenuPage main = host.Game.overlayManager.menuManager.ActivePage;
        ButtonInfo dark = main.Buttons.Find(info => info.EventName == MenuEvent.NEW_GAME);
        FBUIButton button = host.Button(dark.EventName);
        Rect rect = button.GetComponent<RectTransform>().rect;

        Assert.Equal(dark.Title, button.TitleObj.text);
        Assert.Equal(dark.Color, button.ImageObj.color);
        Assert.Equal(Color.white, button.TitleObj.color);
        Assert.Equal(Color.black, host.Button(MenuEvent.CLOSE_MENU).TitleObj.color);
        // The button is placed under its page's container, and its 2D collider is sized from its
        // RectTransform.
        Assert.Same(main.Container, button.transform.parent);
        Assert.Equal(new Vector2(rect.width, rect.height), button.GetComponent<BoxCollider2D>().size);
        // The handlers accept a null event. Pressing darkens the button's colour, and both release
        // and the pointer leaving restore the colour from its info.
        button.OnPointerDown(null);
        Assert.True(button.ImageObj.color.r < dark.Color.r);
        button.OnPointerUp(null);
        Assert.Equal(dark.Color, button.ImageObj.color);
        button.OnPointerDown(null);
        button.gameObject.SendMessage("OnMouseExit");
        Assert.Equal(dark.Color, button.ImageObj.color);
    }

    [Fact]
    public void TheSpotlightFadesUpWhileFallingFastAndSways()
    {
        Host host = Game.Start(Game.Electrify);
        PlayerSpotlight spotlight = host.Game.playerManager.Spotlight;
        Light light = spotlight.GetComponent<Light>();

        // After 20 frames the light is still at 0 but already sways, and it reaches 5 only after
        // 80 frames of a fast fall. It drops back to 0 after death.
        host.Command("frames 20");
        Assert.Equal(0, light.intensity);
        Assert.NotEqual(Vector3.zero, spotlight.transform.localEulerAngles);
        host.Command("frames 60");
        Assert.Equal(5, light.intensity);
        host.Command("zap");
        host.Command("frames 10");
        Assert.Equal(0, light.intensity);
    }

    [Fact]
    public void InsideAHoleThePlayerTurnsTowardIt()
    {
        Host host = Game.Start();
        Transform player = host.Game.playerManager.transform;
        host.Command("frames 60");
        // Holding on the right turns the player by -7 each frame, so the player faces away from
        // the hole before the test measures the gap.
        host.Command("hold 1800");
        float hole = host.FloorBelow().HolePieces[0].transform.eulerAngles.y;
        // Gap folds the angle difference into -180 to 180 and takes its size. For a hole at 10 and
        // a player at 350, Repeat(-160, 360) is 200, and 200 - 180 gives a gap of 20.
        float Gap() => Mathf.Abs(Mathf.Repeat(hole - player.eulerAngles.y + 180, 360) - 180);
        float gap = Gap();

        // "hole" sends OnTriggerStay with the hole's collider and leaves the body non-kinematic
        // while the player lives, so the ball can fall through.
        host.Command("hole");
        // In one frame the gap shrinks by 20 × fixedDeltaTime, that is 0.4 degrees.
        Assert.Equal(gap - 20 * Time.fixedDeltaTime, Gap(), 3);
    }
}

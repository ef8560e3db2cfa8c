/*
 * Each test starts its own game, sometimes more than one, and checks a single rule or branch: how
 * the component weights pick components, the score and high-score rules, the last level, the two
 * control modes, what a dead or menu-paused game ignores, and how game over is sent once and
 * waits.
 */
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void TheComponentWeightsPickWhetherAFloorIsElectrified()
    {
        Host none = Game.Start(Game.Weigh(ComponentType.NO_COMPONENT));
        Assert.All(none.Game.floorManager.ActiveFloors, floor => Assert.Empty(floor.FloorComponents.SelectMany(row => row)));

        Host all = Game.Start(Game.Electrify);
        // The starter floor is skipped. Every other floor has exactly one component, and that
        // component is parented to one of its own pieces.
        Assert.All(all.Game.floorManager.ActiveFloors.Skip(1), floor =>
            Assert.Contains(floor.FloorComponents.SelectMany(row => row).Single().transform.parent, floor.FloorPieces.Select(piece => piece.transform)));
    }

    [Fact]
    public void TheScoreBoardShowsNoNegativeDepthAndTheHighScoreOnlyRises()
    {
        Host host = Game.Start(game => PlayerPrefs.SetInt("High Score", 100));
        Transform pillar = host.Game.playerManager.Pillar.transform;

        // The pillar starts above 0, yet the score reads 0 instead of a negative depth.
        Assert.True(pillar.position.y > 0);
        Assert.Contains("score=0 best=0 high=100", host.Status());
        host.Command("frames 100");
        string depth = (-Mathf.FloorToInt(pillar.position.y)).ToString();
        Assert.Contains($"score={depth} best={depth} high=100", host.Status());
        // After 100 frames the fall is shallower than 100, so neither the stored high score nor
        // any gold star changes.
        Assert.Equal(100, PlayerPrefs.GetInt("High Score"));
        Assert.All(host.Game.overlayManager.scoreBoardManager.ScoreControllers, score => Assert.False(score.goldStar.activeSelf));
    }

    [Fact]
    public void ThePlayerStaysAtTheLastLevel()
    {
        Host host = Game.Start();

        Assert.Contains("level=3", host.Command("frames 500"));
        Assert.True(host.Game.playerManager.Pillar.transform.position.y < -425);
        Assert.Equal(0.8f, host.Game.playerManager.RBody.mass);
    }

    [Fact]
    public void TouchTurnsByTheScreenHalfAndDragByTheDragDistance()
    {
        Host touch = Game.Start();
        touch.Command("hold 100");
        // One frame held at x=100, in the left half, turns by +7 degrees.
        Assert.Equal(7, touch.Game.playerManager.transform.eulerAngles.y, 3);

        Host drag = Game.Start(game => PlayerPrefs.SetInt("Is Drag Mode", 1));
        drag.Command("press 1000");
        drag.Command("hold 900");
        // Dragging from 1000 to 900 moves 100 pixels left. 100 × 1920 × 0.018 × 1080 / 1920 × 0.02
        // is 38.88, which leaves the player at 321.12.
        Assert.Equal(360 - 100 * 1920 * 0.018f * 1080 / 1920 * Time.fixedDeltaTime, drag.Game.playerManager.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void GameEventsWaitWhileAMenuIsOpenAndInputWhileThePlayerIsDead()
    {
        Host host = Game.Start(Game.Electrify);
        host.Command("button OpenMenu");
        host.Command("hold 1800");
        // While the menu is open, the zap and the held input have no effect.
        Assert.Contains("alive=True", host.Command("zap"));

        host.Command("button CloseMenu");
        host.Command("zap");
        // After death the held input is ignored, and the angle stays 0.0.
        Assert.Contains("alive=False score=0 best=0 high=0 laser= level=0 floors=7 angle=0.0", host.Command("hold 1800"));
    }

    [Fact]
    public void APlayerDiesOnlyOnce()
    {
        Host host = Game.Start(Game.Electrify);
        int gameOvers = 0;
        // Game.Start has reset the EventManager instance, so this handler counts only this game's
        // game-over events.
        EventManager.Instance.GameEvent += (sender, e) => gameOvers += ((GameEventArgs)e).EventName == GameEvent.GAME_OVER ? 1 : 0;

        host.Command("zap");
        host.Command("zap");
        Assert.Equal(1, gameOvers);
    }

    [Fact]
    public void NewGameWaitsForTheDeathAnimation()
    {
        Host host = Game.Start(Game.Electrify);
        host.Command("zap");
        host.Command("button OpenMenu");

        // New Game during the death animation changes nothing, and the game-over page still
        // appears after 100 frames.
        Assert.Contains("state=Game page=none alive=False", host.Command("button NewGame"));
        Assert.Contains("state=Menu page=Game_Over alive=False", host.Command("frames 100"));
    }
}

/*
 * Runs the RACE scene, which Play.Race reaches from LEVEL_1, and checks car setup, the countdown,
 * the race clock, the win and lose screens, colour handling and pause. In these tests the player's
 * car is carsInLevel[2].
 */
using System.Linq;
using System.Threading.Tasks;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests {
    [Fact]
    public void RaceCountsDownDrivesTheRouteAndEndsWithTheWinScreen() {
        GameController race = Play.Race();
        // Storing colour index 1 and running a frame repaints the player car blue.
        PlayerInfo.SetCarColorIndex(0, 1);
        Engine.Frame();
        GameObject player = race.carsInLevel[2];
        Assert.Equal(3, race.carsInLevel.Length);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal(Color.blue, player.GetComponent<CarPainter>().bodyRenderers[0].material.color);
        Assert.Single(race.carsInLevel, c => c.GetComponent<VehicleStandardInput>());
        Assert.All(race.carsInLevel, c => Assert.True(c.GetComponent<CarBehaviour>().FrontLightActive));
        Assert.All(race.carsInLevel, c => Play.Child(c.GetComponent<Transform>(), "Reflection(Clone)"));

        // Ready starts the countdown at "5". After 4.1 s it reads "1", and a second later "GO!",
        // with the timer formatted as 00:ss.fff.
        Scenes.Click("Ready");
        Assert.Equal("5", race.countDownText.text);
        Engine.Step(4.1f);
        Assert.Equal("1", race.countDownText.text);
        Engine.Step(1);
        Assert.Equal("GO!", race.countDownText.text);
        Assert.Matches(@"^00:\d\d\.\d{3}$", race.raceTimerText.text);
        // Nine seconds of W carries all three cars past z = 60, and the player wins.
        Play.Hold(KeyCode.W, 9);
        Assert.True(race.winUI.activeSelf);
        Assert.False(race.looseUI.activeSelf);
        Assert.All(race.carsInLevel, c => Assert.True(c.transform.position.z > 60));

        Scenes.Click("Garage");
        Assert.Equal("MENU", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FasterRivalsLeaveThePlayerTheLoseScreen() {
        GameController race = Play.Race();
        // With accelerationMod at 1, the rivals finish ahead of the player and the lose screen
        // shows.
        race.accelerationMod = 1;
        Engine.Frame();
        race.StartCountDown();
        Engine.Step(5);
        Play.Hold(KeyCode.W, 9);
        Assert.False(race.winUI.activeSelf);
        Assert.True(race.looseUI.activeSelf);
        Assert.True(race.carsInLevel[2].GetComponent<Leaderboard.PositionHolder>().Position > 1);
    }

    [Fact]
    public void AStoredColourOutOfRangeResetsToTheFirstAndOneCarCanRaceItself() {
        GameController race = Play.Race();
        PlayerInfo.SetCarColorIndex(0, 7);
        race.randomType = AIRandomType.EXCLUDE_PLAYER_CAR;
        // The frame runs on a task with a 5-second limit, so a hang while placing AI cars that
        // exclude the player's car fails the test instead of blocking it. The stored index 7 is
        // out of range and resets to 0, which is red.
        Assert.True(Task.Run(Engine.Frame).Wait(5000));
        Assert.Equal(0, PlayerInfo.CurrentCarColorIndex);
        Assert.Equal(Color.red, race.carsInLevel[2].GetComponent<CarPainter>().bodyRenderers[0].material.color);
    }

    [Fact]
    public void PauseStopsTheRaceClock() {
        GameController race = Play.Race();
        Engine.Frame();
        race.StartCountDown();
        // Paused during the countdown, six seconds pass without moving it off "5", and the game UI
        // is hidden. After Continue, seven seconds clear the text.
        Scenes.Click("Pause");
        Engine.Step(6);
        Assert.Equal("5", race.countDownText.text);
        Assert.False(race.gameUI.activeSelf);
        Scenes.Click("Continue");
        Engine.Step(7);
        Assert.Equal("", race.countDownText.text);
    }
}

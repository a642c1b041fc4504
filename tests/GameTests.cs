// Tests of the game's jobs, each on a fresh load of the scene example/ builds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Deriving from GameScene makes each test's new instance reload the world; Engine.Load also resets
/// Time.timeScale to 1, so a round ended by one test does not freeze the next.
/// </summary>
public class GameTests : GameScene
{
    /// <summary>
    /// Index of the first infected player, or -1 when none is infected.
    /// </summary>
    private int Infected => players.ToList().FindIndex(p => p.isInfected);

    private Color EndPanelColor => endPanel.GetComponent<Image>().color;

    private string Clip(int i) => players[i].GetComponent<Animation>().clip;

    [Fact]
    public void PlaySlidesTheMenuUp()
    {
        menu.GetComponent<MainMenu>().SlideUp();
        Assert.Equal("SlideUP", menu.trigger);
    }

    [Fact]
    public void RoundStartsWithOnePlayerInfected()
    {
        int i = Infected;
        Assert.Single(players, p => p.isInfected);
        Assert.Equal("Sneez", Clip(i));
        Assert.True(players[i].GetComponent<AudioSource>().isPlaying);
        // Only active objects are searched, so exactly one booger must have been activated.
        Assert.Single(Object.FindObjectsOfType<SkinnedMeshRenderer>());
        Assert.True(controls[i].health.fillAmount < 1);
    }

    [Fact]
    public void MoveButtonRunsThePlayerAlongItsFacingUntilReleased()
    {
        // The player after the infected one, wrapping from 3 to 0, so a healthy player.
        int i = (Infected + 1) % 4;
        controls[i].Move(true);
        Engine.Step(10);
        controls[i].Move(false);
        Engine.Step(10);
        Assert.Equal("normalRun", Clip(i));
        // Each player starts 5 units from the origin facing it; the expected 3.4 is 8 steps of 0.2
        // toward it, checked to 3 decimal places.
        Assert.Equal(5 - 8 * 0.2f, players[i].transform.position.magnitude, 3);
        controls[Infected].Move(true);
        Assert.Equal("InfectedRun", Clip(Infected));
    }

    [Fact]
    public void TurnButtonTurnsThePlayerInPlace()
    {
        int i = (Infected + 1) % 4;
        controls[i].Move(true);
        controls[i].Rotate(true);
        Engine.Step(10);
        Assert.Equal("Idle", Clip(i));
        // 50 * 0.2 is 10 degrees past the starting yaw of i * 90.
        Assert.Equal(i * 90 + 50 * 0.2f, players[i].transform.eulerAngles.y, 3);
        // Exact equality: a pressed move button must not shift a turning player at all.
        Assert.Equal(players[i].spwanPoint, players[i].transform.position);
    }

    [Fact]
    public void BumpPassesTheInfectionOnAndKnocksBack()
    {
        PlayerMovement infected = players[Infected], other = players[(Infected + 1) % 4];
        Engine.Step(6);
        infected.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.True(other.isInfected);
        Assert.False(infected.isInfected);
        // The knockback is the unit vector from the other player toward the infected one, scaled
        // by 0.5.
        Assert.Equal((infected.transform.position - other.transform.position).normalized * 0.5f, infected.GetComponent<Rigidbody>().velocity);
        Engine.Step(24);
        // Still stopped 24 steps after the bump, and moving again on the 25th.
        Assert.False(infected.isMoving);
        Engine.Step(1);
        Assert.True(infected.isMoving);
    }

    [Fact]
    public void InfectedPlayerLosesHealthAndIsRemovedAtZero()
    {
        int i = Infected;
        controls[i].health.fillAmount = 0.015f;
        Engine.Step(25);
        // 25 steps take 0.01 off the fill, leaving 0.005; the next 25 take it below zero.
        Assert.Equal(0.005f, controls[i].health.fillAmount, 4);
        Engine.Step(25);
        Assert.False(players[i].gameObject.activeSelf);
        // The removed player is skipped, and exactly one of those left is infected.
        Assert.Single(Object.FindObjectsOfType<PlayerMovement>(), p => p.isInfected);
    }

    [Fact]
    public void FallZonePutsAPlayerBackAtItsSpawnPoint()
    {
        // Player 1 on layer 0 instead of 8 checks that the fall zone leaves other layers alone.
        players[1].gameObject.layer = 0;
        controls[0].Move(true);
        controls[1].Move(true);
        Engine.Step(10);
        fallZone.SendMessage("OnTriggerEnter", players[0].GetComponent<Collider>());
        fallZone.SendMessage("OnTriggerEnter", players[1].GetComponent<Collider>());
        Assert.Equal(players[0].spwanPoint, players[0].transform.position);
        Assert.False(players[0].isMoving);
        Assert.NotEqual(players[1].spwanPoint, players[1].transform.position);
    }

    [Fact]
    public void TimerEndsTheRoundWithTheHealthiestPlayersColor()
    {
        Engine.Step(2999);
        // 2999 steps leave the slider one step of 0.02 above zero.
        Assert.Equal(0.02f, timer.value, 2);
        Assert.False(endPanel.activeSelf);
        Engine.Step(1);
        Assert.Equal("Color Wins", endPanel.GetComponent<Text>().text);
        Assert.Equal(players.First(p => !p.isInfected).playerColor, EndPanelColor);
        // With a time scale of 0, Engine.Step runs no further steps.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RoundEndsWithTheLastPlayerLeft()
    {
        int i = Infected;
        // Only the infected player i and player i + 1 stay active.
        players[(i + 2) % 4].gameObject.SetActive(false);
        players[(i + 3) % 4].gameObject.SetActive(false);
        controls[i].health.fillAmount = 0.005f;
        // seeds that pick player i, the one removed
        Random.InitState(i < 3 ? 1 : 0);
        Engine.Step(25);
        // 25 steps take 0.01 off, from 0.005 to -0.005.
        Assert.Equal(-0.005f, controls[i].health.fillAmount, 4);
        // With player i removed, the remaining player i + 1 wins.
        Assert.Equal(players[(i + 1) % 4].playerColor, EndPanelColor);
    }

    [Fact]
    public void EndPanelIsBlackWhenNoPlayerIsLeft()
    {
        foreach (PlayerMovement player in players)
        {
            player.gameObject.SetActive(false);
        }
        // Ends the round directly rather than running 3000 steps.
        timer.GetComponent<Timer>().OntimerEnded();
        // With no active player left, the panel is black rather than any player's color.
        Assert.Equal(Color.black, EndPanelColor);
    }
}

/*
 * Drives the built scenes the way a player would, through the helpers inherited from Play. Open
 * builds a scene by build index and sends console output into the log. Do runs one press, click or
 * wait command and fails the test if the command is refused. Find looks up a component by object
 * name. Each test opens a fresh scene and moves simulated time forward with wait commands. It then
 * checks both the visible state and the scene, sound, trigger and analytics lines collected in
 * log. Most tests reach a round's later stages by chaining StartRound, Type and FireInZone in that
 * order.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job in shared/JOBS.md, played the way a user plays it.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void MainMenuSelectsStartLoadsTheDuelAndQuits()
    {
        Open(0);
        Assert.Equal("Start Button", Button.selected.gameObject.name);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Selection is moved to Quit by hand first; an unrelated key press is then expected to put
        // it back on Start.
        Find<Button>("Quit Button").Select();
        Do("press LeftControl");
        Assert.Equal("Start Button", Button.selected.gameObject.name);

        // Return submits the selected Start button, and the active build index must already read 1
        // when Do returns.
        Do("press Return");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("scene: 1", log.ToString());

        // Clicking Quit clears Engine.running, and the flag is set back because it is static and
        // would otherwise be seen by later tests.
        Open(0);
        Do("click Quit Button");
        Assert.False(Engine.running);
        Engine.running = true;
    }

    [Fact]
    public void AnyKeyStartsTheRoundCountdown()
    {
        Open(1);
        // LeftControl is in neither player's key table, so it checks the any-key rule without also
        // counting as an arrow press.
        Do("press LeftControl");
        Assert.False(Find<Text>("Press Text").enabled);
        Assert.Null(GameObject.Find("Instruction Overlay"));
        Assert.Equal("Round 1", Find<Text>("Round Text").text);

        Text countdown = Find<Text>("Countdown Text");
        List<string> shown = new List<string>();
        // Sampling begins half a second in and then steps one second at a time, so each sample
        // lands mid-step: 0.5 s shows 3, 1.5 s shows 2, 2.5 s shows 1 and 3.5 s shows GO!.
        Do("wait 0.5");
        for (int i = 0; i < 4; i++)
        {
            shown.Add(countdown.text);
            // gameActive must stay false through 3, 2 and 1 and only turn true at GO!, so input is
            // held off during the countdown.
            Assert.Equal(i == 3, Find<GameManager>("Game Manager").gameActive);
            Do("wait 1");
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        // After the last wait, at 4.5 s, the countdown text is hidden and each player holds four
        // arrows.
        Assert.False(countdown.enabled);
        Assert.Equal(4, Arrows(1).Length);
        Assert.Equal(4, Arrows(2).Length);
    }

    [Fact]
    public void EachCorrectKeyFadesItsArrowAndTheLastArmsTheAimBar()
    {
        Open(1);
        StartRound();
        GameObject[] arrows = Arrows(1);
        // Key maps the arrow's sprite name to a key, so the test follows whatever shuffled order
        // was dealt.
        Do("press " + Key(1, arrows[0]));
        Assert.Equal(0.5f, arrows[0].GetComponent<Image>().color.a);
        Assert.Equal(1f, arrows[1].GetComponent<Image>().color.a);
        Assert.Equal("pose 2", Find<Image>("Player 1 Avatar").sprite.name);
        Assert.Contains("sound: key 1", log.ToString());

        // Player 2 finishing first must arm only their own bar, which shows the two sequences are
        // tracked apart.
        Type(2);
        Assert.True(Find<Aiming2>("Aim Bar 2").active);
        Assert.False(Find<Aiming1>("Aim Bar 1").active);
        // The first arrow was already matched, so only the remaining three are pressed.
        foreach (GameObject arrow in arrows.Skip(1))
        {
            Do("press " + Key(1, arrow));
        }
        Aiming1 aim = Find<Aiming1>("Aim Bar 1");
        Assert.True(aim.active);
        Assert.Equal(1f, aim.bar.color.a);
        Assert.Contains("sound: key 4", log.ToString());
        Assert.Contains("analytics: sequenceCompletionTime P1SequenceCompletionTime=", log.ToString());
        Assert.Contains("analytics: sequenceCompletionTime P2SequenceCompletionTime=", log.ToString());
    }

    [Fact]
    public void AWrongKeyTurnsItsArrowRedAndRestartsTheSequence()
    {
        Open(1);
        StartRound();
        GameObject[] arrows = Arrows(1);
        // Each deal holds every direction once, so the second arrow's key can never match the
        // first arrow.
        string wrong = Key(1, arrows[1]);
        Do("press " + wrong);
        Assert.Equal(Color.red, arrows[0].GetComponent<Image>().color);
        Assert.Contains("sound: wrong", log.ToString());

        // Just over a second later the sequence resets; Type reads the arrows afresh, so it
        // follows any new order the reset deals.
        Do("wait 1.1");
        Assert.All(arrows, a => Assert.True(a.GetComponent<Image>().enabled));
        Assert.All(arrows, a => Assert.Equal(Color.white, a.GetComponent<Image>().color));
        Type(1);
        Assert.True(Find<Aiming1>("Aim Bar 1").active);
    }

    [Fact]
    public void AShotInTheZoneWinsTheRound()
    {
        Open(1);
        StartRound();
        Type(1);
        // A shot in the zone plays only the cock sound at first, and the bang comes later; that
        // delay is the window the duck test uses.
        FireInZone("Aim Bar 1", "Space");
        Assert.Contains("sound: cock", log.ToString());
        Assert.DoesNotContain("sound: bang", log.ToString());

        Do("wait 0.75");
        Assert.Contains("sound: bang", log.ToString());
        Assert.Equal(Color.red, Find<Image>("Player 2 Avatar").color);
        // This lands 2.4 s after the shot, 0.75 plus 1.65. Only player 1's first win marker is at
        // full alpha; unearned markers stay at 0.1.
        Do("wait 1.65");
        Text explanation = Find<Text>("Explanation Text");
        Assert.True(explanation.enabled);
        Assert.Equal("Player 1 Wins!", explanation.text);
        Assert.Equal(1f, Find<Image>("Win 1.1").color.a);
        Assert.Equal(0.1f, Find<Image>("Win 1.2").color.a);
        Assert.Equal(0.1f, Find<Image>("Win 2.1").color.a);

        // A further 1.25 s brings the continue prompt, and a key press then starts round 2 with
        // the red tint cleared.
        Do("wait 1.25");
        Assert.True(Find<Text>("Press Text").enabled);
        Assert.Equal("Press any key\nto continue", Find<Text>("Press Text").text);
        Do("press LeftControl");
        Assert.Equal("Round 2", Find<Text>("Round Text").text);
        Assert.Equal(Color.white, Find<Image>("Player 2 Avatar").color);
    }

    [Fact]
    public void ADuckAfterTheCockDodgesTheShotThenCoolsDown()
    {
        Open(1);
        StartRound();
        Type(2);
        // Player 2 cocks and player 1 ducks with Q at once, so the logged reaction time starts
        // with 0.0.
        FireInZone("Aim Bar 2", "Return");
        Do("press Q");
        Aiming1 aim1 = Find<Aiming1>("Aim Bar 1");
        Assert.True(aim1.crouching.enabled);
        Assert.False(aim1.playerImage.enabled);
        Assert.Contains("analytics: reactionTime ReactionTime=0.0", log.ToString());

        // The bang misses the crouching player: player 1 stays white and the shooter's bar turns
        // red instead.
        Do("wait 0.75");
        Assert.Contains("sound: bang", log.ToString());
        Assert.Equal(Color.white, aim1.playerImage.color);
        Assert.Equal(Color.red, Find<Aiming2>("Aim Bar 2").bar.color);

        // Half a second later the duck has ended and the cooldown bar is only part-filled, so a
        // second Q is refused.
        Do("wait 0.5");
        Assert.False(aim1.crouching.enabled);
        Assert.InRange(aim1.cooldownBar.fillAmount, 0.3f, 0.6f);
        Do("press Q");
        Assert.False(aim1.crouching.enabled);

        // Two more seconds refill the cooldown, bring back the dodge prompt and let Q crouch
        // again.
        Do("wait 2");
        Assert.InRange(aim1.cooldownBar.fillAmount, 0.99f, 1f);
        Assert.True(aim1.dodgeText.enabled);
        Do("press Q");
        Assert.True(aim1.crouching.enabled);
    }

    [Fact]
    public void TheThirdWinEndsTheMatch()
    {
        Open(1);
        // WinRound plays one round through to the continue prompt, so two wins still leave the
        // match running.
        WinRound(1);
        WinRound(1);
        Assert.Null(GameObject.Find("End Game UI"));
        Assert.True(Find<Text>("Press Text").enabled);

        // The third win ends the match, with Restart selected, particles emitting and the press
        // prompt kept hidden.
        WinRound(1);
        Assert.NotNull(GameObject.Find("End Game UI"));
        Assert.Equal("Restart Button", Button.selected.gameObject.name);
        Assert.True(Find<ParticleSystem>("Particle System").emission.enabled);
        Assert.Equal("Esc to Quit", Find<Button>("Begin Button").transform.GetChild(0).GetComponent<Text>().text);
        Assert.False(Find<Text>("Press Text").enabled);
        Assert.Contains("analytics: gameOver player1Wins=3 player2Wins=0", log.ToString());

        // Return submits the selected Restart and reloads scene 1; Escape in the reloaded scene
        // then loads scene 0.
        Do("press Return");
        Assert.Contains("scene: 1", log.ToString());
        Assert.Null(GameObject.Find("End Game UI"));
        Do("press Escape");
        Assert.Contains("scene: 0", log.ToString());

        // A second match checks that player 2 can also take three wins and that the Menu button
        // returns to scene 0.
        Open(1);
        WinRound(2);
        WinRound(2);
        WinRound(2);
        Assert.Contains("analytics: gameOver player1Wins=0 player2Wins=3", log.ToString());
        Do("click Menu Button");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AnalyticsTimeEachRoundsSequenceFromItsArrows()
    {
        Open(1);
        WinRound(1);
        WinRound(1);
        // The regex collects every player 1 completion time from the log, and the invariant
        // culture keeps the decimal point parsing alike on every machine.
        float[] times = Regex.Matches(log.ToString(), "P1SequenceCompletionTime=(\\S+)")
            .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.Equal(2, times.Length);
        // Typing itself takes no time, so a value near 3 s means timing starts about when the
        // round is dealt, some three seconds before GO, and starts over for each round.
        Assert.InRange(times[0], 2.8f, 3.1f);
        Assert.InRange(times[1], 2.8f, 3.1f);
    }

    [Fact]
    public void SinglePlayerWinsInTheZoneAndLosesOnTime()
    {
        Open(2);
        // The single-player countdown starts from the Begin button rather than any key, and the
        // samples again fall mid-step.
        Do("click Begin Button");
        Text countdown = Find<Text>("Countdown Text");
        List<string> shown = new List<string>();
        Do("wait 0.5");
        for (int i = 0; i < 4; i++)
        {
            shown.Add(countdown.text);
            Do("wait 1");
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        Assert.InRange(Find<Image>("Timer Bar").fillAmount, 0.9f, 0.99f);

        GameObject[] arrows = Arrows(0);
        // A wrong key here hides every arrow and fires a red trigger on the generator, instead of
        // tinting one arrow red as the duel does.
        Do("press " + Key(0, arrows[1]));
        Assert.Contains("trigger: Image Generator Red", log.ToString());
        Assert.All(arrows, a => Assert.False(a.GetComponent<Image>().enabled));
        Do("press " + Key(0, arrows[0]));
        Do("wait 1.1");
        Type(0);
        Assert.True(Find<Aiming>("Aim Bar").active);

        // In single player a hit wins at once, and the Begin button is relabelled Play Again.
        FireInZone("Aim Bar", "Space");
        Assert.Equal("You Win!", Find<Text>("Explanation Text").text);
        Assert.True(Find<ParticleSystem>("Particle System").emission.enabled);
        Assert.Equal("Play Again", Find<Button>("Begin Button").transform.GetChild(0).GetComponent<Text>().text);

        // Play Again restarts the countdown; 7 s with no input after GO must end the round as a
        // loss.
        Do("click Begin Button");
        Assert.Equal("3", countdown.text);
        Do("wait 4.1");
        Assert.False(Find<ParticleSystem>("Particle System").emission.enabled);
        Assert.All(Arrows(0), a => Assert.True(a.GetComponent<Image>().enabled));
        Do("wait 7");
        Assert.Equal("You Lose!", Find<Text>("Explanation Text").text);
        // Half a second after Begin is clicked again, the button is expected to be
        // non-interactable while the countdown runs.
        Do("click Begin Button");
        Do("wait 0.5");
        Assert.False(Find<Button>("Begin Button").interactable);
    }
}

/*
 * Tests the hit zone's edges, the way arrows are dealt and the fade transition. FireAt computes
 * the handle's position one frame ahead and advances frames until that value lies inside a chosen
 * range. The press then lands where the range is first reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: the hit zone's edges, the shuffled arrows and the fades.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Fires when the handle will next stand within the given range.
    /// </summary>
    static void FireAt(float above, float below)
    {
        // Takes time plus one frame's delta, ping-pongs it over 0 to 1 and eases it with
        // SmoothStep. For example, 0.25 s eases to about 0.156.
        Func<float> next = () => Mathf.SmoothStep(0, 1, Mathf.PingPong((Time.time + Time.deltaTime) * 1f, 1));
        // Frames advance until the predicted value lies strictly between above and below.
        while (next() <= above || next() >= below)
        {
            Engine.Frame();
        }
        Do("press Space");
    }

    [Theory]
    [InlineData(0.40f, 0.43f, 0.46f)]
    [InlineData(0.60f, 0.57f, 0.54f)]
    public void TheHitZoneEndsAtItsEdges(float outside, float edge, float inside)
    {
        Open(1);
        StartRound();
        Type(1);
        // The window runs from the outside point to just past the edge, so the edge itself is
        // included, and the shot must still miss.
        FireAt(Math.Min(outside, edge), Math.Max(outside, edge) + 0.0001f);
        Assert.Equal(Color.red, Find<Aiming1>("Aim Bar 1").bar.color);
        Assert.DoesNotContain("sound: cock", log.ToString());

        Do("wait 1.1");
        Type(1);
        // After the reset, a window from the edge to the inside point, with the edge excluded,
        // must hit.
        FireAt(Math.Min(inside, edge), Math.Max(inside, edge));
        Assert.Contains("sound: cock", log.ToString());
    }

    [Fact]
    public void EachRoundsArrowsHoldEveryDirectionOnceAndAnyMayLead()
    {
        Open(1);
        StartRound();
        HashSet<string> leading = new HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            foreach (int player in new[] { 1, 2 })
            {
                Assert.Equal(new[] { "down", "left", "right", "up" }, Arrows(player).Select(Sprite).OrderBy(s => s));
            }
            leading.Add(Sprite(Arrows(1)[0]));
            // The second arrow's key is always wrong for the first arrow, so every press forces a
            // reset and a new deal.
            Do("press " + Key(1, Arrows(1)[1]));
            Do("wait 1.1");
        }
        Assert.Equal(4, leading.Count);
    }

    [Fact]
    public void TheTransitionFadesToBlackAndBack()
    {
        Open(1);
        GameManager gm = Find<GameManager>("Game Manager");
        // Running the transition directly for 3.1 s must fire the fade trigger twice, once toward
        // black and once back.
        gm.StartCoroutine(gm.Transition());
        Do("wait 3.1");
        Assert.Equal(2, Regex.Matches(log.ToString(), "trigger: Black Screen Fade").Count);
    }
}

/*
 * Times reactions for both players and sends custom events through Unity Analytics. Each timer
 * grows by the frame time only while its active flag is set; the aiming components reset, start
 * and stop them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    [HideInInspector] public float timerP1;
    [HideInInspector] public bool timerP1Active = false;
    [HideInInspector] public float timerP2;
    [HideInInspector] public bool timerP2Active = false;

    private void Update()
    {
        if (timerP1Active)
        {
            timerP1 += Time.deltaTime;
        }
        if (timerP2Active)
        {
            timerP2 += Time.deltaTime;
        }
    }

    /// <summary>
    /// Player numbers other than 1 or 2 send nothing.
    /// </summary>
    public void LogSequenceCompletionTime(int player, float completionTime)
    {
        if (player == 1)
        {
            Analytics.CustomEvent("sequenceCompletionTime", new Dictionary<string, object>
            {
                { "P1SequenceCompletionTime", completionTime },
            });
        }
        else if (player == 2)
        {
            Analytics.CustomEvent("sequenceCompletionTime", new Dictionary<string, object>
            {
                { "P2SequenceCompletionTime", completionTime },
            });
        }
    }

    /// <summary>
    /// Carries no player number, so both players' reaction times share one event key.
    /// </summary>
    public void LogReactionTime(float reactionTime)
    {
        Analytics.CustomEvent("reactionTime", new Dictionary<string, object>
        {
            { "ReactionTime", reactionTime },
        });
    }

    /// <summary>
    /// Sends both win totals in a single gameOver event.
    /// </summary>
    public void EndGameResults(int wins1, int wins2)
    {
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            { "player1Wins", wins1 },
            { "player2Wins", wins2 },
        });
    }
}

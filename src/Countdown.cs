/*
 * Runs a 3, 2, 1, GO countdown on one Text and then starts a ButtonSequence round; Ready later
 * re-enables the begin button with a Play Again label.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour
{
    public Text countdownText;
    public Button beginButton;
    private int countdown = 3;

    private ButtonSequence butseq;

    // Start is called before the first frame update
    void Start()
    {
        butseq = GameObject.Find("Image Generator").GetComponent<ButtonSequence>();
        beginButton.Select();

        if (beginButton == null)
            BeginCountdown();
    }

    /// <summary>
    /// Shows 3 at once; after a one second delay, DecreaseTimeRemaining runs every second, showing
    /// 2, then 1, then GO! at three seconds. At four seconds the text hides, the repeat is
    /// cancelled and the round starts.
    /// </summary>
    public void BeginCountdown()
    {
        ResetUI();

        // The button stays disabled through the round until Ready runs.
        beginButton.interactable = false;
        countdown = 3;
        countdownText.text = countdown.ToString();
        countdownText.enabled = true;
        InvokeRepeating("DecreaseTimeRemaining", 1, 1);
    }

    private void DecreaseTimeRemaining()
    {
        countdown--;

        if (countdown == 0)
        {
            countdownText.text = "GO!";
        }
        else if (countdown == -1)
        {
            countdownText.enabled = false;
            CancelInvoke("DecreaseTimeRemaining");
            CountdownComplete();
        }
        else
            countdownText.text = countdown.ToString();
    }

    private void ResetUI()
    {
        butseq.timeRemaining = butseq.roundTime;
        var emission = butseq.ps.emission;
        emission.enabled = false;

        // The previous round's sequence images are destroyed before StartGame spawns new ones.
        for (int i = 0; i < butseq.sequence.Length; i++)
        {
            Destroy(butseq.sequence[i]);
        }
        butseq.explText.enabled = false;
    }

    private void CountdownComplete()
    {
        butseq.StartGame();
        countdown = 3;
    }

    public void Ready()
    {
        beginButton.interactable = true;
        beginButton.transform.GetChild(0).GetComponent<Text>().text = "Play Again";
    }
}

/*
 * Runs the match between the two button sequences. The first key press after loading, or after an
 * unfinished round ends, calls BeginCountdown, which clears the previous arrows, starts both
 * sequences and counts down from 3 before setting gameActive. RoundOver stops both players,
 * records the win and lights the next win image; at three wins it hands off to GameOver, which
 * shows the end screen and logs the totals. Escape reloads build index 0 at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public Text countdownText;
    private int countdown = 3;

    public Button beginButton;
    /// <summary>
    /// True at load, cleared when a round starts, and set again only by RoundOver while neither
    /// player has three wins.
    /// </summary>
    private bool canContinue = true;

    [HideInInspector]
    public bool gameActive;             //Allows for temporary stops to the game (Between rounds)

    private int round;

    private int wins1, wins2;
    public Image[] winIm1, winIm2;      //Arrays of the win images that will appear
    private Image[][] winIms;

    private Color blackScreenAlpha;

    private Text transText;
    public Text explText;
    public Text roundText;
    public Text pressText;

    private GameObject overlay;

    private GameObject dodgeUI1, dodgeUI2;
    private GameObject endGameUI;

    //Fade settings
    public float fadeRate = 0.2f;

    //Game settings
    public float penaltyTime = 1f;

    [HideInInspector]
    public float timeRemaining;

    private ParticleSystem ps;

    private Animator anim;
    public ButtonSequence1 butseqP1;
    public ButtonSequence2 butseqP2;
    public Aiming1 aim1;
    public Aiming2 aim2;

    private AnalyticsManager am;

    // Start is called before the first frame update
    void Start()
    {
        // RegisterWin reads index wins - 1 from these, so each player's array needs at least three
        // images.
        winIms = new Image[2][];
        winIms[0] = winIm1;
        winIms[1] = winIm2;

        // GameObject.Find only returns active objects, so these are looked up before being hidden
        // and kept as references for later.
        dodgeUI1 = GameObject.Find("Dodge UI 1");
        dodgeUI2 = GameObject.Find("Dodge UI 2");
        dodgeUI1.SetActive(false);
        dodgeUI2.SetActive(false);

        endGameUI = GameObject.Find("End Game UI");
        endGameUI.SetActive(false);

        overlay = GameObject.Find("Instruction Overlay");

        ps = GameObject.Find("Particle System").GetComponent<ParticleSystem>();

        anim = GameObject.Find("Black Screen").GetComponent<Animator>();

        beginButton.Select();

        am = GetComponent<AnalyticsManager>();
    }

    public void BeginCountdown()
    {
        // StartCoroutine runs ResetUI up to its yield at once, so the old arrows are marked for
        // destruction and the round number rises before either sequence starts.
        StartCoroutine(ResetUI());

        butseqP1.StartGame();
        butseqP2.StartGame();
        // Ticks at 1, 2, 3 and 4 seconds show 2, 1 and GO!, then hide the text; the arrows appear
        // after 0.25 s, but keys are read only once GO! sets gameActive.
        InvokeRepeating("DecreaseTimeRemaining", 1f, 1f);
    }

    void DecreaseTimeRemaining()
    {
        countdown--;

        if (countdown == 0)
        {
            countdownText.text = "GO!";
            CountdownComplete();
        }

        else if (countdown == -1)
        {
            countdownText.enabled = false;
            CancelInvoke("DecreaseTimeRemaining");
            countdownText.text = countdown.ToString();
        }

        else
        {
            countdownText.text = countdown.ToString();
        }
    }

    IEnumerator ResetUI()
    {
        beginButton.interactable = false;
        round++;
        roundText.text = "Round " + round;

        countdown = 3;
        countdownText.text = countdown.ToString();
        countdownText.enabled = true;

        explText.text = "Press keys in the\norder shown";
        explText.enabled = true;

        dodgeUI1.SetActive(true);
        dodgeUI2.SetActive(true);

        var em = ps.emission;
        em.enabled = false;

        //Reset the images
        for (int i = 0; i < butseqP1.sequenceP1.Length; i++)
        {
            // One loop over sequenceP1's length destroys both players' arrows, so both sequences
            // need the same count; Destroy takes effect at the end of the frame.
            Destroy(butseqP1.sequenceP1[i]);
            Destroy(butseqP2.sequenceP2[i]);
        }

        aim1.playerImage.color = Color.white;
        aim2.playerImage.color = Color.white;

        yield return null;
    }

    void CountdownComplete()
    {
        gameActive = true;
        explText.enabled = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(0);
        }

        if (canContinue && Input.anyKeyDown)
        {
            // Cleared at once so later key presses cannot start another countdown while this round
            // runs.
            canContinue = false;
            BeginCountdown();
            pressText.enabled = false;
            overlay.SetActive(false);
        }
    }

    public IEnumerator RoundOver(int winner)
    {
        gameActive = false;
        //0 = Draw
        //1 = Player 1
        //2 = Player 2
        butseqP1.GameOver();
        butseqP2.GameOver();
        explText.enabled = false;

        yield return new WaitForSeconds(1.6f);

        switch (winner)
        {
            //No winner
            case 0:
                explText.text = "No winner!";
                break;

            //Player 1
            case 1:
                wins1++;
                RegisterWin(winner);
                explText.text = "Player 1 Wins!";
                explText.enabled = true;
                if (wins1 >= 3)
                {
                    GameOver(winner);
                    beginButton.transform.GetChild(0).GetComponent<Text>().text = "Esc to Quit";
                    // Leaving here skips re-enabling canContinue, so after a match win only Escape
                    // or the end-game UI can move on.
                    yield break;
                }
                break;

            //Player 2
            case 2:
                wins2++;
                RegisterWin(winner);
                explText.text = "Player 2 Wins!";
                explText.enabled = true;
                if (wins2 >= 3)
                {
                    GameOver(winner);
                    beginButton.transform.GetChild(0).GetComponent<Text>().text = "Esc to Quit";
                    yield break;
                }
                break;

        }

        yield return new WaitForSeconds(1.2f);
        canContinue = true;
        pressText.text = "Press any key\nto continue";
        pressText.enabled = true;
    }

    void RegisterWin(int winner)
    {
        // Both players' latest win image is raised on every win; with wins1 = 2 and wins2 = 1 this
        // raises winIm1[1] and winIm2[0].
        if (wins1 > 0) aim1.AlphaUp(winIms[0][wins1 - 1]);
        if (wins2 > 0) aim2.AlphaUp(winIms[1][wins2 - 1]);
    }
    
    public void GameOver(int winner)
    {
        gameActive = false;
        butseqP1.GameOver();
        butseqP2.GameOver();

        switch (winner)
        {
            //No winner
            case 0:
                explText.text = "No winner!";
                break;

            //Player 1
            case 1:
                explText.text = "Player 1 Wins!";
                var ef1 = ps.emission;
                ef1.enabled = true;
                break;

            //Player 2
            case 2:
                explText.text = "Player 2 Wins!";
                var ef2 = ps.emission;
                ef2.enabled = true;
                break;

        }

        endGameUI.SetActive(true);
        // The button is found only after endGameUI is active, since Find skips inactive objects;
        // selecting it gives it keyboard focus.
        Button restart = GameObject.Find("Restart Button").GetComponent<Button>();
        restart.Select();

        am.EndGameResults(wins1, wins2);
    }

    public IEnumerator Transition()
    {
        // Both fades set the same "Fade" trigger three seconds apart, so the animator controller's
        // transitions decide which way each fade goes.
        StartCoroutine(FadeToBlack());
        yield return new WaitForSeconds(3f);
        StartCoroutine(FadeFromBlack());
    }

    IEnumerator FadeFromBlack()
    {
        anim.SetTrigger("Fade");
        yield return null;
    }

    IEnumerator FadeToBlack()
    {
        anim.SetTrigger("Fade");
        yield return null;
    }

    public IEnumerator ReadyGameUI()
    {
        // With no yield statement this is an ordinary method: its body runs as soon as it is
        // called, and it returns null.
        GameObject.Find("Main Menu UI").SetActive(false);
        GameObject.Find("2-Player Game").SetActive(true);
        return null;
    }


}

/*
 * Mirrors the player 1 aiming logic for player 2, with the same hit window, dodge timing and
 * cooldown bar. Return fires while aiming is active and Right Shift dodges. A shot starts the
 * timerP1 reaction timer, which the opposing Aiming1's dodge stops and logs. The shot ends the
 * round in this player's favour only if that Aiming1 is not dodging when fireTime elapses;
 * otherwise aiming is dimmed and ButtonSequence2's penalty runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Aiming2 : MonoBehaviour
{
    /// <summary>
    /// Opened by Activate and closed on a shot, a miss or Deactivate; only while it is true does
    /// the handle sweep.
    /// </summary>
    [HideInInspector] public bool active;
    public int player;
    [HideInInspector] public bool dodge = false;
    private bool dodgeReady = true;
    private GameObject p2;
    public Image playerImage;
    public Image crouching;
    private Scrollbar sb;
    public Image bar;
    public Image handle;
    public Image targetArea;
    public Image cooldownBar;
    public Image cooldownPanel;
    /// <summary>
    /// Elapsed cooldown seconds; DodgeCooldown resets it and Update advances it each frame while
    /// dodgeReady is false.
    /// </summary>
    private float cooldown;
    public Text dodgeText;
    public Image dodgeKeyImage;
    public Image fireHint;
    [HideInInspector] public AudioSource aud;

    public Aiming1 aim;
    public ButtonSequence2 butseq;
    private GameManager gm;
    private AnalyticsManager am;
    private VariableHolder vh;

    void Start()
    {
        gm = GameObject.FindWithTag("Game Manager").GetComponent<GameManager>();
        am = GameObject.FindWithTag("Game Manager").GetComponent<AnalyticsManager>();
        vh = GameObject.FindWithTag("Game Manager").GetComponent<VariableHolder>();
        p2 = GameObject.Find("Player 2 Avatar");
        sb = GetComponent<Scrollbar>();
        aud = p2.GetComponent<AudioSource>();

        AlphaDown(fireHint);
        AlphaDown(bar);
        AlphaDown(targetArea);
        AlphaDown(handle);

        AlphaOff(cooldownBar);
        AlphaOff(cooldownPanel);
    }

    void Update()
    {
        if (!dodgeReady)
        {
            cooldown += Time.deltaTime;
            cooldownBar.fillAmount = cooldown / vh.dodgeCooldown;
        }

        if (active)
        {
            Move();
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Only a handle strictly between 0.43 and 0.57 counts; any other position when
                // Return is pressed triggers the penalty sequence instead.
                if (sb.value > 0.43f && sb.value < 0.57f)
                {
                    StartCoroutine(Fire());
                }
                else
                {
                    StartCoroutine(butseq.WrongButtonPressed(true));
                    active = false;
                }
            }
        }

        if (gm.gameActive && Input.GetKeyDown(KeyCode.RightShift))
        {
            StartCoroutine(Dodge());
        }
    }

    public void Move()
    {
        // The +0.5 shifts this sweep a quarter cycle against player 1's bar: at Time.time 0,
        // PingPong gives 0.5, so this handle starts at the centre while player 1's starts at 0.
        sb.value = Mathf.SmoothStep(0.0f, 1, Mathf.PingPong((Time.time * vh.scrollSpeed)+0.5f, 1));
    }

    IEnumerator Fire()
    {
        active = false;

        // Starts player 1's reaction timer from zero at the cock sound.
        am.timerP1 = 0f;
        am.timerP1Active = true;

        aud.clip = vh.cock;
        aud.Play();
        yield return new WaitForSeconds(vh.fireTime);

        if (gm.gameActive)
        {
            aud.clip = vh.bang;
            aud.Play();

            if (!aim.dodge)
            {
                StartCoroutine(gm.RoundOver(player));
                // Marks the opponent's avatar red to show the hit.
                aim.playerImage.color = Color.red;
            }
            else
            {
                // A dodged shot dims the aiming visuals and sends this player back through the
                // penalty sequence.
                Deactivate();
                StartCoroutine(butseq.WrongButtonPressed(true));
            }
        }
        am.timerP1Active = false;
    }

    IEnumerator Dodge()
    {
        if (dodgeReady)
        {
            dodge = true;

            // Only a running timer is logged, so dodging with no shot in flight records nothing.
            if (am.timerP2Active)
            {
                am.timerP2Active = false;
                am.LogReactionTime(am.timerP2);
            }

            dodgeText.enabled = false;
            dodgeKeyImage.enabled = false;

            playerImage.enabled = false;
            crouching.enabled = true;
            StartCoroutine(DodgeCooldown());
            // For dodgeTime seconds the crouching image replaces the avatar and dodge stays true.
            yield return new WaitForSeconds(vh.dodgeTime);
            dodge = false;
            crouching.enabled = false;
            playerImage.enabled = true;
        }
    }

    IEnumerator DodgeCooldown()
    {
        dodgeReady = false;
        cooldown = 0;

        cooldownBar.fillAmount = cooldown;
        AlphaUp(cooldownBar);
        // The cooldown bar becomes fully opaque and its panel goes to 10% alpha; both are hidden
        // again when the cooldown ends.
        AlphaDown(cooldownPanel);

        yield return new WaitForSeconds(vh.dodgeCooldown);

        dodgeReady = true;
        dodgeText.enabled = true;
        dodgeKeyImage.enabled = true;
        AlphaOff(cooldownBar);
        AlphaOff(cooldownPanel);
    }

    public void Activate()
    {
        active = true;
        butseq.keysActive = false;
        AlphaUp(fireHint);
        AlphaUp(bar);
        AlphaUp(targetArea);
        AlphaUp(handle);
    }

    public void Deactivate()
    {
        active = false;
        AlphaDown(fireHint);
        AlphaDown(bar);
        AlphaDown(targetArea);
        AlphaDown(handle);
    }

    public void AlphaUp(Image img)
    {
        Color temp = img.color;
        temp.a = 1;
        img.color = temp;
    }

    public void AlphaDown(Image img)
    {
        Color temp = img.color;
        temp.a = 0.1f;
        img.color = temp;
    }

    public void AlphaOff(Image img)
    {
        Color temp = img.color;
        temp.a = 0;
        img.color = temp;
    }
}

/*
 * Runs player 1's side of a duel. While aiming is active, a scrollbar handle sweeps back and
 * forth, and Space inside the centre window fires. Q starts a timed dodge that is followed by a
 * cooldown. A shot starts the opponent's reaction timer on the AnalyticsManager, and the opposing
 * Aiming2's dodge stops and logs that timer. The shot wins the round only if that Aiming2's dodge
 * flag is false when it lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Aiming1 : MonoBehaviour
{
    /// <summary>
    /// Set by Activate and cleared on firing, on a miss or by Deactivate; while true, Update moves
    /// the handle and reads Space.
    /// </summary>
    [HideInInspector] public bool active;
    public int player;
    /// <summary>
    /// True only during the dodgeTime window of Dodge; the opposing Aiming2 reads it when its shot
    /// lands.
    /// </summary>
    [HideInInspector] public bool dodge = false;
    private bool dodgeReady = true;
    private GameObject p1;
    public Image playerImage;
    public Image crouching;
    private Scrollbar sb;
    public Image bar;
    public Image handle;
    public Image targetArea;
    public Image cooldownBar;
    public Image cooldownPanel;
    private float cooldown;
    public Text dodgeText;
    public Image dodgeKeyImage;
    public Image fireHint;
    [HideInInspector] public AudioSource aud;

    public Aiming2 aim;
    public ButtonSequence1 butseq;
    private GameManager gm;
    private AnalyticsManager am;
    private VariableHolder vh;

    void Start()
    {
        gm = GameObject.FindWithTag("Game Manager").GetComponent<GameManager>();
        am = GameObject.FindWithTag("Game Manager").GetComponent<AnalyticsManager>();
        vh = GameObject.FindWithTag("Game Manager").GetComponent<VariableHolder>();
        p1 = GameObject.Find("Player 1 Avatar");
        sb = GetComponent<Scrollbar>();
        aud = p1.GetComponent<AudioSource>();

        //set alpha to 10%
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
            // Fill rises linearly: with dodgeCooldown 2, one second in gives 1 / 2 = 0.5.
            cooldownBar.fillAmount = cooldown / vh.dodgeCooldown;
        }

        if (active)
        {
            Move();
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // The hit window is the open interval 0.43 to 0.57 around the bar's centre, so a
                // handle at exactly 0.43 or 0.57 counts as a miss.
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

        if (gm.gameActive)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                StartCoroutine(Dodge());
            }
        }
    }

    public void Move()
    {
        // PingPong walks 0 to 1 and back once every 2 / scrollSpeed seconds, and SmoothStep eases
        // the ends, so the handle is fastest through the centre window; with scrollSpeed 0.5 and
        // Time.time 1, PingPong gives 0.5 and the handle sits at 0.5.
        sb.value = Mathf.SmoothStep(0.0f, 1, Mathf.PingPong(Time.time * vh.scrollSpeed, 1));
    }

    IEnumerator Fire()
    {
        active = false;

        // The opponent's timer starts at the cock sound, so it measures from here until player 2
        // dodges.
        am.timerP2 = 0f;
        am.timerP2Active = true;

        aud.clip = vh.cock;
        aud.Play();

        yield return new WaitForSeconds(vh.fireTime);

        if (gm.gameActive)
        {
            aud.clip = vh.bang;
            aud.Play();

            // Dodge state is sampled only when the shot lands, so a dodge must cover the moment
            // fireTime elapses.
            if (!aim.dodge)
            {
                StartCoroutine(gm.RoundOver(player));
                aim.playerImage.color = Color.red;
            }
            else
            {
                Deactivate();
                StartCoroutine(butseq.WrongButtonPressed(true));
            }
        }
        am.timerP2Active = false;
    }

    IEnumerator Dodge()
    {
        // When dodgeReady is false the key press is ignored and the coroutine ends at once.
        if (dodgeReady)
        {
            dodge = true;

            if (am.timerP1Active)
            {
                am.timerP1Active = false;
                am.LogReactionTime(am.timerP1);
            }

            dodgeText.enabled = false;
            dodgeKeyImage.enabled = false;

            playerImage.enabled = false;
            crouching.enabled = true;
            StartCoroutine(DodgeCooldown());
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

/*
 * Runs player one's round on the W, A, S and D keys. StartGame schedules GenerateImages, which
 * spawns four arrows under this object, and AssignImages then deals them a shuffled order of the
 * reference sprites and turns on input and the timer. Update checks each press against the current
 * arrow: correct presses advance through CorrectButtonPressed until SequenceComplete arms aim, and
 * wrong ones run the WrongButtonPressed penalty, which ends by dealing a new order. Keys count
 * only while gm.gameActive and keysActive are both true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonSequence1 : MonoBehaviour
{

    [HideInInspector]
    public bool keysActive;
    /// <summary>
    /// Index of the arrow to press next; it also indexes playerSprites and vh.correctKeySounds, so
    /// both need an entry for every arrow.
    /// </summary>
    private int currentKey;

    public GameObject image;
    /// <summary>
    /// At 4, AssignImages deals a permutation so each direction appears exactly once; any other
    /// count draws sprites at random, with repeats allowed.
    /// </summary>
    private int noOfImages = 4;
    private float imageGap = 0f;

    [HideInInspector]
    public Image playerAvatar;
    public Sprite[] playerSprites;

    public Sprite[] refSpritesP1;           //These are for the Inspector (And may be manually changed)
    private Sprite[] gameSpritesP1;            //This will be the array that changes images as the game goes

    [HideInInspector]
    public GameObject[] sequenceP1;

    private RectTransform rt;

    public Animator anim;

    private GameManager gm;
    public Aiming1 aim;

    private VariableHolder vh;

    private AnalyticsManager am;

    /// <summary>
    /// Seconds since this round's arrows appeared; it is zeroed when the arrows are generated and
    /// again on each penalty.
    /// </summary>
    private float timer;
    private bool timerActive;


    void Start()
    {
        rt = GetComponent<RectTransform>();

        gm = GameObject.Find("Game Manager").GetComponent<GameManager>();
        vh = GameObject.FindWithTag("Game Manager").GetComponent<VariableHolder>();
        // Four fixed slots: AssignImages copies every entry of refSpritesP1 into this array before
        // shuffling it.
        gameSpritesP1 = new Sprite[4];

        playerAvatar = GameObject.Find("Player 1 Avatar").GetComponent<Image>();
        playerAvatar.sprite = playerSprites[0];

        am = GameObject.Find("Game Manager").GetComponent<AnalyticsManager>();
    }

    public void StartGame()
    {
        currentKey = 0;
        playerAvatar.sprite = playerSprites[currentKey];

        // Invoke finds the method by its name string, so renaming GenerateImages would stop the
        // arrows appearing without any compile error.
        Invoke("GenerateImages", 0.25f);
    }

    void GenerateImages()
    {
        float incX = 0f;

        RectTransform rtp = transform.parent.GetComponent<RectTransform>();
        for (int i = 0; i < noOfImages; i++)
        {
            // Arrows start two thirds of the parent's width left of this object and step right by
            // one arrow width plus imageGap; with a parent 300 wide and 50 high and unstretched
            // anchors, each arrow is 100 square and the four sit at x - 200, x - 100, x and x +
            // 100.
            GameObject go = Instantiate(image, new Vector3(rt.position.x - rtp.rect.width/1.5f + incX, rt.position.y, rt.position.z), rt.rotation);
            go.transform.SetParent(transform);
            go.tag = "Image1";
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(rtp.rect.height * 2, rtp.rect.height * 2);
            incX += go.GetComponent<RectTransform>().rect.width + imageGap;
        }
        sequenceP1 = new GameObject[noOfImages];

        for (int i = 0; i < sequenceP1.Length; i++)
        {
            // The arrows just made are the last noOfImages children, in their left-to-right order.
            sequenceP1[i] = transform.GetChild(transform.childCount - noOfImages + i).gameObject;
        }

        // The completion time counts from when this round's arrows appear.
        timer = 0;
        AssignImages();

    }

    void AssignImages()
    {
        for (int i = 0; i < refSpritesP1.Length; i++)
        {
            gameSpritesP1[i] = refSpritesP1[i];
        }

        // Shuffling a fresh copy leaves refSpritesP1 in its fixed order, which Update relies on to
        // map index 0 to up, 1 to left, 2 to down and 3 to right.
        RandomiseArray(gameSpritesP1);

        if (sequenceP1.Length == 4)
        {
            for (int i = 0; i < sequenceP1.Length; i++)
            {
                sequenceP1[i].GetComponent<Image>().sprite = gameSpritesP1[i];
            }
        }

        else
        {
            for (int i = 0; i < sequenceP1.Length; i++)
            {
                sequenceP1[i].GetComponent<Image>().sprite = gameSpritesP1[Random.Range(0, gameSpritesP1.Length)];
            }
        }

        keysActive = true;
        timerActive = true;

    }

    void RandomiseArray(Sprite[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            // The upper bound of the int overload of Random.Range is exclusive, so i + 1 lets
            // element i stay in place and every one of the 24 orderings can occur.
            int rnd = Random.Range(0, i + 1);
            Sprite temp = array[i];
            array[i] = array[rnd];
            array[rnd] = temp;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The expected key comes from comparing the current arrow's sprite reference with each
        // refSpritesP1 entry; only the other three direction keys count as wrong, and any
        // unrelated key is ignored.
        if (gm.gameActive && keysActive)
        {
            // UP Key
            if (sequenceP1[currentKey].GetComponent<Image>().sprite == refSpritesP1[0])
            {
                if (Input.GetKeyDown(KeyCode.W))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                {
                    // The coroutine clears keysActive before its first yield, so later presses
                    // cannot start a second penalty while this one runs.
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            //LEFT Key
            else if (sequenceP1[currentKey].GetComponent<Image>().sprite == refSpritesP1[1])
            {
                if (Input.GetKeyDown(KeyCode.A))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            // DOWN Key
            else if (sequenceP1[currentKey].GetComponent<Image>().sprite == refSpritesP1[2])
            {
                if (Input.GetKeyDown(KeyCode.S))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.D))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            // RIGHT Key
            else if (sequenceP1[currentKey].GetComponent<Image>().sprite == refSpritesP1[3])
            {
                if (Input.GetKeyDown(KeyCode.D))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.W))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }
        }

        if (timerActive)
        {
            timer += Time.deltaTime;
        }
    }

    void CorrectButtonPressed()
    {
        // The sound is chosen by position in the sequence, so the four presses play
        // vh.correctKeySounds[0] through [3] in turn.
        aim.aud.clip = vh.correctKeySounds[currentKey];

        aim.aud.Play();

        Color temp = sequenceP1[currentKey].GetComponent<Image>().color;
        temp.a = 0.5f;
        sequenceP1[currentKey].GetComponent<Image>().color = temp;

        // On the last arrow (currentKey 3 of 4) there is nothing to advance to, so the sequence
        // completes instead.
        if (currentKey < sequenceP1.Length - 1)
        {
            currentKey++;
            playerAvatar.sprite = playerSprites[currentKey];
        }

        else
        {
            SequenceComplete();
        }
    }

    /// <summary>
    /// Penalty for a wrong key (aiming false) or a miss while aiming (aiming true): the first half
    /// of gm.penaltyTime shows the error and the second half keeps the arrows hidden, after which a
    /// new order is dealt; with penaltyTime 1 that is 0.5 s red and 0.5 s blank.
    /// </summary>
    public IEnumerator WrongButtonPressed(bool aiming)
    {
        keysActive = false;
        timerActive = false;

        if (aiming)
        {
            aim.bar.color = Color.red;

            if (aim.active)
            {
                aim.aud.clip = vh.wrongKeySound;

                aim.aud.Play();
            }
        }

        else
        {
            sequenceP1[currentKey].GetComponent<Image>().color = Color.red;

            aim.aud.clip = vh.wrongKeySound;

            aim.aud.Play();
        }

        yield return new WaitForSeconds(gm.penaltyTime / 2);

        for (int i = 0; i < sequenceP1.Length; i++)
        {
            sequenceP1[i].GetComponent<Image>().enabled = false;
            
        }

        // Progress restarts from the first arrow, and the timer stays stopped at zero until
        // AssignImages starts it again, so the hidden half is not counted.
        currentKey = 0;
        timer = 0;
        playerAvatar.sprite = playerSprites[currentKey];
        aim.bar.color = Color.white;

        aim.Deactivate();

        yield return new WaitForSeconds(gm.penaltyTime / 2);

        AssignImages();

        for (int i = 0; i < sequenceP1.Length; i++)
        {
            Color temp = sequenceP1[i].GetComponent<Image>().color;
            temp.a = 1;
            sequenceP1[i].GetComponent<Image>().color = temp;
            sequenceP1[i].GetComponent<Image>().color = Color.white;
            sequenceP1[i].GetComponent<Image>().enabled = true;
        }

        keysActive = true;
    }

    /// <summary>
    /// Arms the shot and stops the timer, so the logged time covers the span from when the arrows
    /// appear to the last correct key. A penalty resets it to zero as well.
    /// </summary>
    void SequenceComplete()
    {
        aim.Activate();
        timerActive = false;

        //Analytics
        am.LogSequenceCompletionTime(1, timer);
    }

    public void GameOver()
    {
        keysActive = false;
        aim.Deactivate();
    }
}

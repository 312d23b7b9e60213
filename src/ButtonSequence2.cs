/*
 * Runs player two's round on the arrow keys. StartGame schedules GenerateImages, which spawns four
 * arrows under this object, and AssignImages then deals them a shuffled order of the reference
 * sprites and turns on input and the timer. Each frame Update matches a press against the current
 * arrow's sprite, sending correct presses to CorrectButtonPressed and wrong ones to the
 * WrongButtonPressed coroutine. Finishing the row arms aim and logs the elapsed time under player
 * number 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonSequence2 : MonoBehaviour
{

    [HideInInspector]
    public bool keysActive;
    /// <summary>
    /// Position of the next arrow to press; playerSprites and vh.correctKeySounds are indexed by it
    /// too, so each needs one entry per arrow.
    /// </summary>
    private int currentKey;

    public GameObject image;
    private int noOfImages = 4;
    private float imageGap = 0f;

    [HideInInspector]
    public Image playerAvatar;
    public Sprite[] playerSprites;

    public Sprite[] refSpritesP2;           //These are for the Inspector (And may be manually changed)
    private Sprite[] gameSpritesP2;            //This will be the array that changes images as the game goes

    [HideInInspector]
    public GameObject[] sequenceP2;

    private RectTransform rt;

    public Animator anim;

    private GameManager gm;
    public Aiming2 aim;

    private VariableHolder vh;

    private AnalyticsManager am;

    private float timer;
    private bool timerActive;


    void Start()
    {
        rt = GetComponent<RectTransform>();

        // GameManager is looked up by object name and VariableHolder by tag, both "Game Manager",
        // so the scene needs an object matching each.
        gm = GameObject.Find("Game Manager").GetComponent<GameManager>();
        vh = GameObject.FindWithTag("Game Manager").GetComponent<VariableHolder>();
        // Sized for four sprites: AssignImages copies the whole of refSpritesP2 into it before
        // each shuffle.
        gameSpritesP2 = new Sprite[4];

        playerAvatar = GameObject.Find("Player 2 Avatar").GetComponent<Image>();
        playerAvatar.sprite = playerSprites[0];

        am = GameObject.Find("Game Manager").GetComponent<AnalyticsManager>();
    }

    public void StartGame()
    {
        currentKey = 0;
        playerAvatar.sprite = playerSprites[currentKey];

        // The string-based Invoke runs GenerateImages 0.25 s later; a renamed method would fail
        // only at run time.
        Invoke("GenerateImages", 0.25f);
    }

    void GenerateImages()
    {
        float incX = 0f;

        RectTransform rtp = transform.parent.GetComponent<RectTransform>();
        for (int i = 0; i < noOfImages; i++)
        {
            // Each arrow is placed at this object's x minus two thirds of the parent width, plus
            // the widths already laid out; a parent 300 by 50 gives 100-square arrows at x - 200,
            // x - 100, x and x + 100, assuming unstretched anchors.
            GameObject go = Instantiate(image, new Vector3(rt.position.x - rtp.rect.width / 1.5f + incX, rt.position.y, rt.position.z), rt.rotation);
            go.transform.SetParent(transform);
            // The tag must exist in the project's tag list, or assigning it throws.
            go.tag = "Image2";
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(rtp.rect.height * 2, rtp.rect.height * 2);
            // Width is read after sizeDelta is set, so the step matches the resized arrow rather
            // than the prefab.
            incX += go.GetComponent<RectTransform>().rect.width + imageGap;
        }
        sequenceP2 = new GameObject[noOfImages];

        for (int i = 0; i < sequenceP2.Length; i++)
        {
            // The arrows just made are the last noOfImages children, in their left-to-right order.
            sequenceP2[i] = transform.GetChild(transform.childCount - noOfImages + i).gameObject;
        }

        // The completion time counts from when this round's arrows appear.
        timer = 0;
        AssignImages();
    }

    void AssignImages()
    {
        for (int i = 0; i < refSpritesP2.Length; i++)
        {
            gameSpritesP2[i] = refSpritesP2[i];
        }

        // The reference array keeps its order, which Update relies on to tie index 0 to up, 1 to
        // left, 2 to down and 3 to right.
        RandomiseArray(gameSpritesP2);

        if (sequenceP2.Length == 4)
        {
            for (int i = 0; i < sequenceP2.Length; i++)
            {
                sequenceP2[i].GetComponent<Image>().sprite = gameSpritesP2[i];
            }
        }

        else
        {
            for (int i = 0; i < sequenceP2.Length; i++)
            {
                sequenceP2[i].GetComponent<Image>().sprite = gameSpritesP2[Random.Range(0, gameSpritesP2.Length)];
            }
        }
        // Setting both flags here restarts input and timing after the first generation and after
        // every penalty alike.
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
        // Only the three other arrow keys count as mistakes; any other key is ignored, and a
        // correct key wins if several arrow keys go down in the same frame.
        if (gm.gameActive && keysActive)
        {
            // UP Key
            if (sequenceP2[currentKey].GetComponent<Image>().sprite == refSpritesP2[0])
            {
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            //LEFT Key
            else if (sequenceP2[currentKey].GetComponent<Image>().sprite == refSpritesP2[1])
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            // DOWN Key
            else if (sequenceP2[currentKey].GetComponent<Image>().sprite == refSpritesP2[2])
            {
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.RightArrow))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }

            // RIGHT Key
            else if (sequenceP2[currentKey].GetComponent<Image>().sprite == refSpritesP2[3])
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    CorrectButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    StartCoroutine(WrongButtonPressed(false));
                }
            }
        }

        // The timer advances whenever timerActive is set, without checking gm.gameActive.
        if (timerActive)
        {
            timer += Time.deltaTime;
        }
    }

    void CorrectButtonPressed()
    {
        aim.aud.clip = vh.correctKeySounds[currentKey];

        aim.aud.Play();

        Color temp = sequenceP2[currentKey].GetComponent<Image>().color;
        temp.a = 0.5f;
        sequenceP2[currentKey].GetComponent<Image>().color = temp;

        // With four arrows, the press on index 3 completes the sequence instead of advancing.
        if (currentKey < sequenceP2.Length - 1)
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
    /// Shared penalty for a wrong key (aiming false) or a missed shot (aiming true); gm.penaltyTime
    /// is split in two halves, one showing the error and one with the arrows hidden, before a fresh
    /// shuffle is dealt.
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
            sequenceP2[currentKey].GetComponent<Image>().color = Color.red;

            aim.aud.clip = vh.wrongKeySound;

            aim.aud.Play();
        }

        yield return new WaitForSeconds(gm.penaltyTime / 2);

        for (int i = 0; i < sequenceP2.Length; i++)
        {
            sequenceP2[i].GetComponent<Image>().enabled = false;
            
        }

        // The timer stays at zero and stopped until AssignImages runs, so the hidden half of the
        // penalty is never logged.
        currentKey = 0;
        timer = 0;
        playerAvatar.sprite = playerSprites[currentKey];
        aim.bar.color = Color.white;

        aim.Deactivate();

        yield return new WaitForSeconds(gm.penaltyTime / 2);

        // The new order is dealt and both flags are set again before the arrows are re-enabled,
        // all within the same frame.
        AssignImages();

        for (int i = 0; i < sequenceP2.Length; i++)
        {
            Color temp = sequenceP2[i].GetComponent<Image>().color;
            temp.a = 1;
            sequenceP2[i].GetComponent<Image>().color = temp;
            sequenceP2[i].GetComponent<Image>().color = Color.white;
            sequenceP2[i].GetComponent<Image>().enabled = true;
        }

        keysActive = true;
    }

    /// <summary>
    /// Arms the shot, freezes the timer and logs the time since the arrows appeared under player
    /// number 2.
    /// </summary>
    void SequenceComplete()
    {
        aim.Activate();
        timerActive = false;

        //Analytics
        am.LogSequenceCompletionTime(2, timer);
    }

    public void GameOver()
    {
        // Used by GameManager when a round or the match ends; it clears keysActive but leaves
        // timerActive as it is.
        keysActive = false;
        aim.Deactivate();
    }
}

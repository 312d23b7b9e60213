using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one player's key sequence: shows noOfImages arrow images, checks WASD presses against
/// them, restarts on a wrong key and hands over to aiming once all are hit.
/// </summary>
public class ButtonSequence : MonoBehaviour
{
    private bool gameActive = false;
    private bool inputActive = false;
    private int currentKey = 0;
    public float roundTime = 7;
    public float penaltyTime = 1f;
    public GameObject image;
    private int noOfImages = 4;
    private float imageGap = 50;
    public Text explText;
    public Image timerBar;
    [HideInInspector] public float timeRemaining;
    public Sprite[] refSprites;
    private Sprite[] gameSprites;
    [HideInInspector] public GameObject[] sequence;
    private RectTransform rt;
    public Animator anim;

    private Countdown cd;
    private Aiming aim;
    public ParticleSystem ps;


    private void Start()
    {
        timeRemaining = roundTime;
        rt = GetComponent<RectTransform>();
        cd = GameObject.Find("Game Manager").GetComponent<Countdown>();
        aim = GameObject.FindGameObjectWithTag("Scrollbar").GetComponent<Aiming>();
        gameSprites = new Sprite[4];
    }

    public void StartGame()
    {
        currentKey = 0;
        GenerateImages();
    }

    private void GenerateImages()
    {
        // Shifts this container left by half an image width before spawning, so the first image's
        // centre sits on the container's original anchor.
        GetComponent<RectTransform>().anchoredPosition = new Vector3(-image.GetComponent<RectTransform>().rect.width / 2, 0);

        float gap = 0;
        for (int i = 0; i < noOfImages; i++)
        {
            // Each image is placed gap units to the right of the previous one; with a 100-wide
            // image the x offsets are 0, 150, 300, 450.
            GameObject sequenceImage = Instantiate(image, new Vector3(rt.position.x + gap, rt.position.y, rt.position.z), rt.rotation);
            sequenceImage.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
            gap += image.GetComponent<RectTransform>().rect.width + imageGap;
        }

        // Picks up the spawned images in the order they were made, left to right: they are the
        // last noOfImages children of this container.
        sequence = new GameObject[noOfImages];
        for (int i = 0; i < sequence.Length; i++)
        {
            sequence[i] = transform.GetChild(transform.childCount - noOfImages + i).gameObject;
        }

        AssignImages();
    }

    private void AssignImages()
    {
        //fill game array with images from reference array
        for (int i = 0; i < refSprites.Length; i++)
        {
            // gameSprites was sized 4 in Start, so refSprites must hold no more than 4 entries;
            // refSprites order is relied on as up, left, down, right by Update.
            gameSprites[i] = refSprites[i];
        }

        //randomise sequence of game sprites 
        RandomiseArray(gameSprites);

        //if no of keys is 4, allocate sprites from game array in random order to each image
        if (sequence.Length == 4)
        {
            for (int i = 0; i < sequence.Length; i++)
            {
                sequence[i].GetComponent<Image>().sprite = gameSprites[i];
            }
        }
        //else select random images from sprite array
        else
        {
            // With any other key count directions are drawn independently, so repeats are
            // possible.
            for (int i = 0; i < sequence.Length; i++)
            {
                sequence[i].GetComponent<Image>().sprite = gameSprites[Random.Range(0, gameSprites.Length)];
            }
        }
        // Also called from the penalty path, where it turns input back on at once; the coroutine
        // clears inputActive again only after this returns, and restores it after the penalty
        // wait.
        gameActive = true;
        inputActive = true;

        explText.enabled = true;
    }

    private void RandomiseArray(Sprite[] array)
    {
        // Random.Range with int arguments excludes the upper bound, so i + 1 lets element i swap
        // with itself, keeping every permutation equally likely.
        for (int i = array.Length - 1; i > 0; i--)
        {
            int randomVar = Random.Range(0, i + 1);

            Sprite tempSprite = array[i];
            array[i] = array[randomVar];
            array[randomVar] = tempSprite;
        }
    }


    private void Update()
    {
        if (gameActive)
        {
            timeRemaining -= Time.deltaTime;
            // fillAmount is clamped to 0..1 by the Image, so the game-over check below fires once
            // timeRemaining reaches zero or below.
            timerBar.fillAmount = timeRemaining / roundTime;

            // inputActive is false during the penalty wait, so key presses are ignored then, while
            // the timer keeps running.
            if (inputActive)
            {
                //check for the up sprite
                if (sequence[currentKey].GetComponent<Image>().sprite == refSprites[0])
                {
                    //if player hits the correct key, run code
                    if (Input.GetKeyDown(KeyCode.W))
                    {
                        CorrectButtonPressed();
                    }
                    //if player hits the wrong key, incur penalty
                    else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                    {
                        StartCoroutine(WrongButtonPressed());
                    }
                }
                //check for the left sprite
                else if (sequence[currentKey].GetComponent<Image>().sprite == refSprites[1])
                {
                    //if player hits the correct key, run code
                    if (Input.GetKeyDown(KeyCode.A))
                    {
                        CorrectButtonPressed();
                    }
                    //if player hits the wrong key, incur penalty
                    else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                    {
                        StartCoroutine(WrongButtonPressed());
                    }
                }
                //check for the down sprite
                else if (sequence[currentKey].GetComponent<Image>().sprite == refSprites[2])
                {
                    //if player hits the correct key, run code
                    if (Input.GetKeyDown(KeyCode.S))
                    {
                        CorrectButtonPressed();
                    }
                    //if player hits the wrong key, incur penalty
                    else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.D))
                    {
                        StartCoroutine(WrongButtonPressed());
                    }
                }
                //check for the right sprite
                else if (sequence[currentKey].GetComponent<Image>().sprite == refSprites[3])
                {
                    //if player hits the correct key, run code
                    if (Input.GetKeyDown(KeyCode.D))
                    {
                        CorrectButtonPressed();
                    }
                    //if player hits the wrong key, incur penalty
                    else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.W))
                    {
                        StartCoroutine(WrongButtonPressed());
                    }
                }
            }
        }

        //if time runs out during the round run code
        if (gameActive && timerBar.fillAmount <= 0)
        {
            GameOver(false);
        }
    }

    private void CorrectButtonPressed()
    {
        //fade the pressed key
        Color temp = sequence[currentKey].GetComponent<Image>().color;
        temp.a = 0.5f;
        sequence[currentKey].GetComponent<Image>().color = temp;
        //proceed to next key
        if (currentKey < sequence.Length - 1)
        {
            currentKey++;
        }
        else
        {
            SequenceComplete();
        }
    }

    /// <summary>
    /// A wrong key blanks all images for penaltyTime, reshuffles the sequence and restarts from the
    /// first key.
    /// </summary>
    public IEnumerator WrongButtonPressed()
    {

        //disables visuals
        for (int i = 0; i < sequence.Length; i++)
        {
            sequence[i].GetComponent<Image>().enabled = false;
        }

        anim.SetTrigger("Red");

        //auto restarts sequence
        currentKey = 0;
        AssignImages();
        inputActive = false;

        //wait until end of penalty time
        yield return new WaitForSeconds(penaltyTime);

        // Restores full alpha, undoing the fade applied to keys already pressed.
        for (int i = 0; i < sequence.Length; i++)
        {
            Color temp = sequence[i].GetComponent<Image>().color;
            temp.a = 1;
            sequence[i].GetComponent<Image>().color = temp;
            sequence[i].GetComponent<Image>().enabled = true;
        }

        inputActive = true;
    }

    private void SequenceComplete()
    {
        // Hands the player over to the aim bar; keys keep being read here while gameActive holds.
        aim.active = true;
    }

    public void GameOver(bool won)
    {
        gameActive = false;
        inputActive = false;
        aim.active = false;
        // won is true for a win and false for a timeout or loss; a win also starts the particle
        // emission that ResetUI turns off again.
        explText.text = won ? "You Win!" : "You Lose!";
        if (won)
        {
            var emission = ps.emission;
            emission.enabled = true;
        }
        cd.Ready();
    }
}

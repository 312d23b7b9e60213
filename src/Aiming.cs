using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single-player aim bar: once ButtonSequence sets active, the handle sweeps and Space fires;
/// inside the target zone the round is won, outside it the sequence starts again.
/// </summary>
public class Aiming : MonoBehaviour
{
    [HideInInspector] public bool active;
    private Scrollbar sb;
    private ButtonSequence butseq;

    //Scrolling speed of the aim handle
    public float scrollSpeed = 1f;

    void Start()
    {
        sb = GetComponent<Scrollbar>();
        butseq = GameObject.Find("Image Generator").GetComponent<ButtonSequence>();
    }

    void Update()
    {
        if (active)
        {
            Move();
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Same 0.43 to 0.57 exclusive hit zone as the two-player aim bars.
                if (sb.value > 0.43f && sb.value < 0.57f)
                {
                    butseq.GameOver(true);
                }
                else
                {
                    active = false;
                    StartCoroutine(butseq.WrongButtonPressed());
                }
            }
        }
    }

    public void Move()
    {
        sb.value = Mathf.SmoothStep(0.0f, 1, Mathf.PingPong(Time.time * scrollSpeed, 1));
    }
}

using UnityEngine;

/// <summary>
/// Shared audio and timing values read by the sequence and aiming scripts.
/// </summary>
public class VariableHolder : MonoBehaviour
{

    public AudioClip cock, bang;
    public AudioClip[] correctKeySounds;
    public AudioClip wrongKeySound;

    //Scrolling speed of the aim images
    public float scrollSpeed = 1f;

    //Timer between the player being able to dodge the bullet and the bullet firing, if applicable
    public float dodgeTime = 1f;

    //Timer between a successful dodge and the next chance to dodge
    public float dodgeCooldown = 3f;

    /// <summary>
    /// Duration in seconds used when firing.
    /// </summary>
    public float fireTime = 0.7f;

}

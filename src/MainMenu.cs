/*
 * Drives the menu buttons: it hides and locks the cursor, keeps the start button selected in build
 * index 0, and loads scene 1 or 0 or quits when a button calls it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{

    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Button start = GameObject.Find("Start Button").GetComponent<Button>();
            start.Select();
        }

    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            // Each Fire1 press selects the start button again, so keyboard input still has a
            // target.
            if (Input.GetButtonDown("Fire1"))
            {
                Button start = GameObject.Find("Start Button").GetComponent<Button>();
                start.Select();
            }

        }
    }

    public void Start2Player()
    {
        SceneManager.LoadScene(1);
    }


    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void Quit()
    {
        Application.Quit();
    }
}

/*
 * Tracks the rockets still alive and decides between winning and losing. Rockets register through
 * AddRocket and report RocketDestroyed. When the list empties and LostGame has not been called,
 * the win sound and WinnerIn animation play. LostGame plays the lose sound and LoserIn animation
 * once and blocks any later win. Retry, MainMenu and Next load scenes by build index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    List<GameObject> Rockets;
    bool lost;
    [SerializeField] Animator winner;
    [SerializeField] Animator loser;
    AudioManager audioManager;

    private void Awake()
    {
        Rockets = new List<GameObject>();
        audioManager = FindObjectOfType<AudioManager>();
    }   

    public void AddRocket(GameObject rocket)
    {
        Rockets.Add(rocket);
    }

    public void RocketDestroyed(GameObject rocket)
    {
        Rockets.Remove(rocket);
        if (Rockets.Count == 0)
        {
            if (!lost)
            {
                audioManager.PlayWin();
                winner.Play("WinnerIn");
            }
        }
    }

    public void LostGame()
    {
        if (!lost)
        {
            lost = true;
            audioManager.PlayLose();
            loser.Play("LoserIn");
        }
    }

    public void Retry()
    {        
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void MainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void Next()
    {
        // Build indices below 7 advance by one; index 7 or higher returns to scene 0.
        if (SceneManager.GetActiveScene().buildIndex < 7)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
    }
}

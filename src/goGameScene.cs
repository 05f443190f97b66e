/*
 * Menu button handlers that load a scene by build index, quit the application, and show or hide an
 * info panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class goGameScene : MonoBehaviour
{
    public GameObject panel;

    public void GoGameScene(int SceneNumber)
    {
        // The index follows the build settings order.
        SceneManager.LoadScene(SceneNumber);
    }

    public void exit()
    {
        Application.Quit();
    }

    public void aboutUsBtn()
    {
        panel.SetActive(true);
    }

    public void aboutUsClose()
    {
        panel.SetActive(false);
    }

    void turnOffPanel()
    {
        panel.SetActive(false);
    }


}

/*
 * Loads the StartUp scene whenever any scene finishes loading while this object exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RelaunchGame : MonoBehaviour
{
    void OnLevelWasLoaded(int id)
    {
        SceneManager.LoadScene("StartUp");
    }
}

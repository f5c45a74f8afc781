/*
 * Shows a timed scene that loads the main menu scene after SceneDuration seconds, or earlier on
 * Escape, a left click in the editor, or any touch on a device.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutScene : MonoBehaviour {


    public float SceneDuration = 23;
	// Use this for initialization
	void Start () {

        // Invoke finds the method by its name string, so renaming LoadMainScene means updating
        // this string.
        Invoke("LoadMainScene", SceneDuration);
	
	}

    private void LoadMainScene()
    {
        SceneManager.LoadScene("mainMenuScene");
    }
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape)) //Android
        {
            LoadMainScene();
        }


        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                LoadMainScene();
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                LoadMainScene();
            }
        }
    
    }
}

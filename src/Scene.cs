/*
 * At start, logs the scene counts and the main camera's aspect ratio and creates two empty scenes.
 * Pressing Backspace unloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Debug.Log(SceneManager.sceneCount);
        Debug.Log(SceneManager.sceneCountInBuildSettings);

        SceneManager.CreateScene("Test1.unity");
        SceneManager.CreateScene("Test2.unity");
        Debug.Log(Camera.main.aspect);
    }
	
	// Update is called once per frame
	void Update () {

        if(Input.GetKeyDown(KeyCode.Backspace))
             SceneManager.UnloadScene(SceneManager.GetActiveScene().name);
	}
}

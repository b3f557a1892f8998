/*
 * Clears the NeedHelp flag, then loads the Begin scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Zero : MonoBehaviour {

	void Start () {
        PlayerPrefs.SetInt("NeedHelp", 0);
        SceneManager.LoadScene("Begin");
	}
	
	void Update () {
	
	}
}

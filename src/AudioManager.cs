/*
 * Holds one persistent set of audio sources: background music, button click and animal sounds.
 * Scenes call Detection to apply the saved setting, where a VoiceSize of 0 means sound on and any
 * other value mutes everything, then play or stop sounds by index.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	//0背景，1出事点击，2动物
	public  AudioSource[] Audios;

	private bool ClickOne;
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad (this.gameObject);

	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			if (ClickOne)
			{
                Debug.Log("退出");
				Application.Quit ();
			}

			// A second Escape press only quits if it comes before the one-second ClearClick timer
			// clears the flag.
			ClickOne = true;
			CancelInvoke ("ClearClick");
			Invoke ("ClearClick", 1f);
		}
	}

	void ClearClick()
	{
		ClickOne = false;
	}

	public void PlayBGM()
	{
		Audios [0].Play ();
	}
	public void StopBGM()
	{
		Audios [0].Stop ();
	}
	public void PlayButtonClick()
	{
		Audios [1].Play ();
	}

	public void Detection()
	{
		if (PlayerPrefs.GetInt ("VoiceSize", 0) == 0) 
		{
			HaveSound ();
		} 
		else 
		{
			NoSound ();
		}
	}
	public void HaveSound ()
	{
		for (int i = 0; i < Audios.Length; i++) 
		{
			Audios [i].volume = 1;
		}
	}
	public void NoSound()
	{
		for (int i = 0; i < Audios.Length; i++) 
		{
			Audios [i].volume = 0;
		}
	}
}

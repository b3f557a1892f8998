/*
 * Runs the animated title screen. Start scales the full-screen layer to the screen width, slides
 * two rabbits in from off-screen, fades in a picture, pulses two objects and starts a balloon
 * spawner that keeps rescheduling itself. It then applies the saved sound setting and starts the
 * music. Begin plays an explosion sound and loads the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BeginManger : MonoBehaviour 
{
	//0铺满层，1左边兔子2右边兔子，3字母生成图，4LOGO,5兔子模型，6兔子UI，7兔子初始值，8气球，9-13气球模型,14气球模型父类，15爆炸

	public GameObject[] Objs;
	// Use this for initialization
	void Start () 
	{
		//铺满层
		Objs [0].GetComponent<RectTransform>().localScale = Vector3.one * Screen.width / 540f;

		//兔子
		Objs[1].transform.localPosition = new Vector3 (-850, 208.2f, 0);
		Objs[1].transform.DOLocalMoveX (94.3f, 1.5f);

		Objs[2].transform.localPosition = new Vector3 (850, 198.9f, 0);
		Objs[2].transform.DOLocalMoveX (-105f, 1.5f);

		//字母生成图
		Objs[3].GetComponent<Image>().color = new Color(1,1,1,0);
		DOTween.To(()=> Objs[3].GetComponent<Image>().color,
			x=> Objs[3].GetComponent<Image>().color=x, 
			new Color(1,1,1,1), 2);


		//兔子
		Objs[7].transform.DOScale(Vector3.one*1.4f, 10).SetLoops(-1, LoopType.Yoyo).SetEase( Ease.Flash);

		Objs[8].transform.DOScale(Vector3.one*1.4f, 10).SetLoops(-1, LoopType.Yoyo).SetEase( Ease.Flash);
	

		AddBalloon ();

		AudioManager Audio = FindObjectOfType<AudioManager> ();
		if (Audio != null)
		{
			Audio.Detection ();
			Audio.PlayBGM ();
		}
	}

	public void Begin()
	{
		GameObject obj = Instantiate (Objs[15]);
		obj.GetComponent<AudioSource> ().Play ();
		DontDestroyOnLoad (obj);
		Destroy (obj, 4);
		SceneManager.LoadScene ("Loading");
	}
	public void Quit()
	{
		Application.Quit ();
	}

	void AddBalloon()
	{
		// With integer bounds the upper value is excluded, so only Objs 9 to 13 are used as
		// balloon templates.
		GameObject obj = Instantiate(Objs[Random.Range(9, 14)]);
		obj.SetActive (true);
		obj.transform.parent = Objs [8].transform;
		float sc = Random.Range (0.2f, 1f);
		obj.transform.localScale = Vector3.one * sc;
		obj.transform.localPosition = new Vector3 (Random.Range (-500f, 500f), -500, 0f);

		// Smaller balloons rise more slowly. At scale 0.5 the climb from -500 to 600 takes 10
		// seconds; at scale 1 it takes 5.
		obj.transform.DOLocalMoveY (600, 5/sc).SetEase(Ease.Linear);
		Destroy (obj, 10.5f);
		// A new balloon is spawned every 0.5 to 1.6 seconds for as long as this object exists.
		Invoke ("AddBalloon", Random.Range (0.5f, 1.6f));
	}

}

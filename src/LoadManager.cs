/*
 * Shows loading progress for ScanScene. Start scales the panel to the screen width, picks a random
 * tip and starts an asynchronous load. Each frame, Update copies the load's progress into a
 * percentage label and a fill bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
// 加载场景的脚本
public class LoadManager : MonoBehaviour
{

	public GameObject[] Objs;

	AsyncOperation async = null;

	//小贴士
	private string[] Tips = new string[] {"使用过程中请确认摄像头权限设置已经打开","快乐幸福就是蜜语坊的左膀右臂", "有人说，女人有两个胃，一个用来吃饭，一个用来吃甜点",
		"换个相框，拍照的时候美美哒","运行内存请确保在500M左右，不然我也不知道会发生什么", "请通过我的所有权限申请，不然我也不知道会发生什么"};

	void Start ()
	{
		Objs[1].GetComponent<RectTransform>().localScale = Vector3.one * (Screen.width / 960f);

		//设置贴士
		Objs [4].GetComponent<Text> ().text = Tips[Random.Range(0, Tips.Length)];

		StartCoroutine (LoadingAsync ());
	}
	void Update ()
	{
		//设置数字
		Objs [2].GetComponent<Text> ().text = ((int)(async.progress * 100)).ToString () + "%";

		//设置条
		Objs[0].GetComponent<Image>().fillAmount =  async.progress;
	}

	//协程异步加载
	IEnumerator LoadingAsync ()
	{
		// The scene switches by itself once loading finishes, which replaces this screen.
		async = Application.LoadLevelAsync ("ScanScene");
		yield return async;
	}

}

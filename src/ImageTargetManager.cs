/*
 * Reacts to a tracked picture being found or lost; Logo targets do nothing. For Bird, WhenFound
 * clears the previously active target through the shared ScanManager.ActiveTarget slot, shows the
 * rabbit and the caption, and plays a sound. It also schedules WhenLost after 1.25 seconds and two
 * more sounds after 3.9 seconds. WhenLost moves the rabbit under Objs 3. ClearModel puts it back
 * and stops every sound, but only while IsMove is false.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImageTargetManager : MonoBehaviour
{
	public enum TargetName
	{
		Bird,Logo
	}
	public TargetName _TargetName;
	//0兔子，1兔子模型，2音效，3预制体父类,4小文字，5爆炸特效，6粘贴,7兔子父类,9-10原失败兔子

	public GameObject[] Objs;
	public AudioClip[] Clips;

	public ScanManager SM;

	private int FirstBlood;

	//证明是否移动过来了
	private bool IsMove;

	//上一次生成的兔子模型
	private GameObject Model;

	//兔子位置缩放值
	private Vector3 RabbitPosition = new Vector3( 0,-1.0f,0);
	public float sc=0.02f;
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{

	}


	#region 对外接口2
	public void WhenFound()
	{
		if (_TargetName == TargetName.Bird) 
		{
			if (ScanManager.ActiveTarget != null) 
			{
				// Resetting IsMove first lets the previous target's rabbit be cleared even after
				// it was moved.
				ScanManager.ActiveTarget.IsMove = false;
				ScanManager.ActiveTarget.ClearModel ();
			}
			ScanManager.ActiveTarget = this;

			ClearModel ();

			Objs [0].SetActive (true);
			Objs [4].SetActive (true);
			Objs [2].GetComponent<AudioSource> ().Play ();

			Invoke ("Changge", 3.9f);

			// This runs even if tracking holds, so the rabbit leaves the target after 1.25 seconds
			// unless CancelWhenLost is called.
			Invoke ("WhenLost", 1.25f);

			//兔子从小弹出来
			Objs[0].transform.localPosition = RabbitPosition;
			Objs [0].transform.localScale = new Vector3 (sc, sc, sc);
			Objs [0].transform.DOLocalMoveY (0f, 1.2f);
			if (Model != null)
			{
				Destroy (Model);
			}
			GameObject obj = Instantiate(Objs[1]);
			Model = obj;
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3(0,0,-0.4f);
		}

	}
	void Changge()
	{
		Objs [9].GetComponent<AudioSource> ().Play ();
		Objs [10].GetComponent<AudioSource> ().Play ();
	}
	public void WhenLost()
	{	
		if (_TargetName == TargetName.Bird) 
		{
			Objs [4].SetActive (false);
			Objs [0].transform.parent = Objs [3].transform;
			Vector3 pos = Objs [0].transform.localPosition;
			pos.y = 24;
			Objs [0].transform.localPosition = pos;
			Objs [0].transform.localScale = new Vector3 (0.15f, 0.15f, 0.15f);
			// After this, plain ClearModel calls are ignored until ButtonClearModel or a newly
			// found target resets the flag.
			IsMove = true;
			Objs [0].transform.localRotation = Quaternion.Euler (new Vector3 (-90,180,0));
		}

	}

	public void CancelWhenLost()
	{
		CancelInvoke ("WhenLost");
	}

	//这个忽略坐标逻辑直接取消
	public void ButtonClearModel()
	{
		IsMove = false;
		ClearModel ();
	}
	//设置这个父物体
	public void ClearModel()
	{
		if (!IsMove) 
		{
			Objs [6].SetActive (false);
			Objs [5].SetActive (true);
			Objs [0].transform.parent = Objs [7].transform;
			Objs [0].transform.localRotation = Quaternion.Euler (new Vector3 (0,180,0));
			Objs [0].transform.localPosition = Vector3.zero;
			Objs [0].SetActive (false);
			Objs [2].GetComponent<AudioSource> ().Stop ();
			// Cancelling Changge keeps the delayed sounds from starting after the rabbit has been
			// hidden.
			CancelInvoke ("Changge");
			Objs [9].GetComponent<AudioSource> ().Stop ();
			Objs [10].GetComponent<AudioSource> ().Stop ();
			Objs [4].SetActive (false);
		}
	}
	#endregion

}

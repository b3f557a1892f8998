/*
 * Runs one recording session from a UI button: it plays a cue sound, starts ShareREC, shows a
 * countdown, then stops and saves the clip path and a screenshot path in PlayerPrefs. Both paths
 * are keyed by the same tick value. RECState decides what a button press does: 0 starts a session,
 * 1 ignores presses while recording, and 2 opens the share dialog. Start must run before StartREC,
 * because it sets CanShareREC and the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.sharerec;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShareRECManager : MonoBehaviour {

    /// <summary>
    /// Set in Start to the live component so other scripts can reach it; it is null until then.
    /// </summary>
    public static ShareRECManager instancesharec;
    public RenderTexture RTC;

    /// <summary>
    /// 是否可以录制
    /// </summary>
    public bool CanShareREC=false;

    public Text RECStateText;

    public GameObject[] Objs;
    public Text CountDown;

    /// <summary>
    /// 0 means ready, 1 means recording, and 2 means ready to share; StartREC resets any other
    /// value to 0.
    /// </summary>
    int RECState = 0;
    /// <summary>
    /// Tick count of the current session, used as the key suffix for the photo path, the video path
    /// and the VideoList entry.
    /// </summary>
    long NowTick;

    private void Start()
    {
        instancesharec = this;
        if (ShareREC.IsAvailable())
        {
            CanShareREC = true;
            RECStateText.text = "支持录制";
        }
        else
        {
            RECStateText.text = "不支持录制";
        }
    }

    void Update () {
		
	}
    public void StartREC()
    {
        // The cue sound plays on every press, even when recording is unsupported or already
        // running; the spawned object is destroyed after 4 seconds.
        GameObject CueSound = GameObject.Instantiate(Objs[4]);
        CueSound.GetComponent<AudioSource>().Play();
        Destroy(CueSound, 4f);
        if (CanShareREC)
        {
           
            switch(RECState)
            {
                case 0:StartCoroutine( StartREC2());
                    break;
                case 1:  break;
                case 2: StartCoroutine(UpREC());
                    break;
                default:RECState = 0; break;
            }
        }
    }
   

    IEnumerator StartREC2()
    {
        RECStateText.text=ShareREC.IsAvailable().ToString();
        ShareREC.StartRecorder();
        Objs[0].SetActive(false);
        Objs[1].SetActive(true);
        Objs[3].SetActive(false);
        RECState = 1;
        NowTick = System.DateTime.Now.Ticks;
        StartCoroutine(PhGr());


        // Shows 15 down to 0 and waits a second after each, including 0, so recording runs about
        // 16 seconds before it stops.
        for (int i=15;i>=0;i--)
        {
            CountDown.text = i.ToString();
            yield return new WaitForSeconds(1f);
            if (i == 0)
                break;
        }

        ShareREC.StopRecorder();
        yield return new WaitForSeconds(0.2f);
        Objs[0].SetActive(true);
        Objs[1].SetActive(false);
        Objs[3].SetActive(true);
        RECStateText.text = "停止录制";
        yield return new WaitForSeconds(0.2f);
        // Keyed as VideoAlbum plus the tick, which pairs it with the VideoPhotoAlbum key written
        // by PhGr for the same session.
        PlayerPrefs.SetString("VideoAlbum" + NowTick, getLastVideoPath());
        SaveVideo(NowTick);
        RECStateText.text = PlayerPrefs.GetString("VideoAlbum" + NowTick);
        yield return new WaitForSeconds(1f);
        RECState = 0;
        RECStateText.text = "准备录制";
    }
    IEnumerator StopREC()
    {
        ShareREC.StopRecorder();
        RECStateText.text = "停止录制";
        yield return new WaitForSeconds(1.2f);
        RECState = 0;
        RECStateText.text = "准备录制";
    }

    IEnumerator UpREC()
    {
        RECStateText.text = "上传中";
        yield return new WaitForSeconds(1.2f);
        ShareREC.ShowShare();
        yield return new WaitForSeconds(1f);
        RECState = 0;
        RECStateText.text = "准备录制";
    }
    void SaveVideo(long ID)
    {
        // Prepends the id so the newest comes first: an existing "111|" with ID 222 becomes
        // "222|111|", always ending in a separator.
        PlayerPrefs.SetString("VideoList",ID.ToString()+"|"+PlayerPrefs.GetString("VideoList",string.Empty));

    }
    IEnumerator PhGr()
    {
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForEndOfFrame();
        // Reads the whole screen into a PNG named VideoPhoto plus NowTick in persistentDataPath.
        Texture2D PhotoTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.ARGB32,false);
        PhotoTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
        PhotoTexture.Apply();
        byte[] data = PhotoTexture.EncodeToPNG();
        Destroy(PhotoTexture);
        string PhotoPath = Path.Combine(Application.persistentDataPath, "VideoPhoto"+NowTick+".png");
        FileStream file = File.Open(PhotoPath, FileMode.Create);
        file.BeginWrite(data, 0, data.Length, endWriter, file);
        PlayerPrefs.SetString("VideoPhotoAlbum"+NowTick, PhotoPath);

    }
    void endWriter(System.IAsyncResult end)
    {
        using (FileStream file = (FileStream)end.AsyncState)
        {
            file.EndWrite(end);
        }
    }

    /// <summary>
    /// Treats the last id from ListLocalVideos as the newest clip; an empty list gives index -1 and
    /// throws.
    /// </summary>
    string getLastVideoPath()
    {
        long[] videoIds = ShareREC.ListLocalVideos();
        return ShareREC.GetLocalVideoPath(videoIds[videoIds.Length - 1]);
    }
}

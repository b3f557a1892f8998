/*
 * Drives a Unity camera screen whose UI objects are held by index in NeedObjs, YDButtons and
 * Purikuras. It scales that UI to the screen, turns a model with one-finger drags, saves
 * screenshots as PNG files, and keeps their paths in a '|'-joined PlayerPrefs string. One viewer
 * shows either those photos or recorded videos, chosen by SeePhoto and IsDeletePhoto. The language
 * and sound toggles are saved in PlayerPrefs and applied as AudioSource volumes, and a guide
 * overlay in YDButtons moves forward as the user presses buttons. Init must run first because it
 * fetches the ShareSDK component and binds the result callbacks, which only log.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using cn.sharesdk.unity3d;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;
//主摄像机下添加
public class ScanManager : MonoBehaviour {

    public static ImageTargetManager ActiveTarget;
    public ShareSDK ssdk;
    /// <summary>
    /// Each entry's role shows only at its call sites: 0 holds the viewer RawImage, 1 is the viewer
    /// panel, 8 and 9 are shown while an earlier or later item exists, and 15 to 22 are the
    /// sound/language panel and the frame sliders.
    /// </summary>
    public GameObject[] NeedObjs;
    public Texture [] NeedTexs;
    /// <summary>
    /// Index 3 is copied for the shutter sound and 4 for the click; 1 and 2 are the pair ShowSound
    /// and the language buttons swap between by volume.
    /// </summary>
    public AudioSource[] NeedSources;  //软辉  清脆  尺八   拍照 点击
    private Vector3 TwoTargetPosition;  //绝对位置
    private Vector3 ThreeTargetPosition;  //绝对位置
    private Vector2 DefaultPosition = new Vector2(999999, 999999);  // XY像素点
    private Vector2 OneTouchPosition = new Vector2(999999, 999999);  // XY像素点
    private Vector2 TwoTouchPosition = new Vector2(999999, 999999);  // XY像素点
    private float ThreeDistance = -1;

    private float O_Offset;

    /// <summary>
    /// Photos holds the split PhotoAlbum string, and PhotoCount is Length - 1 because every saved
    /// entry ends with '|', so the last split element is empty: "b.png|a.png|" gives 3 elements and
    /// a count of 2.
    /// </summary>
    private string[] Photos;
    private int PhotoCount;
    private int PhotoNowChoose;
    /// <summary>
    /// Tells PhotoPrevious and PhotoNext whether to step through Photos or VideoListData.
    /// </summary>
    private bool SeePhoto;

    /// <summary>
    /// Path sent by PhotoShare; ShowPhoto and the browse buttons set it, and ClosePhoto clears it.
    /// </summary>
    private string PhotoNowChoosePath=string.Empty;  //要分享   

    /// <summary>
    /// Each entry is a key suffix: "VideoPhotoAlbum" + entry gives a thumbnail path and
    /// "VideoAlbum" + entry gives the movie path.
    /// </summary>
    private string [] VideoListData;
    private int VideoCount;
    private int VideoNowChoose;

    /// <summary>
    /// Chooses which list DeletePhoto edits, and is set by ShowPhoto or ShowVideo.
    /// </summary>
    private bool IsDeletePhoto = true;  //true照片  false视频

    /// <summary>
    /// Lets the ShowSound call made from Init skip its click sound; later calls play it.
    /// </summary>
    private bool FirstSound=true;

    private bool VolumeOne=true;  //true 声音开

    private bool IsChinese=true;  //true中文

    private bool CanCloseYD=true;

    /// <summary>
    /// Set once the guide's first bottom-panel hint has been shown, so later taps on those buttons
    /// show YDButtons[8] instead.
    /// </summary>
    private bool BottomLeftClick=false;

    public GameObject[] Purikuras;  //原味  摇扇子  箫  静候  江晚  细雪  樱色

    /// <summary>
    /// Ranges from 0 to Purikuras.Length, and a value n above 0 shows Purikuras[n - 1].
    /// </summary>
    private int PurikuraChoose = 0;  //0 没有    1   原味 2 摇扇子  3 箫

    public GameObject[] YDButtons;

    void Start () {
        // Init runs before the check, and NeedObjs[51] is shown only while the "第一次" key is
        // missing; LateUpdate writes that key, so on later loads it starts hidden.
        Init ();
        if (PlayerPrefs.HasKey("第一次"))
        {
            NeedObjs[51].SetActive(false);
        }
        else
        {
            NeedObjs[51].SetActive(true);
        }
    }

    private void Init()
    {
        ssdk = gameObject.GetComponent<ShareSDK>();

        // The handlers must be bound before any ShareSDK call, because PhotoShare reports its
        // outcome through shareHandler.
        ssdk.authHandler = OnAuthResultHandler;
        ssdk.shareHandler = OnShareResultHandler;
        ssdk.showUserHandler = OnGetUserInfoResultHandler;
        ssdk.getFriendsHandler = OnGetFriendsResultHandler;
        ssdk.followFriendHandler = OnFollowFriendResultHandler;

        //1080*960   （宽，高）

        for (int i = 0; i < NeedObjs.Length; i++)
        {
            if (i == 1)
            {
                NeedObjs[i].SetActive(false);
            }

            if (i == 1)  //Photo
            {
                // The photo viewer scales by width against a 1080-wide reference, times 1.2: on a
                // 1080-wide screen the scale is 1.2, and on a 540-wide screen it is 0.6.
                NeedObjs[i].GetComponent<RectTransform>().localScale = Vector3.one*((float)Screen.width/1080)*1.2f;
            }

            if (i == 2 || i == 3 || i == 4 || i == 5 || i == 6 || i == 7 ||  //摄像机ui    视频播放器
                i==10 ||i==11||i==12||i==13 || i==37 || i==39 || i==40 )
            {
                // These objects scale by height against a 960-tall reference, so a 1920-tall
                // screen doubles them; index 12 also matches the next branch, which writes the
                // same value.
                NeedObjs[i].GetComponent<RectTransform>().localScale = Vector3.one * ((float)Screen.height / 960);
            }

            if (i == 38 || i == 12) //视频   教程
            {
                NeedObjs[i].GetComponent<RectTransform>().localScale = Vector3.one * ((float)Screen.height / 960)*1f;
            }
        }

        for (int i = 0; i < Purikuras.Length; i++)
        {
            // Frames scale by width alone, so they keep the full 1080-wide layout ratio.
            Purikuras[i].GetComponent<RectTransform>().localScale = Vector3.one * ( (float)Screen.width / 1080 );
        }

        // HideYD clears every guide button before ShowHelp may turn 0 and 1 back on, and ShowSound
        // runs last to load language and volume from PlayerPrefs.
        HideYD();

        StopBGM();

        ShowHelp();

        ShowSound();
    }

    void Update () {

        if(Input.GetKeyDown(KeyCode.C))
        {
            // The C key empties the saved photo list but leaves the PNG files on disk.
            PlayerPrefs.SetString("PhotoAlbum",string.Empty);
        }

        // Each frame, an Animator found on NeedObjs[41] or its children replaces NeedObjs[32], so
        // drags turn whatever model is currently loaded there.
        Animator animator = NeedObjs[41].GetComponentInChildren<Animator>();
        if (animator != null)
        {
            NeedObjs[32] = animator.gameObject;
        }

        //获取触控个数
        if (Input.touchCount == 0)   //如果当前没有触摸点，直接返回 
        {
            return;
        }

        //获取第一触摸点
        if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0);  //拿到第一指
            Vector2 v = t.deltaPosition;  //XY的偏移量

            // Only a single touch turns the model, about its local up axis: a 10-pixel drag to the
            // right turns it by -3.5 degrees, and two or more fingers do nothing.
            NeedObjs[32].transform.Rotate(-Vector3.up * (v.x * 0.35f));

        }
    }

    private void OnGUI()
    {
    }

    public void PhotoGraph()
    {
        // The shutter source is copied so each shot's sound plays on its own object, which is
        // destroyed after 4 seconds.
        var gs = Instantiate(NeedSources[3].gameObject);
        gs.GetComponent<AudioSource>().Play();
        Destroy(gs, 4f);
        StartCoroutine(PhGr());
    }

    private IEnumerator PhGr()
    {
        // These UI objects are hidden so they stay out of the capture, and NeedObjs[26] is shown
        // during it.
        NeedObjs[2].SetActive(false);  ///2 -7
        NeedObjs[3].SetActive(false);
        NeedObjs[28].SetActive(false);
        NeedObjs[29].SetActive(false);
        NeedObjs[5].SetActive(false);
        NeedObjs[23].SetActive(false);
        NeedObjs[24].SetActive(false);
        NeedObjs[25].SetActive(false);

        NeedObjs[26].SetActive(true);
        NeedObjs[42].SetActive(false);

        yield return new WaitForSeconds(0.2f);
        // ReadPixels must run after the frame has finished rendering, or the hidden UI could still
        // be in the buffer.
        yield return new WaitForEndOfFrame();

        // The whole screen is captured, since the Rect starts at 0,0 and uses the full screen
        // size.
        Texture2D PhotoTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        PhotoTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);  //照片范围
        PhotoTexture.Apply();

        byte[] data = PhotoTexture.EncodeToPNG();
        // The texture is destroyed right after encoding, because only the PNG bytes are needed.
        Destroy(PhotoTexture);

        // Ticks in the name make each shot's file name distinct from earlier ones.
        string PhotoPath = Path.Combine(Application.persistentDataPath, "Photo" + System.DateTime.Now.Ticks + ".png");

        FileStream sw = File.Open(PhotoPath, FileMode.Create);
        // The write runs asynchronously, and endWriter finishes it and closes the stream.
        sw.BeginWrite(data, 0, data.Length, endWriter, sw); //延时写入文件	

        // The new path goes in front with a trailing '|', so the newest photo comes first:
        // "a.png|" becomes "b.png|a.png|". The path is recorded before the asynchronous write
        // ends.
        PlayerPrefs.SetString("PhotoAlbum", PhotoPath+"|" + PlayerPrefs.GetString("PhotoAlbum", string.Empty));

        yield return new WaitForSeconds(0.2f);

        //隐藏显示
        NeedObjs[2].SetActive(true);  ///2 -7
        // After a further 0.2 s the hidden objects come back, 42 as well, and the capture marker
        // 26 is hidden again.
        NeedObjs[3].SetActive(true);
        NeedObjs[28].SetActive(true);
        NeedObjs[29].SetActive(true);
        NeedObjs[5].SetActive(true);
        NeedObjs[23].SetActive(true);
        NeedObjs[24].SetActive(true);
        NeedObjs[25].SetActive(true);
        NeedObjs[42].SetActive(true);

        NeedObjs[26].SetActive(false);
    }

    void endWriter(System.IAsyncResult end)
    {
        // The stream arrives as the async state; EndWrite completes the write, and the using block
        // then closes the file.
        using (FileStream sw = (FileStream)end.AsyncState)
        {
            sw.EndWrite(end);   //将文件写入结束
        }
    }

    public void ShowPhoto()
    {
        ClickSound();

        // Puts DeletePhoto into photo mode; the 35/36 and 47/48 pairs are toggled the opposite way
        // in ShowVideo.
        IsDeletePhoto = true;

        string PhotosStr = PlayerPrefs.GetString("PhotoAlbum",string.Empty);
        NeedObjs[1].SetActive(true);

        NeedObjs[33].SetActive(false);

        NeedObjs[35].SetActive(true);
        NeedObjs[36].SetActive(false);

        NeedObjs[47].SetActive(true);
        NeedObjs[48].SetActive(false);

        SeePhoto = true;

        if( PhotosStr == string.Empty )
        {
            // With no photos, the default texture is shown and the browse, 34 and 45 controls are
            // hidden.
            NeedObjs[0].GetComponent<RawImage>().texture = NeedTexs[0];
            NeedObjs[34].SetActive(false);
            NeedObjs[8].SetActive(false);
            NeedObjs[9].SetActive(false);

            NeedObjs[45].SetActive(false);
        }
        else
        {
            NeedObjs[45].SetActive(true);
            Photos = PhotosStr.Split('|');
            PhotoCount = Photos.Length -1;

            // Browsing always starts at index 0, the newest photo, so 8 is hidden; 9 shows only
            // when there is a second photo.
            PhotoNowChoose = 0;

            NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture (Photos [PhotoNowChoose]);
            PhotoNowChoosePath = Photos [PhotoNowChoose];

            NeedObjs[8].SetActive(false);
            NeedObjs[9].SetActive( PhotoCount >1 );
            NeedObjs[34].SetActive(true);
        }
    } 

    public void DeletePhoto()  //删除这张图片，且进入下一张
    {
        ClickSound();

        string Str=string.Empty;

        if (IsDeletePhoto)
        {
            File.Delete(Photos[PhotoNowChoose]);
            if (Photos.Length == 1)
            {
                PlayerPrefs.SetString(string.Empty,Str);
            }
            else
            {
                // The list is rebuilt without the current entry, and the loop stops before the
                // empty last element: "a|b|c|" with index 1 gives "a|c|".
                for (int i = 0; i < Photos.Length - 1; i++)
                {
                    if (i != PhotoNowChoose)
                    {
                        Debug.Log(i + "Str:" + Str + "   Pstr:" + Photos[i]);
                        Str = Str + Photos[i] + "|";
                    }
                }

                Debug.Log(Str);

                PlayerPrefs.SetString("PhotoAlbum",Str);
            }

            // Reloading from PlayerPrefs resets the viewer to the first photo and updates the
            // counts.
            ShowPhoto();

        }
        else  //视频
        {
            // The video branch removes only the list entry and deletes no file.
            if (VideoListData.Length == 1)
            {
                PlayerPrefs.SetString(string.Empty, Str);
            }
            else
            {
                

                for (int i = 0; i < VideoListData.Length - 1; i++)
                {
                    if (i != VideoNowChoose)
                    {
                        Str = Str + VideoListData[i] + "|";
                    }
                }

                Debug.Log(Str);

                PlayerPrefs.SetString("VideoList", Str);
            }
            ShowVideo();
        }

        StartCoroutine( D() );
        // N flashes NeedObjs[46] for 0.2 s after the list changes.
        StartCoroutine( N() );
    }


    private IEnumerator D()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.2f);

    }

    public void ClosePhoto()
    {
        ClickSound();
        NeedObjs[1].SetActive(false);

        PhotoNowChoosePath = string.Empty;
    }
    
    Texture ReadPicture(string imagePath)
    {
        using (WWW www = new WWW("file:///" + imagePath))
        {
            while (!www.isDone)
            {
            }
            if (string.IsNullOrEmpty(www.error))
            {
                return www.texture;
            }
            else
            {
                return NeedTexs[0]; //默认图案
            }
        }
    }


    public void PhotoPrevious()
    {
        ClickSound();
        if (SeePhoto)
        {
            if (Photos != null)
            {
                // Going back from index 1 lands on 0, which hides 8 and keeps 9 shown, since a
                // later item now exists.
                if (PhotoNowChoose > 0)
                {
                    PhotoNowChoose--;

                    NeedObjs[8].SetActive(PhotoNowChoose != 0);
                    NeedObjs[9].SetActive(true);

                    NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture(Photos[PhotoNowChoose]);
                    PhotoNowChoosePath = Photos[PhotoNowChoose];
                }
            }
        }
        else
        {
            if (VideoListData != null)
            {
                if (VideoNowChoose > 0)
                {
                    VideoNowChoose--;

                    NeedObjs[8].SetActive(VideoNowChoose != 0);
                    NeedObjs[9].SetActive(true);

                    // Video items show a thumbnail stored under "VideoPhotoAlbum" + entry, not the
                    // movie itself.
                    NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture( PlayerPrefs.GetString("VideoPhotoAlbum" + VideoListData[VideoNowChoose] ));
                }
            }
        }

        StartCoroutine(N());
    }
    
    public void PhotoNext()
    {
        ClickSound();

        if (SeePhoto)
        {
            if (Photos != null)
            {
                // The limit is PhotoCount - 1 so the empty trailing element is never chosen: with
                // a count of 3, moving from index 1 to 2 hides 9.
                if (PhotoNowChoose < PhotoCount - 1)
                {
                    PhotoNowChoose++;

                    NeedObjs[8].SetActive(true);
                    NeedObjs[9].SetActive(PhotoNowChoose != PhotoCount - 1);

                    NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture(Photos[PhotoNowChoose]);
                    PhotoNowChoosePath = Photos[PhotoNowChoose];
                }
            }
        }
        else
        {
            if (VideoListData != null)
            {
                if (VideoNowChoose < VideoCount - 1)
                {
                    VideoNowChoose++;

                    NeedObjs[8].SetActive(true);
                    NeedObjs[9].SetActive(VideoNowChoose != VideoCount - 1);

                    NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture(PlayerPrefs.GetString("VideoPhotoAlbum" + VideoListData[VideoNowChoose]));
                }
            }
        }

        StartCoroutine(N());
    }

    private IEnumerator N()
    {
        // Shows NeedObjs[46] for 0.2 s on each browse or delete.
        NeedObjs[46].SetActive(true);
        yield return new WaitForSeconds(0.2f);
        NeedObjs[46].SetActive(false);

    }

    public void PhotoShare()
    {
        ShareContent content = new ShareContent();
        content.SetText("分享text");
        content.SetTitle("图片title");
        content.SetShareType(ContentType.Image);
        // Shares the path of the photo on screen; an empty path after ClosePhoto is passed on as
        // it is.
        content.SetImagePath(PhotoNowChoosePath);

        // The outcome arrives in OnShareResultHandler, which only prints it.
        ssdk.ShowPlatformList(null, content, 100, 100);
    }

    public void ShowVideo()
    {
        ClickSound();

        // Video mode: DeletePhoto will edit VideoList, and the browse buttons use VideoListData.
        IsDeletePhoto = false;

        NeedObjs[33].SetActive(true);
        NeedObjs[34].SetActive(false);

        NeedObjs[36].SetActive(true);
        NeedObjs[35].SetActive(false);

        NeedObjs[8].SetActive(false);

        NeedObjs[48].SetActive(true);
        NeedObjs[47].SetActive(false);


        SeePhoto = false;

        string VideoStr = PlayerPrefs.GetString("VideoList",string.Empty);
        if (VideoStr == string.Empty)
        {
            NeedObjs[45].SetActive(false);
            NeedObjs[33].SetActive(false);
            NeedObjs[0].GetComponent<RawImage>().texture = NeedTexs[0];

            NeedObjs[9].SetActive(false);
        }
        else
        {
            NeedObjs[45].SetActive(true);
            NeedObjs[33].SetActive(true);
            VideoListData = VideoStr.Split('|');
            VideoCount = VideoListData.Length -1;

            // VideoCount drops the trailing empty element as in ShowPhoto, so 9 shows only when
            // there are two or more videos.
            NeedObjs[9].SetActive( VideoCount>1 );

            VideoNowChoose = 0;

            NeedObjs[0].GetComponent<RawImage>().texture = ReadPicture(PlayerPrefs.GetString("VideoPhotoAlbum" + VideoListData[VideoNowChoose]));

        }
    }

    #region 回调
    /// <summary>
    /// The five callbacks only log; on Fail they read the "stack" and "msg" keys from result.
    /// </summary>
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("authorize success !Platform :" + type);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON.jsonEncode(result));
            print("Get userInfo success !Platform :" + type);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share successfully - share result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    #endregion

    public void Back()
    {
        ClickSound();
        // Leaves this screen by loading the scene named "Begin".
        SceneManager.LoadScene("Begin");
    }

    void ShowHelp()
    {
        // NeedHelp defaults to 0, so the first two guide buttons appear until CloseHelp or CloseYD
        // stores 1.
        if( PlayerPrefs.GetInt("NeedHelp",0) == 0 )
        {

            YDButtons[0].SetActive(true);
            YDButtons[1].SetActive(true);
        }
        else
        {
            CloseHelp();
        }
    }

    /// <summary>
    /// Restarts the guide from its first step and resets CanCloseYD and BottomLeftClick.
    /// </summary>
    public void NeedHelp()
    {
        NeedObjs[51].SetActive(true);
        ClickSound();
        YDButtons[1].SetActive(false);

        CanCloseYD = true;
        BottomLeftClick = false;

        YDButtons[0].SetActive(true);
        YDButtons[2].SetActive(true);
        YDButtons[3].SetActive(true);
        

        // With the sound panel open, the hint text changes and YD_Sound swaps to YDButtons[4]
        // after 2 s; otherwise the left/right arrow hints 6 and 7 are shown.
        if (NeedObjs[15].activeSelf)
        {
            YDButtons[3].GetComponent<Text>().text = "切换中英文/开关音效";
            Invoke("YD_Sound",2f);
        }
        else
        {
            YDButtons[6].SetActive(true);
            YDButtons[7].SetActive(true);
            
            YDButtons[3].GetComponent<Text>().text = "左右切换相框";
        }
    }

    void YD_Sound()
    {
        YDButtons[2].SetActive(false);
        YDButtons[3].SetActive(false);
        YDButtons[4].SetActive(true);  //音效

    }

    void YD_Picture()
    {
        YDButtons[2].SetActive(false);
        YDButtons[3].SetActive(false);

    }

    public void CloseHelp()
    {
        // Hides NeedObjs 10 to 14 inclusive and stores that help is done.
        for (int i = 10; i < 15; i++)
        {
            NeedObjs[i].SetActive(false);
        }
        PlayerPrefs.SetInt("NeedHelp",1);
    }

    public void ShowSound()  //  中文 英语change
    {
        if (FirstSound)
        {
            FirstSound = false;
        }
        else
        {
            ClickSound();
        }
        // Switching to the sound panel clears any frame and resets the choice to none.
        PurikuraChoose = 0;
        PurikuraHide();
        // YDButtons[5] appears only after both frame arrows have been tried, so this moves the
        // guide on: to 8 if the first hint was already shown, otherwise to the sound hint.
        if (YDButtons[5].activeSelf)
        {
            YDButtons[5].SetActive(false);
            if (BottomLeftClick)
            {
                YDButtons[8].SetActive(true);
            }
            else
            {
                BottomLeftClick = true;
                YDButtons[2].SetActive(true);
                YDButtons[3].SetActive(true);
                YDButtons[3].GetComponent<Text>().text = "切换中英文/开关音效";
                Invoke("YD_Sound", 2f);
            }
        }
        NeedObjs[20].SetActive(false);
        NeedObjs[21].SetActive(false);
        NeedObjs[22].SetActive(false);  //关闭滑动条

        NeedObjs[15].SetActive(true);  //显示模式
        // Language and VoiceSize both default to 0, which means Chinese and sound on.
        NeedObjs[16].SetActive(PlayerPrefs.GetInt("Language",0)==0);  //中
        NeedObjs[17].SetActive(PlayerPrefs.GetInt("Language", 0) == 1);  //英
        IsChinese = PlayerPrefs.GetInt("Language", 0) == 0;

        NeedObjs[18].SetActive(PlayerPrefs.GetInt("VoiceSize", 0) == 0);  //开
        NeedObjs[19].SetActive(PlayerPrefs.GetInt("VoiceSize", 0) == 1);  //关
        VolumeOne = PlayerPrefs.GetInt("VoiceSize", 0) == 0;

        // With sound on, only sources 1 and 2 are set, to match the language, and the other
        // sources keep their volume; with sound off, every source is set to 0.
        if (VolumeOne)
        {
            if (IsChinese)
            {
                NeedSources[1].volume = 1;
                NeedSources[2].volume = 0;
            }
            else
            {
                NeedSources[1].volume = 0;
                NeedSources[2].volume = 1;
            }
        }
        else
        {
            for (int i = 0; i < NeedSources.Length; i++)
            {
                NeedSources[i].volume = 0;
            }
        }
    }

    public void LanguageToChinese()
    {
        ClickSound();
        NeedObjs[16].SetActive(true);
        NeedObjs[17].SetActive(false);

        PlayerPrefs.SetInt("Language",0);

        IsChinese = true;

        // Source 2 is always muted, but source 1 is raised only when sound is on, so choosing a
        // language never unmutes it.
        if (VolumeOne)
        {
            NeedSources[1].volume = 1;
        }
        NeedSources[2].volume = 0;

        StartCoroutine(CHiWaitForSeconds());  //开启协程
    }

    IEnumerator CHiWaitForSeconds()
    {
        // Shows NeedObjs[49] for one second as a confirmation.
        NeedObjs[49].SetActive(true);
        yield return new WaitForSeconds(1f);  //等待1秒
        NeedObjs[49].SetActive(false);
    }

    public void LanguageToEnglish()
    {
        ClickSound();
        NeedObjs[16].SetActive(false);
        NeedObjs[17].SetActive(true);

        IsChinese = false;

        PlayerPrefs.SetInt("Language", 1);

        NeedSources[1].volume = 0;
        if (VolumeOne)
        {
            NeedSources[2].volume = 1;
        }

        StartCoroutine(ENWaitForSeconds());  //开启协程
    }

    IEnumerator ENWaitForSeconds()
    {
        NeedObjs[50].SetActive(true);
        yield return new WaitForSeconds(1f);  //等待1秒
        NeedObjs[50].SetActive(false);
    }

    public void HaveSound()
    {
        ClickSound();
        NeedObjs[18].SetActive(true);
        NeedObjs[19].SetActive(false);
        // The voice of the other language stays as it was: in Chinese, index 2 is skipped and
        // every other source goes to 1.
        int mutedVoice = IsChinese ? 2 : 1;

        for (int i = 0; i < NeedSources.Length; i++)
        {
            if (i != mutedVoice)
            {
                NeedSources[i].volume = 1;
            }
        }

        PlayerPrefs.SetInt("VoiceSize", 0);

        VolumeOne = true;
    }

    public void NoSound()
    {
        ClickSound();
        NeedObjs[18].SetActive(false);
        NeedObjs[19].SetActive(true);

        for (int i = 0; i < NeedSources.Length; i++)
        {
            NeedSources[i].volume = 0;
        }

        PlayerPrefs.SetInt("VoiceSize", 1);

        VolumeOne = false;
    }

    public void ShowPurikura()
    {
        ClickSound();

        // While the sound hint YDButtons[4] is shown, the guide moves on to the frame arrows, or
        // to 8 if that step is already done.
        if (YDButtons[4].activeSelf)
        {
            if (BottomLeftClick)
            {
                YDButtons[8].SetActive(true);
            }
            else
            {
                YDButtons[4].SetActive(false);
                YDButtons[2].SetActive(true);
                YDButtons[3].SetActive(true);
                YDButtons[6].SetActive(true);
                YDButtons[7].SetActive(true);
                YDButtons[3].GetComponent<Text>().text = "左右切换相框";
                BottomLeftClick = true;
            }
        }

        // Hides the sound panel objects 15 to 19 and shows the frame sliders 20 to 22.
        for (int i = 15; i < 20; i++)
        {
            NeedObjs[i].SetActive(false);
        }

        NeedObjs[20].SetActive(true);
        NeedObjs[21].SetActive(true);
        NeedObjs[22].SetActive(true);
    }

    public void PreviousPurikura()
    {
        ClickSound();
        PurikuraChoose--;
        if (PurikuraChoose < 0)
        {
            // The value wraps below 0 to Length, so with 7 frames, going back from none shows the
            // last frame, Purikuras[6].
            PurikuraChoose = Purikuras.Length;
        }

        PurikuraShow();
        // Once both arrow hints 6 and 7 have been used, the hint text is hidden and YDButtons[5]
        // appears.
        if (YDButtons[7].activeSelf)
        {
            YDButtons[7].SetActive(false);
            if (!YDButtons[6].activeSelf)
            {
                YDButtons[2].SetActive(false);
                YDButtons[3].SetActive(false);
                YDButtons[5].SetActive(true);
            }
        }
    }

    public void NextPurikura()
    {
        ClickSound();
        PurikuraChoose++;
        // Going past Length wraps to 0, which means no frame.
        if (PurikuraChoose > Purikuras.Length)
        {
            PurikuraChoose = 0;
        }

        PurikuraShow();
        if (YDButtons[6].activeSelf)
        {
            YDButtons[6].SetActive(false);
            if (!YDButtons[7].activeSelf)
            {
                YDButtons[2].SetActive(false);
                YDButtons[3].SetActive(false);
                YDButtons[5].SetActive(true);
            }
        }
    }

    void PurikuraHide()
    {
        for (int i = 0; i < Purikuras.Length; i++)
        {
            Purikuras[i].SetActive(false);
        }
    }

    void PurikuraShow()
    {
        // Every frame is hidden first, so at most one is visible, and 0 leaves none.
        PurikuraHide();
        if (PurikuraChoose == 0)
        {

        }
        else
        {
            Purikuras[PurikuraChoose - 1].SetActive(true);
        }
    }

    public void OpenWebHappyNewYear()
    {
        ClickSound();
        Application.OpenURL("https://m.v.qq.com/x/page/r/b/o/r0364gjurbo.html?coverid=&ptag=4_5.3.0.16792_wxf&from=groupmessage&isappinstalled=1");
    }

    public void OpenWebShop()
    {
        ClickSound();
        Application.OpenURL("http://shop.m.example");
    }

    public void PlayVideo()
    {
        if (VideoListData != null)
        {
            // Plays the movie stored under "VideoAlbum" + the current entry full screen, on black,
            // fitted by aspect; a tap cancels it.
            Handheld.PlayFullScreenMovie("file://" + PlayerPrefs.GetString("VideoAlbum" + VideoListData[VideoNowChoose]), Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        }
    }

    public bool ReadIsChinese()
    {
        // Returns the language flag as last set by ShowSound or the language buttons.
        return IsChinese;
    }

    void ShanAShan(GameObject Obj)
    {
        // Scales up by 1.2 over one second and back, repeating without end.
        Obj.transform.DOScale(Obj.transform.localScale*1.2f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
    }

    void HideYD()
    {
        for (int i = 0; i < YDButtons.Length; i++)
        {
            YDButtons[i].SetActive(false);
        }
    }

    void ShanYD()
    {
        for (int i = 0; i < YDButtons.Length; i++)
        {
            // Every guide button except 0, 2 and 3 gets the pulsing tween.
            if ((i!=0)&&(i!=2)&&(i!=3))
            {
                ShanAShan(YDButtons[i]);
            }
        }
    }

    public void CloseYD()
    {
        ClickSound();
        // Each tap moves the final guide chain one step, 8 to 9 to 10 to 12 to 11, and returns.
        // Only closing 11, or a tap when none of these is shown, reaches the close check.
        if (YDButtons[8].activeSelf)
        {
            YDButtons[8].SetActive(false);
            YDButtons[9].SetActive(true);
            return;
        }
        else if (YDButtons[9].activeSelf)
        {
            YDButtons[9].SetActive(false);
            YDButtons[10].SetActive(true);
            return;
        }
        else if (YDButtons[10].activeSelf)
        {
            YDButtons[10].SetActive(false);
            YDButtons[12].SetActive(true);
            return;
        }
        else if (YDButtons[12].activeSelf)
        {
            YDButtons[12].SetActive(false);
            YDButtons[11].SetActive(true);
            return;
        }
        else if (YDButtons[11].activeSelf)
        {
            YDButtons[11].SetActive(false);
            CanCloseYD = true;
        }

        if (CanCloseYD)
        {
            // Closing hides every guide button and stores NeedHelp = 1, so ShowHelp skips the
            // guide next time.
            HideYD();
            PlayerPrefs.SetInt("NeedHelp", 1);
        }
    }

    void StopBGM()
    {
        // Background music is stopped only if an AudioManager exists in the scene.
        AudioManager _Audio = FindObjectOfType<AudioManager>();
        if (_Audio != null)
        {
            _Audio.StopBGM();
        }
    }

    void ClickSound()
    {
        // Uses the same copy-and-destroy pattern as the shutter, so quick clicks can overlap.
        var gs = Instantiate(NeedSources[4].gameObject);
        gs.GetComponent<AudioSource>().Play();
        Destroy(gs, 4f);
    }

    public void Introduction()
    {
        NeedObjs[51].SetActive(false);
    }

    private void LateUpdate()
    {
        // Written every frame, after Start has already checked it, so NeedObjs[51] shows only on a
        // load where the key was missing.
        PlayerPrefs.SetInt("第一次", 1);
    }
}

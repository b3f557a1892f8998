/*
 * One short test for each job in shared/JOBS.md, typed as a player would.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives each job the player can do, typed through the Game base. Every test boots a scene with
/// PlayerLoop.Boot or Scan, types commands through Play, and then asserts on scene objects, saved
/// PlayerPrefs and printed lines such as [sound], [movie] and [browser]. Objects are reached by
/// fixed index into the managers' Objs, NeedObjs, NeedSources and YDButtons arrays, so reordering
/// one of those arrays in a scene breaks the matching assertions. Photo and clip tests call Written
/// or TakePhotos before reading files, because pictures are saved on another thread.
/// </summary>
public class JobTests : Game
{
    [Fact]
    public void Boot_clears_NeedHelp_loads_Begin_and_keeps_AudioManager()
    {
        // NeedHelp is set to 1 first, so the check below passes only if booting writes 0. The
        // default of 1 passed to GetInt keeps a missing key from passing too.
        PlayerPrefs.SetInt("NeedHelp", 1);
        PlayerLoop.Boot("Zero");
        // The AudioManager is captured before leaving the title screen, so Assert.Same at the end
        // checks that the very same instance survives both scene loads.
        AudioManager audio = Find<AudioManager>("AudioManager");
        Play("wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("NeedHelp", 1));
        Assert.NotNull(GameObject.Find("BeginManger"));
        Play("click BeginManger Begin", "wait 0.5");
        Assert.NotNull(GameObject.Find("ScanManager"));
        Assert.Same(audio, Find<AudioManager>("AudioManager"));
    }

    [Fact]
    public void Title_screen_slides_fades_pulses_sends_balloons_and_plays_music()
    {
        PlayerLoop.Boot("Zero");
        // The printed text is kept here for the music check at the end, because every later Play
        // call clears the captured output.
        string printed = Play("wait 2.1");
        GameObject[] objs = Find<BeginManger>("BeginManger").Objs;
        // Indices into Objs are fixed by the scene: 0 scales to 2, 1 and 2 slide to their x
        // positions, 3 fades to full alpha, and 7 and 8 pulse above scale 1. The precision
        // argument 3 compares to three decimal places.
        Assert.Equal(2f, objs[0].transform.localScale.x, 3);
        Assert.Equal(94.3f, objs[1].transform.localPosition.x, 3);
        Assert.Equal(-105f, objs[2].transform.localPosition.x, 3);
        Assert.Equal(1f, objs[3].GetComponent<Image>().color.a, 3);
        Assert.True(objs[7].transform.localScale.x > 1f && objs[8].transform.localScale.x > 1f);
        // The first child of objs[8] is a balloon whose y must lie between -499 and 600 while it
        // is under way.
        Transform balloon = objs[8].transform.GetChild(0);
        Assert.InRange(balloon.localPosition.y, -499f, 600f);
        // After 10.5 more seconds that balloon is destroyed, which Unity's overloaded == reports
        // as equal to null, while objs[8] still has children.
        Play("wait 10.5");
        Assert.True(balloon == null);
        Assert.True(objs[8].transform.childCount > 0);
        Assert.Contains("[sound] Music volume 1", printed);
    }

    [Fact]
    public void Begin_plays_the_explosion_and_loads_Loading_and_Quit_ends()
    {
        PlayerLoop.Boot("Begin");
        // Begin is booted directly, skipping Zero. The click prints the sound of the cloned
        // explosion object and then loads the Loading scene.
        string printed = Play("wait 0.1", "click BeginManger Begin");
        Assert.Contains("[sound] BeginManger.Objs[15](Clone)", printed);
        Assert.NotNull(GameObject.Find("LoadManager"));
        // Booting Begin again gives a new scene, so Quit is checked on its own, with
        // PlayerLoop.quit read as the sign that the game asked to end.
        PlayerLoop.Boot("Begin");
        Play("wait 0.1", "click BeginManger Quit");
        Assert.True(PlayerLoop.quit);
    }

    [Fact]
    public void Loading_shows_a_tip_and_the_progress_then_loads_ScanScene()
    {
        PlayerLoop.Boot("Loading");
        Play("wait 0.1");
        GameObject[] objs = Find<LoadManager>("LoadManager").Objs;
        // After 0.1 seconds the fill must be strictly mid-way, and the label must show its
        // truncated percentage: a fill of 0.456 gives (int)45.6, so the label reads 45%.
        float fill = objs[0].GetComponent<Image>().fillAmount;
        Assert.InRange(fill, 0.1f, 0.9f);
        Assert.Equal((int)(fill * 100) + "%", objs[2].GetComponent<Text>().text);
        // objs[4] holds the tip text, which is only checked for being non-empty.
        Assert.NotEmpty(objs[4].GetComponent<Text>().text);
        // Another 0.2 seconds is enough for loading to finish and ScanScene to open.
        Play("wait 0.2");
        Assert.NotNull(GameObject.Find("ScanManager"));
    }

    [Fact]
    public void AudioManager_mutes_by_VoiceSize_plays_and_quits_on_two_quick_Escapes()
    {
        PlayerLoop.Boot("Zero");
        AudioManager audio = Find<AudioManager>("AudioManager");
        // With VoiceSize 1, Detection must set every source in Audios to volume 0; setting it back
        // to 0 restores volume 1.
        PlayerPrefs.SetInt("VoiceSize", 1);
        audio.Detection();
        Assert.All(audio.Audios, s => Assert.Equal(0f, s.volume));
        PlayerPrefs.SetInt("VoiceSize", 0);
        audio.Detection();
        // Click, BGM start and BGM stop run in this order, so the last state is music stopped,
        // which the isPlaying check on Audios[0] reads.
        audio.PlayButtonClick();
        audio.PlayBGM();
        audio.StopBGM();
        Assert.All(audio.Audios, s => Assert.Equal(1f, s.volume));
        Assert.False(audio.Audios[0].isPlaying);
        // Two Escapes 0.5 seconds apart quit the game. The click sound printed during this Play
        // carries the restored volume 1.
        Assert.Contains("[sound] Click volume 1", Play("wait 0.1", "key Escape", "wait 0.5", "key Escape"));
        Assert.True(PlayerLoop.quit);
    }

    [Fact]
    public void Scan_screen_opens_with_intro_guide_and_mode_panel_and_stops_the_music()
    {
        // On a first run ScanScene shows the intro NeedObjs[51] and the first two guide buttons.
        // Objects 16 and 18 (Chinese flag, sound on) are shown, while their alternatives 17 and 19
        // are hidden.
        ScanManager scan = Scan();
        Assert.True(scan.NeedObjs[51].activeSelf);
        Assert.True(scan.YDButtons[0].activeSelf && scan.YDButtons[1].activeSelf);
        Assert.False(Find<AudioSource>("Music").isPlaying);
        Assert.True(scan.NeedObjs[15].activeSelf && scan.NeedObjs[16].activeSelf && scan.NeedObjs[18].activeSelf);
        Assert.False(scan.NeedObjs[17].activeSelf || scan.NeedObjs[19].activeSelf);
    }

    [Fact]
    public void Introduction_closes_the_intro()
    {
        ScanManager scan = Scan();
        Play("click ScanManager Introduction");
        Assert.False(scan.NeedObjs[51].activeSelf);
    }

    [Fact]
    public void PhotoGraph_hides_the_UI_and_saves_a_whole_PNG_first_in_the_album()
    {
        ScanManager scan = Scan();
        // Within 0.1 seconds of the click the shutter sound plays, the UI in NeedObjs[2] is hidden
        // and NeedObjs[26] shows.
        Assert.Contains("[sound] NeedSources[3](Clone)", Play("click ScanManager PhotoGraph", "wait 0.1"));
        Assert.False(scan.NeedObjs[2].activeSelf);
        Assert.True(scan.NeedObjs[26].activeSelf);
        // 0.4 more seconds lets the capture finish without any [error] line, and Written then
        // waits for the file to close before it is read.
        Assert.DoesNotContain("[error]", Play("wait 0.4"));
        Written();
        Assert.True(scan.NeedObjs[2].activeSelf);
        Assert.False(scan.NeedObjs[26].activeSelf);
        // PhotoAlbum is a '|'-separated list ending in '|'. Its first entry must sit directly in
        // the data folder and load 1080 pixels wide.
        string path = PlayerPrefs.GetString("PhotoAlbum").Split('|')[0];
        Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(path));
        Assert.Equal(1080, new WWW("file://" + path).texture.width);
    }

    [Fact]
    public void Photo_album_shows_the_newest_first_and_pages()
    {
        ScanManager scan = Scan();
        // Two photos give two entries, and the newer file name compares greater ordinally and
        // comes first.
        TakePhotos(2);
        string[] album = PlayerPrefs.GetString("PhotoAlbum").Split('|');
        Assert.True(string.CompareOrdinal(album[0], album[1]) > 0);
        // PhotoShare prints the path of the photo on show, which identifies each page. NeedObjs[8]
        // and [9] act as previous and next controls: on the first of two photos only 9 shows, and
        // on the last only 8 shows.
        Assert.Contains(album[0], Play("click ScanManager ShowPhoto", "click ScanManager PhotoShare"));
        Assert.Equal(1080, scan.NeedObjs[0].GetComponent<RawImage>().texture.width);
        Assert.False(scan.NeedObjs[8].activeSelf);
        Assert.True(scan.NeedObjs[9].activeSelf);
        Assert.Contains(album[1], Play("click ScanManager PhotoNext", "click ScanManager PhotoShare"));
        Assert.True(scan.NeedObjs[8].activeSelf);
        Assert.False(scan.NeedObjs[9].activeSelf);
        Assert.Contains(album[0], Play("click ScanManager PhotoPrevious", "click ScanManager PhotoShare"));
        // The second file is deleted while its entry stays in the album, so paging to it falls
        // back to the placeholder NeedTexs[0].
        File.Delete(album[1]);
        Play("click ScanManager PhotoNext");
        Assert.Same(scan.NeedTexs[0], scan.NeedObjs[0].GetComponent<RawImage>().texture);
        // Key C empties the album, so reopening it also shows the placeholder.
        Play("click ScanManager ClosePhoto", "key C", "click ScanManager ShowPhoto");
        Assert.Same(scan.NeedTexs[0], scan.NeedObjs[0].GetComponent<RawImage>().texture);
    }

    [Fact]
    public void DeletePhoto_takes_the_shown_photo_out_and_shows_the_rest()
    {
        Scan();
        TakePhotos(2);
        string[] album = PlayerPrefs.GetString("PhotoAlbum").Split('|');
        // Deleting from the first page removes the newest entry and leaves the older one, with its
        // trailing '|', as the entry on show.
        Play("click ScanManager ShowPhoto", "click ScanManager DeletePhoto");
        Assert.Equal(album[1] + "|", PlayerPrefs.GetString("PhotoAlbum"));
        Assert.Contains(album[1], Play("click ScanManager PhotoShare"));
    }

    [Fact]
    public void PhotoShare_shares_the_chosen_photo()
    {
        Scan();
        TakePhotos(1);
        // The share result comes back as printed text: a success line and JSON whose imagePath
        // must equal the single album entry without its trailing '|'.
        string printed = Play("click ScanManager ShowPhoto", "click ScanManager PhotoShare");
        Assert.Contains("share successfully", printed);
        Assert.Contains("\"imagePath\":\"" + PlayerPrefs.GetString("PhotoAlbum").TrimEnd('|') + "\"", printed);
    }

    [Fact]
    public void StartREC_counts_down_then_saves_the_clip_its_picture_and_id()
    {
        Scan();
        // StartREC sounds the cue and sets CountDown to 15. Waiting 17.5 seconds covers the
        // 15-second countdown plus the save.
        Assert.Contains("[sound] ShareRECManager.Objs[4](Clone)", Play("click ShareRECManager StartREC", "wait 0.1"));
        Assert.Equal("15", Find<Text>("CountDown").text);
        Assert.DoesNotContain("[error]", Play("wait 17.5"));
        // VideoList is a '|'-separated list of ids. Each id keys VideoAlbum plus id for the clip
        // path and VideoPhotoAlbum plus id for its still, which must be 1080 wide.
        string id = PlayerPrefs.GetString("VideoList").TrimEnd('|');
        Assert.Equal("0", Find<Text>("CountDown").text);
        Assert.True(File.Exists(PlayerPrefs.GetString("VideoAlbum" + id)));
        Written();
        Assert.Equal(1080, new WWW("file://" + PlayerPrefs.GetString("VideoPhotoAlbum" + id)).texture.width);
        // RECStateText must be back to the text it shows before recording.
        Assert.Equal("准备录制", Find<Text>("RECStateText").text);
    }

    [Fact]
    public void Video_album_pages_the_clips_plays_the_shown_one_and_deletes_it()
    {
        ScanManager scan = Scan();
        // Two full recordings, each given 18 seconds, produce two ids. ShowVideo then opens on
        // ids[0] with its still and the next control shown.
        Play("click ShareRECManager StartREC", "wait 18", "click ShareRECManager StartREC", "wait 18");
        Written();
        string[] ids = PlayerPrefs.GetString("VideoList").Split('|');
        Play("click ScanManager ShowVideo");
        Assert.Equal(1080, scan.NeedObjs[0].GetComponent<RawImage>().texture.width);
        Assert.True(scan.NeedObjs[9].activeSelf);
        // PlayVideo prints a [movie] line with the file URL of the clip on show, matching each
        // page to its id. Deleting on the second page leaves only ids[0] in VideoList.
        Assert.Contains("[movie] file://" + PlayerPrefs.GetString("VideoAlbum" + ids[0]), Play("click ScanManager PlayVideo"));
        Play("click ScanManager PhotoNext");
        Assert.True(scan.NeedObjs[8].activeSelf);
        Assert.Contains("[movie] file://" + PlayerPrefs.GetString("VideoAlbum" + ids[1]), Play("click ScanManager PlayVideo"));
        Play("click ScanManager DeletePhoto");
        Assert.Equal(ids[0] + "|", PlayerPrefs.GetString("VideoList"));
    }

    [Fact]
    public void Language_switches_flags_voices_and_shows_the_banner_for_a_second()
    {
        ScanManager scan = Scan();
        // English shows flag 17, hides 16 and shows banner 50 for one second. It saves Language 1
        // and swaps the voices, so NeedSources[1] is silent and [2] is at full volume. Chinese
        // mirrors this with banner 49 and Language 0.
        Play("click ScanManager LanguageToEnglish");
        Assert.True(scan.NeedObjs[17].activeSelf && !scan.NeedObjs[16].activeSelf && scan.NeedObjs[50].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal((0f, 1f), (scan.NeedSources[1].volume, scan.NeedSources[2].volume));
        Play("wait 1");
        Assert.False(scan.NeedObjs[50].activeSelf);
        Play("click ScanManager LanguageToChinese");
        Assert.True(scan.NeedObjs[16].activeSelf && !scan.NeedObjs[17].activeSelf && scan.NeedObjs[49].activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Language"));
        Assert.Equal((1f, 0f), (scan.NeedSources[1].volume, scan.NeedSources[2].volume));
    }

    [Fact]
    public void NoSound_mutes_every_source_and_the_title_screen_follows()
    {
        ScanManager scan = Scan();
        // NoSound shows icon 19, zeroes every scene source and saves VoiceSize 1. After Back, the
        // title screen's AudioManager reads that saved value and stays silent.
        Play("click ScanManager NoSound");
        Assert.True(scan.NeedObjs[19].activeSelf && !scan.NeedObjs[18].activeSelf);
        Assert.All(scan.NeedSources, s => Assert.Equal(0f, s.volume));
        Assert.Equal(1, PlayerPrefs.GetInt("VoiceSize"));
        Play("click ScanManager Back", "wait 0.1");
        Assert.All(Find<AudioManager>("AudioManager").Audios, s => Assert.Equal(0f, s.volume));
    }

    [Fact]
    public void Photo_frames_cycle_round_both_ways_and_ShowSound_drops_the_frame()
    {
        ScanManager scan = Scan();
        // Returns the index of the active frame in Purikuras, or -1 when none is active.
        int Shown() => System.Array.FindIndex(scan.Purikuras, p => p.activeSelf);
        Play("click ScanManager ShowPurikura");
        Assert.True(scan.NeedObjs[20].activeSelf && scan.NeedObjs[22].activeSelf && !scan.NeedObjs[15].activeSelf);
        // Seven presses walk frames 0 to 6, and the eighth wraps to no frame (-1). Previous from
        // there wraps back to 6, giving eight states: no frame plus seven frames.
        for (int i = 0; i < 7; i++)
        {
            Play("click ScanManager NextPurikura");
            Assert.Equal(i, Shown());
        }
        Play("click ScanManager NextPurikura");
        Assert.Equal(-1, Shown());
        Play("click ScanManager PreviousPurikura");
        Assert.Equal(6, Shown());
        // ShowSound hides any frame and brings back NeedObjs[15], which ShowPurikura hid.
        Play("click ScanManager ShowSound");
        Assert.Equal(-1, Shown());
        Assert.True(scan.NeedObjs[15].activeSelf);
    }

    [Fact]
    public void Guide_steps_through_its_hints_and_closes()
    {
        ScanManager scan = Scan();
        // NeedHelp starts the guide on its first hint text. After two seconds the next hint shows,
        // and the frame and sound actions then advance it to hints 5 and 8.
        Play("click ScanManager NeedHelp");
        Assert.Equal("切换中英文/开关音效", scan.YDButtons[3].GetComponent<Text>().text);
        Play("wait 2");
        Assert.True(scan.YDButtons[4].activeSelf);
        Play("click ScanManager ShowPurikura", "click ScanManager NextPurikura", "click ScanManager PreviousPurikura");
        Assert.True(scan.YDButtons[5].activeSelf);
        Play("click ScanManager ShowSound");
        Assert.True(scan.YDButtons[8].activeSelf);
        // CloseYD steps through 9, 10, 12 and 11 in that order, not in numeric order. One more
        // press hides every hint and saves NeedHelp 1.
        foreach (int step in new[] { 9, 10, 12, 11 })
        {
            Play("click ScanManager CloseYD");
            Assert.True(scan.YDButtons[step].activeSelf);
        }
        Play("click ScanManager CloseYD");
        Assert.All(scan.YDButtons, b => Assert.False(b.activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("NeedHelp"));
        // CloseHelp hides NeedObjs 10 through 14.
        Play("click ScanManager CloseHelp");
        Assert.All(scan.NeedObjs.Skip(10).Take(5), o => Assert.False(o.activeSelf));
    }

    [Fact]
    public void Web_buttons_open_their_addresses()
    {
        Scan();
        // Each web button prints a [browser] line with its address, and only the start of each
        // address is checked.
        string printed = Play("click ScanManager OpenWebHappyNewYear", "click ScanManager OpenWebShop");
        Assert.Contains("[browser] https://m.v.qq.com/", printed);
        Assert.Contains("[browser] http://shop.m.example", printed);
    }

    [Fact]
    public void Back_goes_to_the_title_screen_and_the_music_plays_again()
    {
        Scan();
        Play("click ScanManager Back", "wait 0.1");
        Assert.NotNull(GameObject.Find("BeginManger"));
        Assert.True(Find<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void Swipe_turns_the_found_rabbit_and_C_empties_the_album()
    {
        ScanManager scan = Scan();
        // After the find, waiting 1.5 seconds and swiping 100 must leave the rotation as the base
        // (-90, 180, 0) followed by -35 degrees about y. Rotations are compared as formatted
        // strings, so differences below the printed precision are ignored.
        Play("click Bird WhenFound", "wait 1.5", "swipe 100");
        Transform rabbit = GameObject.Find("Rabbit").transform;
        Assert.Same(rabbit.gameObject, scan.NeedObjs[32]);
        Quaternion turned = Quaternion.Euler(new Vector3(-90, 180, 0)) * Quaternion.Euler(new Vector3(0, -35, 0));
        Assert.Equal(turned.ToString(), rabbit.localRotation.ToString());
        // A placeholder entry lets key C show that it clears PhotoAlbum to an empty string.
        PlayerPrefs.SetString("PhotoAlbum", "a.png|");
        Play("key C");
        Assert.Equal("", PlayerPrefs.GetString("PhotoAlbum"));
    }

    [Fact]
    public void Found_target_shows_the_rabbit_then_moves_it_and_only_ButtonClearModel_puts_it_back()
    {
        Scan();
        ImageTargetManager bird = Find<ImageTargetManager>("Bird");
        // Finding Logo prints nothing. Finding Bird prints the sound of Objs[2], shows Objs[0] and
        // Objs[4], and parents a clone of Objs[1] under the target.
        Assert.Equal("", Play("click Logo WhenFound"));
        Assert.Contains("[sound] Bird.Objs[2]", Play("click Bird WhenFound"));
        Transform rabbit = bird.Objs[0].transform;
        Assert.True(bird.Objs[0].activeSelf && bird.Objs[4].activeSelf);
        Assert.Same(bird.transform, GameObject.Find("Bird.Objs[1](Clone)").transform.parent);
        // At 1.2 seconds the rabbit is at y 0 and still under Objs[7]. By 1.3 seconds it is under
        // Objs[3] at y 24. ClearModel leaves it there, and only ButtonClearModel moves it back and
        // hides it.
        Play("wait 1.2");
        Assert.Equal(0f, rabbit.localPosition.y, 3);
        Assert.Same(bird.Objs[7].transform, rabbit.parent);
        Play("wait 0.1");
        Assert.Same(bird.Objs[3].transform, rabbit.parent);
        Assert.Equal(24f, rabbit.localPosition.y);
        Play("click Bird ClearModel");
        Assert.Same(bird.Objs[3].transform, rabbit.parent);
        Play("click Bird ButtonClearModel");
        Assert.Same(bird.Objs[7].transform, rabbit.parent);
        Assert.False(bird.Objs[0].activeSelf);
    }

    [Fact]
    public void Two_finger_drag_moves_the_rabbit_in_x_and_z()
    {
        Scan();
        Play("click Bird WhenFound");
        Transform rabbit = GameObject.Find("Rabbit").transform;
        Vector3 before = rabbit.localPosition;
        // Dragging from (100, 100) to (300, 500) is 200 by 400 pixels on screen, which must become
        // +1 in x and +2 in z, or one local unit per 200 pixels.
        Play("drag Rabbit 100 100 300 500");
        Assert.Equal(before.x + 1f, rabbit.localPosition.x, 3);
        Assert.Equal(before.z + 2f, rabbit.localPosition.z, 3);
    }

    [Fact]
    public void Test_scene_records_five_seconds_then_plays_the_newest_clip()
    {
        PlayerLoop.Boot("Test");
        // The Test scene records for five seconds and prints no [movie] line during them.
        Assert.DoesNotContain("[movie]", Play("wait 0.1", "click Test StartREC", "wait 5.1"));
        // The output of this wait must be the [movie] line alone, so stripping its prefix leaves a
        // path under ShareREC that must exist.
        string printed = Play("wait 0.2");
        Assert.Contains("[movie] " + Path.Combine(Application.persistentDataPath, "ShareREC"), printed);
        Assert.True(File.Exists(printed.Trim().Substring("[movie] ".Length)));
    }

    [Fact]
    public void Explosion_demo_makes_the_pressed_explosion_at_its_place()
    {
        PlayerLoop.Boot("demoGUI");
        // Fire's clone must sit at (0, 2, 0), and Smoke, which was never pressed, must not exist.
        Play("wait 0.1", "gui Fire", "gui Flash");
        Assert.Equal("(0, 2, 0)", GameObject.Find("Fire(Clone)").transform.localPosition.ToString());
        Assert.NotNull(GameObject.Find("Flash(Clone)"));
        Assert.Null(GameObject.Find("Smoke(Clone)"));
    }
}

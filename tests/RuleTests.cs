/*
 * The rules that the jobs rest on, where a branch can go wrong.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the edge cases the player jobs rest on, using the same Game helpers: the Escape timing
/// window, saved settings read on a later run, sound restored per language, empty and one-photo
/// albums, presses during recording, and the rabbit's lost, cleared and re-found states. Where a
/// test needs a run that is not the first, it writes the settings to PlayerPrefs before booting.
/// </summary>
public class RuleTests : Game
{
    [Fact]
    public void Two_Escapes_a_second_apart_do_not_quit()
    {
        PlayerLoop.Boot("Zero");
        // Escapes one second apart fall outside the quick double press that quits.
        Play("wait 0.1", "key Escape", "wait 1", "key Escape");
        Assert.False(PlayerLoop.quit);
    }

    [Fact]
    public void A_later_run_hides_the_intro_closes_the_guide_and_shows_saved_English_and_silence()
    {
        // Setting the first-run key and the other settings, then booting ScanScene directly,
        // imitates a later run.
        PlayerPrefs.SetInt("第一次", 1);
        PlayerPrefs.SetInt("NeedHelp", 1);
        PlayerPrefs.SetInt("Language", 1);
        PlayerPrefs.SetInt("VoiceSize", 1);
        PlayerLoop.Boot("ScanScene");
        Play("wait 0.1");
        ScanManager scan = Find<ScanManager>("ScanManager");
        Assert.False(scan.NeedObjs[51].activeSelf || scan.YDButtons[0].activeSelf);
        Assert.All(scan.NeedObjs.Skip(10).Take(5), o => Assert.False(o.activeSelf));
        Assert.True(scan.NeedObjs[17].activeSelf && scan.NeedObjs[19].activeSelf);
        Assert.All(scan.NeedSources, s => Assert.Equal(0f, s.volume));
    }

    [Fact]
    public void Sound_back_on_keeps_the_other_languages_voice_off()
    {
        ScanManager scan = Scan();
        // HaveSound restores only the current language's voice: (1, 0) for Chinese. After
        // switching to English while muted, NeedSources[2] stays at 0 until HaveSound sets (0, 1).
        Play("click ScanManager NoSound", "click ScanManager HaveSound");
        Assert.Equal((1f, 0f), (scan.NeedSources[1].volume, scan.NeedSources[2].volume));
        Play("click ScanManager NoSound", "click ScanManager LanguageToEnglish");
        Assert.Equal(0f, scan.NeedSources[2].volume);
        Play("click ScanManager HaveSound");
        Assert.Equal((0f, 1f), (scan.NeedSources[1].volume, scan.NeedSources[2].volume));
        Assert.True(scan.NeedObjs[18].activeSelf && !scan.NeedObjs[19].activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("VoiceSize"));
    }

    [Fact]
    public void Album_ends_stay_put_the_last_photo_deletes_to_empty_and_no_chosen_photo_fails_to_share()
    {
        ScanManager scan = Scan();
        // With an empty album, sharing fails with an empty message, the video album shows the
        // placeholder NeedTexs[0], and PlayVideo prints no [movie] line.
        Assert.Contains("fail! throwable stack = ; error msg = ", Play("click ScanManager PhotoShare"));
        Play("click ScanManager ShowVideo");
        Assert.Same(scan.NeedTexs[0], scan.NeedObjs[0].GetComponent<RawImage>().texture);
        Assert.DoesNotContain("[movie]", Play("click ScanManager PlayVideo"));
        TakePhotos(1);
        string photo = PlayerPrefs.GetString("PhotoAlbum").TrimEnd('|');
        Play("click ScanManager ShowPhoto");
        // With one photo neither control shows, and Next then Previous stay on that photo.
        Assert.False(scan.NeedObjs[8].activeSelf || scan.NeedObjs[9].activeSelf);
        Assert.Contains(photo, Play("click ScanManager PhotoNext", "click ScanManager PhotoPrevious", "click ScanManager PhotoShare"));
        // Deleting the last photo leaves PhotoAlbum empty, shows the placeholder and hides
        // NeedObjs[45]. Sharing still fails after ClosePhoto.
        Play("click ScanManager DeletePhoto");
        Assert.Equal("", PlayerPrefs.GetString("PhotoAlbum"));
        Assert.Same(scan.NeedTexs[0], scan.NeedObjs[0].GetComponent<RawImage>().texture);
        Assert.False(scan.NeedObjs[45].activeSelf);
        Play("click ScanManager ClosePhoto");
        Assert.Contains("fail!", Play("click ScanManager PhotoShare"));
    }

    [Fact]
    public void Presses_while_recording_only_sound_the_cue()
    {
        Scan();
        // A second StartREC five seconds into recording only sounds the cue again, so the cue is
        // counted twice and only one id is saved.
        string printed = Play("click ShareRECManager StartREC", "wait 5", "click ShareRECManager StartREC", "wait 18");
        Assert.Equal(2, printed.Split("[sound] ShareRECManager.Objs[4](Clone)").Length - 1);
        Assert.Single(PlayerPrefs.GetString("VideoList").Split('|', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void CancelWhenLost_keeps_the_rabbit_ClearModel_before_the_move_stops_its_sounds_and_a_new_find_clears_the_last()
    {
        Scan();
        ImageTargetManager bird = Find<ImageTargetManager>("Bird");
        Transform rabbit = bird.Objs[0].transform;
        // CancelWhenLost right after the find keeps the rabbit from moving, so after 2 seconds it
        // is still under Objs[7]. ClearModel before the move hides it, and Objs[9] never sounds.
        Play("click Bird WhenFound", "click Bird CancelWhenLost", "wait 2");
        Assert.Same(bird.Objs[7].transform, rabbit.parent);
        Assert.DoesNotContain("Bird.Objs[9]", Play("click Bird ClearModel", "wait 3"));
        Assert.False(bird.Objs[0].activeSelf);
        // A new find plays Objs[9] and moves the rabbit under Objs[3]. Finding again returns it
        // under Objs[7], shown.
        Assert.Contains("[sound] Bird.Objs[9]", Play("click Bird WhenFound", "wait 4"));
        Assert.Same(bird.Objs[3].transform, rabbit.parent);
        Play("click Bird WhenFound");
        Assert.Same(bird.Objs[7].transform, rabbit.parent);
        Assert.True(bird.Objs[0].activeSelf);
    }
}

/*
 * The scenes that the scripts load by name, and the two test scenes: blank placeholders, each
 * object only with what the scripts take from it, joined as the scripts share them.
 */
using System;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Host.Main calls this before PlayerLoop.Boot. Boot and every later load look the scene name
    /// up in this dictionary. After Boot, a name that is not registered leaves the world empty and
    /// only prints that the scene couldn't be loaded.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["Zero"] = ZeroScene;
        SceneManager.scenes["Begin"] = BeginScene;
        SceneManager.scenes["Loading"] = LoadingScene;
        SceneManager.scenes["ScanScene"] = ScanScene;
        SceneManager.scenes["Test"] = () => new GameObject("Test", typeof(Test));
        SceneManager.scenes["demoGUI"] = DemoScene;
    }

    // Objects named NAME[0] to NAME[count - 1].
    static GameObject[] Many(string name, int count, params Type[] components)
    {
        // For example, Many("Purikuras", 7, typeof(RectTransform)) gives Purikuras[0] to
        // Purikuras[6]. With no types given, each object holds only the plain Transform that the
        // GameObject constructor attaches.
        return Enumerable.Range(0, count).Select(i => new GameObject(name + "[" + i + "]", components)).ToArray();
    }

    static void ZeroScene()
    {
        new GameObject("Zero", typeof(Zero));
        AudioManager audio = new GameObject("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
        audio.Audios = new[] { "Music", "Click", "Animal" }.Select(n => new GameObject(n, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
        // Parenting the sources under AudioManager ties their life to it: a load destroys only
        // root objects that aren't kept, and destroying a root also destroys its children.
        foreach (AudioSource source in audio.Audios)
        {
            source.transform.parent = audio.transform;
        }
    }

    static void BeginScene()
    {
        BeginManger manager = new GameObject("BeginManger", typeof(BeginManger)).GetComponent<BeginManger>();
        manager.Objs = Many("BeginManger.Objs", 16, typeof(RectTransform));
        manager.Objs[3].AddComponent<Image>();
        // Objects 9 to 13 start inactive, so GameObject.Find and FindObjectsOfType skip them until
        // they are set active.
        for (int i = 9; i <= 13; i++)
        {
            manager.Objs[i].SetActive(false);
        }
        manager.Objs[15].AddComponent<AudioSource>();
    }

    static void LoadingScene()
    {
        LoadManager manager = new GameObject("LoadManager", typeof(LoadManager)).GetComponent<LoadManager>();
        manager.Objs = Many("LoadManager.Objs", 5, typeof(RectTransform));
        manager.Objs[0].AddComponent<Image>();
        manager.Objs[2].AddComponent<Text>();
        manager.Objs[4].AddComponent<Text>();
    }

    static void ScanScene()
    {
        // ShareSDK sits on the ScanManager's own object, so each can be reached from the other
        // with GetComponent.
        ScanManager scan = new GameObject("ScanManager", typeof(ScanManager), typeof(ShareSDK)).GetComponent<ScanManager>();
        ImageTargetManager bird = new GameObject("Bird", typeof(ImageTargetManager)).GetComponent<ImageTargetManager>();
        // Only the Logo target's _TargetName is set here; Bird keeps whatever value
        // ImageTargetManager starts with.
        new GameObject("Logo", typeof(ImageTargetManager)).GetComponent<ImageTargetManager>()._TargetName = ImageTargetManager.TargetName.Logo;
        bird.SM = scan;
        bird.Objs = Many("Bird.Objs", 11);
        // The new name lets the host's click and GameObject.Find reach this object by name. Find
        // returns only objects active in the hierarchy, so Rabbit can't be found while it, Objs[7]
        // or Bird is inactive.
        bird.Objs[0].name = "Rabbit";
        bird.Objs[0].AddComponent<Animator>();
        bird.Objs[0].AddComponent<RabbitClick>();
        bird.Objs[0].SetActive(false);
        bird.Objs[4].SetActive(false);
        bird.Objs[7].transform.parent = bird.transform;
        bird.Objs[0].transform.parent = bird.Objs[7].transform;
        foreach (int i in new[] { 2, 9, 10 })
        {
            bird.Objs[i].AddComponent<AudioSource>();
        }

        scan.NeedObjs = Many("NeedObjs", 52, typeof(RectTransform));
        scan.NeedObjs[0].AddComponent<RawImage>();
        // The placeholder is only queued for destruction and is removed at the end of the next
        // frame. Slot 41 then holds Bird.Objs[3], one object shared by ScanManager and the Bird
        // target.
        GameObject.Destroy(scan.NeedObjs[41]);
        scan.NeedObjs[41] = bird.Objs[3];
        scan.NeedTexs = new Texture[] { new Texture2D(8, 8, TextureFormat.ARGB32, false) };
        // The array holds the five AudioSource components, not their objects.
        scan.NeedSources = Many("NeedSources", 5, typeof(AudioSource)).Select(g => g.GetComponent<AudioSource>()).ToArray();
        scan.Purikuras = Many("Purikuras", 7, typeof(RectTransform));
        scan.YDButtons = Many("YDButtons", 13, typeof(RectTransform));
        scan.YDButtons[3].AddComponent<Text>();

        ShareRECManager rec = new GameObject("ShareRECManager", typeof(ShareRECManager)).GetComponent<ShareRECManager>();
        rec.Objs = Many("ShareRECManager.Objs", 5);
        rec.Objs[4].AddComponent<AudioSource>();
        rec.RECStateText = new GameObject("RECStateText", typeof(Text)).GetComponent<Text>();
        rec.CountDown = new GameObject("CountDown", typeof(Text)).GetComponent<Text>();
    }

    static void DemoScene()
    {
        demoGUI demo = new GameObject("demoGUI", typeof(demoGUI)).GetComponent<demoGUI>();
        demo.explosions = new[] { "Fire", "Smoke", "Sparks", "Dust", "Flash" }.Select(n => new GameObject(n)).ToArray();
    }
}

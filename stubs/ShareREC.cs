/*
 * Stand-in for the ShareREC screen recorder (cn.sharerec), a device: not the recorder, only what
 * ShareRECManager and Test call. There is no screen to capture, so a recording is a small clip
 * file that notes the game time it ran; each is kept under persistentDataPath/ShareREC with a new
 * id, one above the newest.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace cn.sharerec
{
    public static class ShareREC
    {
        static float started;

        static string Folder => Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "ShareREC")).FullName;

        public static bool IsAvailable()
        {
            return true;
        }

        public static void StartRecorder()
        {
            started = PlayerLoop.time;
        }

        public static void StopRecorder()
        {
            long[] ids = ListLocalVideos();
            long id = ids.Length == 0 ? 1 : ids[ids.Length - 1] + 1;
            File.WriteAllText(GetLocalVideoPath(id), "recorded from " + started + " s to " + PlayerLoop.time + " s of game time");
        }

        // The ids of the clips kept, oldest first.
        public static long[] ListLocalVideos()
        {
            return Directory.GetFiles(Folder, "*.clip").Select(f => long.Parse(Path.GetFileNameWithoutExtension(f))).OrderBy(id => id).ToArray();
        }

        public static string GetLocalVideoPath(long videoId)
        {
            return Path.Combine(Folder, videoId + ".clip");
        }

        public static void ShowShare()
        {
            long[] ids = ListLocalVideos();
            Console.WriteLine("[share] " + (ids.Length == 0 ? "no clip" : GetLocalVideoPath(ids[ids.Length - 1])));
        }
    }
}

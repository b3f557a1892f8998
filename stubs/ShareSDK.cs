/*
 * Stand-in for the ShareSDK social share service (cn.sharesdk.unity3d): not the service, only what
 * ScanManager calls. ShowPlatformList shares the content at once and answers shareHandler: Success
 * with the content's fields, or Fail with a msg when an image share names no existing file.
 */
using System.Collections;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success, Fail, Cancel
    }

    public enum PlatformType
    {
        Unknown
    }

    public enum ContentType
    {
        Image
    }

    public delegate void ResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        internal Hashtable fields = new Hashtable();

        public void SetText(string text) => fields["text"] = text;
        public void SetTitle(string title) => fields["title"] = title;
        public void SetShareType(ContentType type) => fields["type"] = type.ToString();
        public void SetImagePath(string path) => fields["imagePath"] = path;
    }

    public class ShareSDK : MonoBehaviour
    {
        public ResultHandler authHandler, shareHandler, showUserHandler, getFriendsHandler, followFriendHandler;
        int reqID;

        // Shares on the first platform listed (Unknown when none is), answering at once.
        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType type = platforms == null || platforms.Length == 0 ? PlatformType.Unknown : platforms[0];
            string image = content.fields["imagePath"] as string;
            if (content.fields["type"] as string == nameof(ContentType.Image) && !File.Exists(image))
            {
                shareHandler(++reqID, ResponseState.Fail, type, new Hashtable { ["msg"] = "no image file: " + image });
            }
            else
            {
                shareHandler(++reqID, ResponseState.Success, type, (Hashtable)content.fields.Clone());
            }
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(json, new JsonSerializerOptions { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) });
        }
    }
}

using System.IO;
using UnityEngine;

/// <summary>
/// Downloads an image into Hotfix.downloadedPath and turns it into a Sprite. The sprite covers the
/// whole texture with its pivot at the bottom-left corner. The handler receives null when the
/// download fails or LoadImage cannot decode the bytes.
/// </summary>
public static class OnlineFileUtils
{
    private static string savePath
    {
        get
        {
            return Hotfix.downloadedPath;
        }
    }

    public static void LoadSprite(string url, System.Action<Sprite> handler)
    {
        Game.HttpManager.Download(url, savePath, (ok, filePath) =>
           {
               if (!ok) {
                    handler(null);
                    return;
               }

               // The 0 by 0 size is a placeholder, because LoadImage resizes the texture to the
               // decoded image.
               Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
               byte[] bytes = File.ReadAllBytes(filePath);
               if (texture.LoadImage(bytes))
               {
                   Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                   handler(sprite);
                   return;
               }

               handler(null);
           });
    }
}

/*
 * Downloads an image from a URL in a coroutine and passes it to a callback as a sprite. The sprite
 * is cut from a fixed 350 by 288 region at the lower-left corner. On a download error it only
 * logs, and the callback is not called.
 */
using UnityEngine;
using System.Collections;
using System;
namespace GALMEZA.Banners
{
    public class BannerLoader : MonoBehaviour
    {
        IEnumerator Load(string url, Action<Sprite> callback)
        {
            WWW download = new WWW(url);
            while (!download.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(download.error))
            {
                Debug.Log(download.error);
                yield break;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(download.bytes);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 350, 288), Vector2.zero);

            if (sprite == null)
            {
                Debug.Log("Sprite wasnt Created.");
            }
            else
            {
                callback(sprite);
            }

        }

        public void LoadBanner(string url, Action<Sprite> callback)
        {
            StartCoroutine(Load(url, callback));
        }
    }
}

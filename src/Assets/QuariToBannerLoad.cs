/*
 * Fetches the current banner from the server root and turns it into a BannerObject with a sprite.
 * The query carries apiKey, appId and the SDK version. The reply is checked for success and its
 * result object is read as BBObject. The image is then taken from the disk cache by unique key, or
 * downloaded and saved there. Every failure yields an empty BannerObject, whose isInit is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GALMEZA;
using SimpleJSON;

namespace PelteTra.Unity.Api
{

	public static class QuariToBannerDownloader
	{
		private static string URL { get { return QuariToSettings.server + "/"; } }

		public static void Load(Action<BannerObject> callback)
		{
            var dict = new Dictionary<string, string>();
            dict.Add ("apiKey", QuariToSettings.apiKey);
            dict.Add ("appId", QuariToSettings.appId);
			dict.Add("v", QuariToSettings.versionServer);

            var url = URL+"?"+string.Join ("&", dict.Select (n => n.Key+"="+WWW.EscapeURL(n.Value)).ToArray ());

			Debug.Log ("Load: "+URL);
			
			var www = new WWW(url);

			StaticCoroutine.DoCoroutine(WaitForRequest(www, callback));
		}

		private static IEnumerator WaitForRequest(WWW www, Action<BannerObject> callback)
		{
			//Wait for done
			while (!www.isDone)
			{
				yield return www;
			}
			
			//check for errors
			if (www.error != null && www.error != string.Empty)
			{
				callback(new BannerObject());
				yield break;
			}

			Debug.Log ("Request load: "+www.text);

            try 
            {
                // This first pass reads only the success flag; the nested result is parsed
                // separately with SimpleJSON below.
                var requestDat = JsonUtility.FromJson<QuariToBannerLoadRequestData>(www.text);
                if (!requestDat.success)
                {
                    callback(new BannerObject());
                    yield break;
                }
            }
            catch
            {
                callback(new BannerObject());
				yield break;
            }
			

            JSONNode jsonNode = JSON.Parse(www.text);
            // ToString serialises the result node back to JSON text so that JsonUtility can map it
            // onto BBObject.
            string jsonResult = jsonNode["result"].ToString();
			
			BBObject data;
			try
			{
                data = JsonUtility.FromJson<BBObject>(jsonResult);   
				// A missing or zero bid counts as no banner.
				if (data.bid <= 0)
				{
					callback(new BannerObject());
					yield break;
				}
            }
            catch {
                callback(new BannerObject());
                yield break;
            }
			
			// Images are cached by unique key, so a banner already seen skips the image download.
			var bannerTexture = QuariToImageCache.LoadCachedImage (data.unique);
			if (bannerTexture == null)
			{
				//Download image
				var remoteImg = new WWW(data.url);
				yield return remoteImg;
				if (remoteImg.error != null && remoteImg.error != string.Empty || remoteImg.texture == null)
				{
					callback(new BannerObject());
					yield break;
				}
				
				bannerTexture = remoteImg.texture;

				QuariToImageCache.SaveCachedImage (data.unique, remoteImg.texture);
			}

			
			var result = new BannerObject (data);
			// The sprite covers the whole texture, with its pivot at the centre.
			result.sprite = Sprite.Create (bannerTexture, new Rect (0,0,bannerTexture.width,bannerTexture.height), new Vector2 (0.5f, 0.5f));
			
			callback(result);
		}
	}

}

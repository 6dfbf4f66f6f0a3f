/*
 * Reports a banner impression to the server's /increase/ endpoint and returns the token its reply
 * carries. Show signs ip, userId, apiKey, appId, cid and bid, then appends the app version, debug
 * flag, signature and SDK version unsigned, and sends a GET. The coroutine maps network errors,
 * failure replies and unparsable replies to an error result; otherwise it reads result.token.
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
	public static class QuariToBannerShow
	{
        private const string SALT1 = "SHOW_SALT1_PLACEHOLDER";
        private const string SALT2 = "SHOW_SALT2_PLACEHOLDER";

		private static string URL { get { return QuariToSettings.server + "/increase/"; } }

		public static void Show(BannerObject data, Action<QuariToBannerShowRequestData> request)
		{
            
            var dict = new Dictionary<string, string>();
            dict.Add("ip", QuariToUtils.LocalIPAddress());
            dict.Add("userId", QuariToSettings.userId);
            dict.Add("apiKey", QuariToSettings.apiKey);
            dict.Add("appId", QuariToSettings.appId);

            dict.Add("cid", data.cid.ToString());
            dict.Add("bid", data.bid.ToString());

            // The signature is built from the sorted fields joined by '/', wrapped in SALT1 and
            // SALT2, then passed through Md5Sum and ToBase64. Fields added after this point are
            // outside it.
            string sign = string.Join ("/", QuariToUtils.DictToSortArray (dict));
			sign = SALT1+sign+SALT2;
            sign = QuariToUtils.Md5Sum (sign);
            sign = QuariToUtils.ToBase64 (sign);

            dict.Add("data[appV]", QuariToSettings.appVersion);
            dict.Add("isDebug", QuariToSettings.isDebug.ToString());
            dict.Add("sign", sign);
            dict.Add("v", QuariToSettings.versionServer);

            var url = URL+"?"+string.Join ("&", dict.Select (n => n.Key+"="+WWW.EscapeURL(n.Value)).ToArray ());

            Debug.Log("Show: "+URL);

            var www = new WWW(url);

			StaticCoroutine.DoCoroutine(WaitForRequest(www, request));
		}

		private static IEnumerator WaitForRequest(WWW www, Action<QuariToBannerShowRequestData> request)
		{
			//Wait for done
			while (!www.isDone)
			{
				yield return www;
			}
			
			//check for errors
			if (www.error != null && www.error != string.Empty)
			{
				request(new QuariToBannerShowRequestData("Download error"));
				yield break;
			}

			Debug.Log ("Request show: "+www.text);

			try
            {
                var requestDat = JsonUtility.FromJson<QuariToBannerShowRequestData>(www.text);
                if (!requestDat.success)
                {
                    // An error code of "-1" also shows the canvas in its WRONG_SDK_VERSION state.
                    if (requestDat.error == "-1")
                    {
                        QuariToCanvas.instance.Show(QuariToExceptionType.WRONG_SDK_VERSION);
                    }
                    request(new QuariToBannerShowRequestData("Error code: "+requestDat.error));
                    yield break;
                }
            }
            catch {
                request(new QuariToBannerShowRequestData("Unknown error"));
                yield break;
            }

            JSONNode jsonNode = JSON.Parse(www.text);
            // QuariToBannerCache stores this token on the shared banner, and the click report
            // sends it back.
            string jsonResultToken = (string)jsonNode["result"]["token"];
			
			// success is set directly here, and the error field stays null on this path.
			var result = new QuariToBannerShowRequestData ();
			result.success = true;
			result.token = jsonResultToken;

			request(result);
		}
	}

}

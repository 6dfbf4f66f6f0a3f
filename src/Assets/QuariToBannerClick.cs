/*
 * Reports a banner click to the server's /click/increase/ endpoint and passes the outcome to a
 * callback. ClickBanner builds a signed GET query from device, app and banner fields plus the
 * click details. A coroutine then waits for the reply and turns every outcome into a
 * QuariToBannerClickRequestData, with success set only when the server's reply reports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GALMEZA;

namespace PelteTra.Unity.Api
{
	public static class QuariToBannerClick
	{
        private const string SALT1 = "CLICK_SALT1_PLACEHOLDER";
        private const string SALT2 = "CLICK_SALT2_PLACEHOLDER";

		private static string URL { get { return QuariToSettings.server + "/click/increase/"; } }

		public static void ClickBanner(BannerObject data, QuariToBannerClickInfo clickInfo, Action<QuariToBannerClickRequestData> request)
		{
            var dict = new Dictionary<string, string>();
            dict.Add("ip", QuariToUtils.LocalIPAddress());
            dict.Add("userId", QuariToSettings.userId);
            dict.Add("apiKey", QuariToSettings.apiKey);
            dict.Add("appId", QuariToSettings.appId);

            dict.Add("cid", data.cid.ToString());
            dict.Add("bid", data.bid.ToString());
            dict.Add("token", data.token);

            // Only the seven fields added so far are signed: they are sorted, joined by '/',
            // wrapped in SALT1 and SALT2, then passed through Md5Sum and ToBase64. The fields
            // added below travel unsigned, so moving a field across this point changes the signed
            // string.
            string sign = string.Join ("/", QuariToUtils.DictToSortArray (dict));
			sign = SALT1+sign+SALT2;
            sign = QuariToUtils.Md5Sum (sign);
            sign = QuariToUtils.ToBase64 (sign);
            
            dict.Add("data[time]", clickInfo.time.ToString());
            dict.Add("data[clickPosX]", clickInfo.clickPosX.ToString());
            dict.Add("data[clickPosY]", clickInfo.clickPosY.ToString());
            dict.Add("data[appV]", QuariToSettings.appVersion);
            dict.Add("isDebug", QuariToSettings.isDebug.ToString());
            dict.Add("sign", sign);
            dict.Add("v", QuariToSettings.versionServer);

            // Every value is URL-escaped but the keys are not, so the brackets in the data[...]
            // keys go out as written.
            var url = URL+"?"+string.Join ("&", dict.Select (n => n.Key+"="+WWW.EscapeURL(n.Value)).ToArray ());

            // Logs only the base endpoint, not the query with its ids and signature.
            Debug.Log("Click: "+URL);

            var www = new WWW(url);

			StaticCoroutine.DoCoroutine(WaitForRequest(www, request));
		}

		private static IEnumerator WaitForRequest(WWW www, Action<QuariToBannerClickRequestData> request)
		{
			//Wait for done
			while (!www.isDone)
			{
				// Yielding the WWW object lets Unity resume the coroutine once the request
				// finishes.
				yield return www;
			}

			//check for errors
			if (www.error != null && www.error != string.Empty)
			{
				request(new QuariToBannerClickRequestData("Download error"));
				yield break;
			}

			Debug.Log ("Request click: "+www.text);

            try
            {
                var requestDat = JsonUtility.FromJson<QuariToBannerClickRequestData>(www.text);
                if (!requestDat.success)
                {
                    // An error code of "-1" also brings up the canvas in its WRONG_SDK_VERSION
                    // state before the failure is reported.
                    if (requestDat.error == "-1")
                    {
                        QuariToCanvas.instance.Show(QuariToExceptionType.WRONG_SDK_VERSION);
                    }
                    request(new QuariToBannerClickRequestData("Error code: "+requestDat.error));
                    yield break;
                }
            }
			catch {
				// A reply that JsonUtility cannot parse is reported as "Unknown error".
				request(new QuariToBannerClickRequestData("Unknown error"));
				yield break;
			}
			
			// The server's reply is not passed on; the caller gets only success.
			var result = new QuariToBannerClickRequestData ();
			result.success = true;

			request(result);
		}
	}

}

/*
 * Matches server responses to the handlers registered for the request that caused them, using the
 * request's Time value as the key. NetworkManager.Send registers a success callback and an
 * optional error handler before sending, and OnNetworkReceive passes each decoded response to
 * Process, which runs and removes the matching entry. Failed responses also go through a shared
 * check that shows a blocking dialog for fatal statuses. Both maps are static, so every
 * NetworkManager shares them.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using Core;
using SharedLogic;
using SimpleUI.YesNoDialog;
using UnityEngine;

namespace Networking
{
    public class CommandProcessor
    {
        /// <summary>
        /// A key may be registered only once at a time, because Dictionary.Add throws on a
        /// duplicate Time.
        /// </summary>
        private static Dictionary<long, Action<byte[]>> _callbacks = new Dictionary<long, Action<byte[]>>();
        private static Dictionary<long, Action<ResponseStatus>> _errorHandlers = new Dictionary<long, Action<ResponseStatus>>();

        public static void Process(CmdResponse resp)
        {
            if (resp.Status != ResponseStatus.Success)
            {
                CheckDefaultErrors(resp);
                if (_errorHandlers.ContainsKey(resp.Time))
                {
                    _errorHandlers[resp.Time](resp.Status);
                    _errorHandlers.Remove(resp.Time);
                }
                // The success callback is dropped too, so a request gets at most one error handler
                // call and never both handlers.
                _callbacks.Remove(resp.Time);
                return;
            }

            if (_callbacks.ContainsKey(resp.Time))
            {
                _callbacks[resp.Time](resp.Data);
                _callbacks.Remove(resp.Time);
            }
            else
            {
                // Thrown for a success with no pending callback, such as a second reply to the
                // same Time; OnNetworkReceive catches it and reports it through OnCommandFail.
                throw new Exception("Recieve unhandled message");
            }
        }

        private static void CheckDefaultErrors(CmdResponse resp)
        {
            Debug.LogError($"error in {resp.Command}  {resp.Status}");
            // These four statuses stop saving and replace any open dialog; the dialog action then
            // quits, reloads or opens a store link, whose localization key gains a "_pro" suffix
            // in the pro build.
            if (resp.Status == ResponseStatus.BadVersion)
            {
                UnitySharedLogic.Instance.CanSave = false;
                YesNoDialog.DestroyCurrent();
                YesNoDialog.Show(GameLocalization.Localize("wrong_version_title"), GameLocalization.Localize("wrong_version_description"), GameLocalization.Localize("go_store"),
                    () => Application.OpenURL(GameLocalization.Localize("googleplay_url" + (Constants.IsProVersion ? "_pro" : string.Empty))));
            }
            else if (resp.Status == ResponseStatus.OtherGameStarted)
            {
                UnitySharedLogic.Instance.CanSave = false;
                YesNoDialog.DestroyCurrent();
                YesNoDialog.Show(GameLocalization.Localize("game_in_progress_title"),
                    GameLocalization.Localize("game_in_progress_description"),
                    GameLocalization.Localize("yes_button_key"), Application.Quit);
            }
            else if (resp.Status == ResponseStatus.BadToken)
            {
                UnitySharedLogic.Instance.CanSave = false;
                TokenManager.Token = string.Empty;
                YesNoDialog.DestroyCurrent();
                YesNoDialog.Show(
                    GameLocalization.Localize("bad_token_title"),
                    GameLocalization.Localize("bad_token_description"),
                    GameLocalization.Localize("bad_token_confirmation"),
                    SceneLoader.FullReload);
            }
            else if (resp.Status == ResponseStatus.ReceiptInProcess)
            {
                Debug.Log($"goed to this inprocess");
                UnitySharedLogic.Instance.CanSave = false;
                YesNoDialog.DestroyCurrent();
                YesNoDialog.Show(
                    GameLocalization.Localize("server_save_modified_title"),
                    GameLocalization.Localize("server_save_modified_description"),
                    GameLocalization.Localize("yes_button_key"),
                    Application.Quit);
            }
        }

        public static void Flush()
        {
            _callbacks = new Dictionary<long, Action<byte[]>>();
            // Every pending error handler is told ResponseStatus.Flush; handlers must not register
            // new ones during this loop, because that changes the dictionary being enumerated.
            foreach (var item in _errorHandlers)
            {
                item.Value.Invoke(ResponseStatus.Flush);
            }
            _errorHandlers = new Dictionary<long, Action<ResponseStatus>>();
        }

        public static void AddCallBack(long dataTime, Action<byte[]> callback)
        {
            _callbacks.Add(dataTime, callback);
        }

        public static void AddErrorHandler(long dataTime, Action<ResponseStatus> callback)
        {
            _errorHandlers.Add(dataTime, callback);
        }
    }
}

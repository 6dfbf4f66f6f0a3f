/*
 * Keeps purchases in a first-in list and sends only the first one per request, on a thread-pool
 * task that Update polls each frame. At most one request is in flight, and its reply is handled
 * before a new request can start. Setup must run before a failed reply arrives, because retry
 * timing reads its timers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Dev.ConferenceCall.ADNUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Sends each written purchase to the billing server, one line of JSON each way, and reports its verdict;
    /// a purchase the server could not be reached for is tried again later.
    /// </summary>
    public class BillingVerificator : MonoBehaviour, IVerificator
    {
        private const int TIMEOUT_MS = 5000;

        private readonly List<VerificationData> _pending = new List<VerificationData>();
        /// <summary>
        /// Keyed by instance, since VerificationData has no equality override; the write time gives
        /// how long ago the purchase was made when the next retry interval is chosen.
        /// </summary>
        private readonly Dictionary<VerificationData, float> _writtenAt = new Dictionary<VerificationData, float>();

        private byte _applicationNumber;
        private VerificationTimers _timers;
        private ConnectionInfo _connectionInfo;
        private float _nextTry;
        private Task<string> _request;
        private VerificationData _requestData;

        public event Action<VerificationResult, IPurchaseData> OnVerificationResult = delegate { };

        public void Setup(byte applicationNumber, VerificationTimers timers, ConnectionInfo connectionInfo)
        {
            _applicationNumber = applicationNumber;
            _timers = timers;
            _connectionInfo = connectionInfo;
        }

        public void WritePurchaseData(VerificationData data)
        {
            _pending.Add(data);
            _writtenAt[data] = Time.realtimeSinceStartup;
            if (_request == null)
            {
                // Writing a purchase while no request is in flight restarts the wait, so the next
                // send comes DelayTime seconds after the latest write, even if a retry was due
                // sooner.
                _nextTry = Time.realtimeSinceStartup + (_timers != null ? _timers.DelayTime : 0f);
            }
        }

        private void Update()
        {
            if (_request != null)
            {
                if (!_request.IsCompleted)
                {
                    return;
                }
                // A faulted task, such as a refused connection or a read timeout, is handled the
                // same as no reply.
                var reply = _request.IsFaulted ? null : _request.Result;
                _request = null;
                OnReply(_requestData, reply);
            }

            // After a verdict _nextTry is not moved, so the next pending purchase goes out on the
            // following frame.
            if (_pending.Count == 0 || _connectionInfo == null || Time.realtimeSinceStartup < _nextTry)
            {
                return;
            }

            _requestData = _pending[0];
            // Only app, productId, token and account are sent; isSuccess and type stay local.
            var line = JsonConvert.SerializeObject(new
            {
                app = _applicationNumber,
                productId = _requestData.productId,
                token = _requestData.token,
                account = _requestData.account
            });
            // Copied so the task uses the server set at send time, even if Setup runs again
            // meanwhile.
            var info = _connectionInfo;
            _request = Task.Run(() => Send(info, line));
        }

        private void OnReply(VerificationData data, string reply)
        {
            var verdict = ReadVerdict(reply);
            if (verdict == null)
            {
                Debug.Log("Billing server can't be reached, purchase " + data.productId + " waits");
                // Example: with FirstMinuteTime 5 and RepeatTime 30, a purchase written 20 seconds
                // ago retries in 5 seconds, one written 90 seconds ago in 30.
                _nextTry = Time.realtimeSinceStartup + _timers.NextTry(Time.realtimeSinceStartup - _writtenAt[data]);
                return;
            }

            _pending.Remove(data);
            _writtenAt.Remove(data);
            // Any readable verdict other than exactly "Success" is reported as Refused.
            var result = verdict == "Success" ? VerificationResult.Success : VerificationResult.Refused;
            Debug.Log("Purchase " + data.productId + " verification: " + result);
            OnVerificationResult(result, data);
        }

        // The server's verdict, or null when there was no readable answer.
        private static string ReadVerdict(string reply)
        {
            try
            {
                // A reply without a result key also yields null, which leads to a retry.
                return reply == null ? null : (string)JObject.Parse(reply)["result"];
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string Send(ConnectionInfo info, string line)
        {
            using (var client = new TcpClient())
            {
                // Waits up to TIMEOUT_MS for the connection; not connecting in time returns null,
                // while a connect error surfaces as a faulted task.
                if (!client.ConnectAsync(info.IPAdress, info.Port).Wait(TIMEOUT_MS))
                {
                    return null;
                }
                client.ReceiveTimeout = TIMEOUT_MS;
                var stream = client.GetStream();
                var writer = new StreamWriter(stream) { AutoFlush = true };
                writer.WriteLine(line);
                // Reads one reply line; this is null if the server closes the connection without
                // sending one.
                return new StreamReader(stream).ReadLine();
            }
        }
    }
}

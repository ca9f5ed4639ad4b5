using System;
using System.Collections.Generic;
using Core.Client;
using FluxServer;

namespace FluxCore
{
    /// <summary>
    /// Client of the game's backend. Requests run against the server when one is reachable and
    /// fail with an ApiException (code 0) when none is. Between startBatch and sendBatchAsync the
    /// requests are queued and sent together; sendBatchAsync reports success once all have run.
    /// </summary>
    public class FluxCoreClient
    {
        private List<Action> _batch;
        private ApiException _batchError;

        public string appuid { get; private set; }

        public bool IsServerReachable
        {
            get { return FluxBackend.Current != null; }
        }

        public bool IsConnected
        {
            get { return appuid != null && IsServerReachable; }
        }

        /// <summary>
        /// Signs in with the stored app uid, or the device's id when the server does not know it.
        /// </summary>
        public bool Connect(string storedAppUid, string deviceId)
        {
            var server = FluxBackend.Current;
            if (server == null)
            {
                return false;
            }
            appuid = server.Login(storedAppUid, deviceId);
            return true;
        }

        public void Disconnect()
        {
            appuid = null;
        }

        public void startBatch()
        {
            _batch = new List<Action>();
            _batchError = null;
        }

        public void sendBatchAsync(Action success, FluxCoreClients clients, Action<Exception> error)
        {
            var batch = _batch ?? new List<Action>();
            _batch = null;
            _batchError = null;
            foreach (var request in batch)
            {
                request();
            }
            var batchError = _batchError;
            _batchError = null;
            if (batchError == null)
            {
                if (success != null) success();
            }
            else if (error != null)
            {
                error(batchError);
            }
        }

        /// <summary>
        /// Runs one request now, or queues it while a batch is open. The result goes to success;
        /// a missing server or a failing request goes to error (and fails an open batch).
        /// </summary>
        public void Send<TResult>(Func<FluxBackend, TResult> request, Action<TResult> success, Action<ApiException> error)
        {
            if (_batch != null)
            {
                _batch.Add(() => Run(request, success, error, true));
                return;
            }
            Run(request, success, error, false);
        }

        private void Run<TResult>(Func<FluxBackend, TResult> request, Action<TResult> success, Action<ApiException> error, bool inBatch)
        {
            ApiException failure = null;
            TResult result = default(TResult);
            var server = FluxBackend.Current;
            if (server == null || appuid == null)
            {
                failure = new ApiException(0, "No connection to the server");
            }
            else
            {
                try
                {
                    result = request(server);
                }
                catch (ApiException e)
                {
                    failure = e;
                }
                catch (InvalidOperationException e)
                {
                    failure = new ApiException(400, e.Message);
                }
            }
            if (failure != null)
            {
                if (inBatch && _batchError == null)
                {
                    _batchError = failure;
                }
                if (error != null) error(failure);
                return;
            }
            if (success != null)
            {
                try
                {
                    success(result);
                }
                catch (Exception e)
                {
                    if (!inBatch) throw;
                    if (_batchError == null) _batchError = new ApiException(500, e.Message);
                }
            }
        }
    }
}

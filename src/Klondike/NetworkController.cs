using System;
using System.Text;
using UnityEngine;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// HTTP GET requests whose text or error reaches the callbacks on the main thread.
    /// </summary>
    public class NetworkController : CachedSingletonMonoBehaviour<NetworkController>
    {
        public class Connection
        {
            public bool isDone { get; internal set; }
        }

        private int connecting;

        /// <summary>
        /// Starts the request and returns at once; either callback may be null.
        /// </summary>
        public Connection Connect(string url, Action<string> onSuccess, Action<string> onError)
        {
            var connection = new Connection();
            connecting++;
            ObservableWWW.GetAndGetBytes(url).Subscribe(
                bytes => Finish(connection, onSuccess, Encoding.UTF8.GetString(bytes)),
                ex =>
                {
                    Debug.Log("NetworkController error " + url + " : " + ex.Message);
                    Finish(connection, onError, ex.Message);
                });
            return connection;
        }

        private void Finish(Connection connection, Action<string> callback, string result)
        {
            connecting--;
            connection.isDone = true;
            if (callback != null)
            {
                callback(result);
            }
        }

        public bool IsAnyConnect()
        {
            return connecting > 0;
        }
    }
}

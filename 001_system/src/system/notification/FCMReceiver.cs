/*
 * Unity component that connects Firebase Cloud Messaging token delivery to the native plugin and
 * the Tapjoy SDK. Start checks Firebase dependencies asynchronously. Only when they are available
 * does Init subscribe OnTokenReceived to TokenReceived, and OnApplicationQuit calls Quit to
 * unsubscribe. Each new registration token is passed to the plugin and to Tapjoy. All diagnostic
 * output goes through Print, which logs only when LogEnabled is true.
 */
using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.util;
using Firebase;
using Firebase.Messaging;
using System;
using System.Linq;
using UnityEngine;

namespace system.notification
{

    public class FCMReceiver : MonoBehaviour
    {
        /// <summary>
        /// Keeps Init from subscribing twice and lets Quit skip unsubscribing when Init never ran.
        /// </summary>
        private bool initialized_ = false;
        public bool LogEnabled { get; set; }

        void Start()
        {
            LogEnabled = Config.PRINT;
            // Set before the dependency check so token registration happens as Firebase
            // initializes.
            FirebaseMessaging.TokenRegistrationOnInitEnabled = true;

            // ContinueWith without a scheduler may run this callback off the Unity main thread, so
            // code reached from Init should not depend on main-thread-only Unity APIs.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                // If the check itself failed, task.Result throws AggregateException, ending the
                // callback before either branch runs.
                var dependencyStatus = task.Result;
                Print("FIREBASE dependency initialization status:\t" + dependencyStatus);
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Init();
                }
                else
                {
                    Print(
                        "Could not resolve all Firebase dependencies. Firebase SDK is " + dependencyStatus
                    );
                }
            });
        }

        void OnApplicationQuit()
        {
            Quit();
        }

        protected void Init()
        {
            if (initialized_) { return; }
            Print("Init");
            initialized_ = true;

            FirebaseMessaging.TokenReceived += OnTokenReceived;
        }

        protected void Quit()
        {
            if (!initialized_) { return; }
            Print("Quit");

            FirebaseMessaging.TokenReceived -= OnTokenReceived;
        }


        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            Print("Received fcm registration token: " + token.Token);
            try
            {
                // A failure in the plugin call is swallowed so the token still reaches Tapjoy
                // below.
                BririlinPlugin.SetGCMRegistrationId(token.Token);
                Print("登録 ID を受信 " + token.Token);
            }
            catch (Exception) { }

            TapjoyUnity.Tapjoy.SetDeviceToken(token.Token);
        }


        /// <summary>
        /// Only logs the message fields and each data key/value pair; nothing else is done with
        /// them.
        /// </summary>
        public void OnMessageReceived(object sender, MessageReceivedEventArgs receivedEventArgs)
        {
            Print("Push notification message received from: " + receivedEventArgs.Message.From);
            var data = new System.Collections.Generic.Dictionary<string, string>(receivedEventArgs.Message.Data);
            if (data == null)
            {
                Print("remoteMessage received null");
            }
            else
            {
                Print("CollaspeKey: " + receivedEventArgs.Message.CollapseKey);
                Print("Error: " + receivedEventArgs.Message.Error);
                Print("ErrorDescription: " + receivedEventArgs.Message.ErrorDescription);
                Print("From: " + receivedEventArgs.Message.From);
                Print("Link: " + receivedEventArgs.Message.Link);
                Print("MessageId " + receivedEventArgs.Message.MessageId);
                Print("MessageType " + receivedEventArgs.Message.MessageType);
                Print("Notification " + receivedEventArgs.Message.Notification);
                Print("NotificationOpened " + receivedEventArgs.Message.NotificationOpened);
                Print("Priority " + receivedEventArgs.Message.Priority);
                Print("RawData " + receivedEventArgs.Message.RawData);
                Print("TimeToLive " + receivedEventArgs.Message.TimeToLive);
                Print("To " + receivedEventArgs.Message.To);
                Print("Data\n" + string.Join("\n", data.Select(pair => pair.Key + ": " + pair.Value).ToArray()));
            }
        }

        private string GetString(System.Collections.Generic.IDictionary<string, string> data, string key)
        {
            string value = null;
            // TryGetValue sets value to null when the key is absent, so a missing key returns null
            // rather than throwing.
            data.TryGetValue(key, out value);
            return value;
        }

        protected void Print(string s)
        {
            if (LogEnabled)
            {
                Log.Info("[FCMReceiver (Unity)] " + s);
            }
        }
    }

}

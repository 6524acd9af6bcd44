// Plain stand-ins for the outside services the game calls: the social platform with Google Play
// Games (sign-in, scores, achievements, saved games in memory), the purchasing store (it answers
// unpaid), video ads, banner ads, analytics, local notifications and Android's Java bridge. Each
// keeps what it was sent for the host to read.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }

    /// <summary>The platform in force before Play Games is activated: nobody signs in, nothing is kept.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        class Nobody : ILocalUser
        {
            public bool authenticated { get { return false; } }
            /// <summary>
            /// Sign-in always fails here, with callback(false) and authenticated staying false;
            /// Unity's local platform signs the local user in and reports success.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public ILocalUser localUser { get; } = new Nobody();
        public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public void ReportProgress(string id, double progress, Action<bool> callback) { callback(false); }
        public void ShowLeaderboardUI() { }
        public void ShowAchievementsUI() { }
    }

    /// <summary>Keeps the calls made on Android Java classes and objects, for the host to read.</summary>
    public class AndroidJavaObject
    {
        public static readonly List<string> calls = new List<string>();
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }

        void Record(string methodName, object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a is AndroidJavaObject o ? o.className : Convert.ToString(a))) + ")");
        }

        /// <summary>
        /// Makes up a value instead of calling Java: a string gives "className.member", an
        /// AndroidJavaObject gives a new object of that name, and any other type gives its default;
        /// the real class returns what the Java member returns.
        /// </summary>
        T Result<T>(string member)
        {
            if (typeof(T) == typeof(string))
                return (T)(object)(className + "." + member);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Resets every outside service between runs.</summary>
    internal static class Services
    {
        internal static void Reset()
        {
            Social.Active = new LocalPlatform();
            GooglePlayGames.PlayGamesPlatform.instance = null;
            Purchasing.UnityPurchasing.payNext = false;
            Advertisements.Advertisement.ready = true;
            Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
            GoogleMobileAds.Api.BannerView.all.Clear();
            global::LocalNotification.sent.Clear();
            AndroidJavaObject.calls.Clear();
            AudioListener.volume = 1f;
            GUI.BeginPass();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.SavedGame;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    /// <summary>Signs the local player in at once; keeps reported scores and achievements; saves in memory.</summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        internal static PlayGamesPlatform instance;

        class Player : ILocalUser
        {
            public bool authenticated { get; private set; }
            /// <summary>
            /// Sign-in succeeds at once with no prompt or network, unlike the plugin, where the
            /// player may be asked and the attempt can fail.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        public readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
        public readonly List<string> achievements = new List<string>();
        public int screensShown { get; private set; }

        /// <summary>
        /// Gives null until InitializeInstance or Activate has run; the plugin's Instance creates
        /// the platform on first use.
        /// </summary>
        public static PlayGamesPlatform Instance { get { return instance; } }
        public ILocalUser localUser { get; } = new Player();
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
                instance = new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback) { scores.Add(new KeyValuePair<string, long>(board, score)); callback(true); }
        public void ReportProgress(string id, double progress, Action<bool> callback) { achievements.Add(id); callback(true); }
        public void ShowLeaderboardUI() { screensShown++; }
        public void ShowAchievementsUI() { screensShown++; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    using System;
    using System.Collections.Generic;

    public enum SavedGameRequestStatus { Success = 1 }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    /// <summary>Named saves in memory; one never written reads back as no data.</summary>
    public class SavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get { return Filename; } }
        }

        public readonly Dictionary<string, byte[]> saves = new Dictionary<string, byte[]>();

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            saves[metadata.Filename] = updatedBinaryData;
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            saves.TryGetValue(metadata.Filename, out byte[] data);
            completedCallback(SavedGameRequestStatus.Success, data);
        }
    }
}

namespace UnityEngine.Purchasing
{
    using Extension;

    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here; in Unity Purchasing this depends on what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product[] allProducts { get { return all.ToArray(); } }

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }

        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string specific = id;
            // storeSpecificId becomes the id of whichever store comes last in the enumeration,
            // whatever store it names; Unity Purchasing picks the id given for the store in use.
            foreach (KeyValuePair<string, string> pair in storeIDs)
                specific = pair.Value;
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = specific } });
            return this;
        }
    }

    /// <summary>
    /// The store: it hands the listener a controller with the builder's products. A purchase is
    /// answered unpaid, unless a test has called Host.AnswerNextPurchasePaid.
    /// </summary>
    public static class UnityPurchasing
    {
        internal static bool payNext;
        /// <summary>The products of the last set-up, for the host to read.</summary>
        public static ProductCollection products;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            products = builder.products;
            // OnInitialized runs at once, inside this call; Unity Purchasing reports it later,
            // asynchronously.
            listener.OnInitialized(new Controller { listener = listener, products = builder.products }, new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Controller : IStoreController
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                if (payNext)
                {
                    payNext = false;
                    // The Complete or Pending that ProcessPurchase returns is ignored; Unity keeps
                    // a Pending purchase until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension { }

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>A video is always ready unless the host says not; it ends with the result the host chose.</summary>
    public static class Advertisement
    {
        internal static bool ready = true;
        internal static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId) { return ready; }

        /// <summary>
        /// The callback runs at once, inside Show, with the host's chosen result, and the
        /// placementId is ignored; the real SDK plays a video and reports its result when the video
        /// ends.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}

namespace GoogleMobileAds.Api
{
    using System.Collections.Generic;

    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    /// <summary>Keeps its state: position, loads, shown, destroyed.</summary>
    public class BannerView
    {
        public static readonly List<BannerView> all = new List<BannerView>();

        public AdPosition position { get; private set; }
        public int loads { get; private set; }
        public bool shown { get; private set; }
        public bool destroyed { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
            all.Add(this);
        }

        /// <summary>
        /// Loading only counts and does not display the banner; the Google Mobile Ads banner shows
        /// itself once it has loaded.
        /// </summary>
        public void LoadAd(AdRequest request) { loads++; }
        public void Show() { shown = true; }
        public void Hide() { shown = false; }
        public void Destroy() { destroyed = true; shown = false; }
    }
}

/// <summary>Keeps the hits it was sent.</summary>
public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
    public readonly System.Collections.Generic.List<string> hits = new System.Collections.Generic.List<string>();

    public void StartSession() { hits.Add("session start"); }
    public void StopSession() { hits.Add("session stop"); }
    public void LogScreen(string title) { hits.Add("screen " + title); }
    public void LogEvent(string category, string action, string label, long value) { hits.Add("event " + category + "/" + action + "/" + label + "/" + value); }
}

/// <summary>Keeps the scheduled notifications.</summary>
public static class LocalNotification
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    public static readonly System.Collections.Generic.List<string> sent = new System.Collections.Generic.List<string>();

    public static void SendNotification(int id, System.TimeSpan delay, string title, string message)
    {
        sent.Add(id + " after " + (long)delay.TotalSeconds + "s: " + title + ": " + message);
    }

    public static void SendNotification(int id, long delay, string title, string message, UnityEngine.Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        sent.Add(id + " after " + delay + "s: " + title + ": " + message);
    }
}

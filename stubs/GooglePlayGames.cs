// Stand-in for Google Play Games sign-in and saved games: sign-in succeeds with a local player
// name (setting UNITY_PLAYER_NAME) unless UNITY_SIGNED_OUT=1 says the device has no account, and
// saved games are files under the data folder.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        bool m_Authenticated;

        /// <summary>
        /// The configuration is ignored here, whereas the plugin builds its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }
        public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = Instance; return Instance; }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return m_Authenticated; } }
        public string userName { get { return m_Authenticated ? Environment.GetEnvironmentVariable("UNITY_PLAYER_NAME") ?? "LocalPlayer" : ""; } }
        public void Authenticate(Action<bool> callback)
        {
            // Sign-in finishes and calls back before this method returns, with no sign-in screen,
            // unlike the plugin, which signs in asynchronously.
            m_Authenticated = Environment.GetEnvironmentVariable("UNITY_SIGNED_OUT") != "1";
            callback(m_Authenticated);
        }
        public void SignOut() { m_Authenticated = false; }
        public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();
    }

    class FileSavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata { public string Filename { get; set; } }

        static string PathOf(ISavedGameMetadata game)
        {
            string dir = Path.Combine(UnityEngine.Settings.DataFolder, "savedgames");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, game.Filename);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Metadata game = new Metadata { Filename = filename };
            // Source and strategy are ignored, and every call reports Success even when signed
            // out, whereas the plugin's requests go to the Play Games service and can fail.
            if (!File.Exists(PathOf(game))) File.WriteAllBytes(PathOf(game), new byte[0]);
            callback(SavedGameRequestStatus.Success, game);
        }

        public void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
        {
            callback(SavedGameRequestStatus.Success, File.ReadAllBytes(PathOf(game)));
        }

        public void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] data,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The metadata update is ignored; only the bytes are stored.
            File.WriteAllBytes(PathOf(game), data);
            callback(SavedGameRequestStatus.Success, game);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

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
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata { string Filename { get; } }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate update, byte[] data,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedPlayedTime(TimeSpan time) { return this; }
            public Builder WithUpdatedDescription(string description) { return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }
}

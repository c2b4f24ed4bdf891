/*
 * Signs the local user in to Play Games at start and wraps access to saved games. Awake configures
 * the platform with saved games enabled for the first instance, and Start activates it and
 * authenticates. Saving and loading both open one named snapshot with automatic conflict
 * resolution that keeps the longest playtime. Opening for save only logs the outcome; bytes are
 * written by SaveGame, whose success callback reloads through LoadFromCloud, while opening for
 * read goes on to read the data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GoogleManager : MonoBehaviour
{
    public static GoogleManager instance;
    public static string username;
    static string CloudeFileName = "SuperRPG_CashItem";

    /// <summary>
    /// Only the first instance sets up the platform, but every instance, duplicates included, is
    /// kept across scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
        }
        Debug.Log("GoogleManager Awake()");
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        GoogleLogIn();
    }

    private void Update()
    {

    }

    public void GoogleLogIn()
    {
        ILocalUser user = Social.localUser;
        // Authentication completes asynchronously, and username is set only when it succeeds.
        user.Authenticate(success =>
        {
            if (success)
            {
                Debug.Log("Google Login Success");
                username = Social.localUser.userName;
            }
            else
            {
                Debug.Log("Google Login Fail");
            }
        });
    }

    /// <summary>
    /// Pauses game time and retries sign-in once per real second until authenticated. The wait has
    /// to use real time, because with timeScale at 0 a scaled wait would never finish.
    /// </summary>
    IEnumerator GoogleLoginWait()
    {
        Time.timeScale = 0;

        while (!CheckLogin())
        {
            GoogleLogIn();
            yield return new WaitForSecondsRealtime(1.0f);
        }
        Time.timeScale = 1;
    }

    public void GoogleLogOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public static bool CheckLogin()
    {
        return Social.localUser.authenticated;
    }

    public static void SaveToCloud()
    {
        // Does nothing unless the user is signed in, and the same holds for LoadFromCloud.
        if (!CheckLogin()) return;
        Debug.Log("Google Login");
        OpenSavedGame(CloudeFileName, true);
    }
    static void OpenSavedGame(string filename, bool bSave)
    {
        Debug.Log("OpenSavedGame");
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // bSave picks the callback. Both branches read from the cache or the network and resolve
        // conflicts the same way.
        if (bSave)
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToSave);
        else
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedToRead);
    }

    static void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("OnSavedGameOpenedToSave");
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveReady");
        }
        else
        {
            Debug.Log("SaveReady Fail : " + status);
        }
    }
    static void SaveGame(ISavedGameMetadata game, byte[] savedData, System.TimeSpan totalPlaytime)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The description records the device's local time of the save.
        SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder()
                                                        .WithUpdatedPlayedTime(totalPlaytime)
                                                        .WithUpdatedDescription("Saved game at " + System.DateTime.Now)
                                                        .Build();

        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    static void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveData in cloud");
            // A successful write is followed by a read of the same snapshot.
            LoadFromCloud();
        }
        else
        {
            Debug.Log("Fain SaveData in cloud : " + status);
        }
    }

    public static void LoadFromCloud()
    {
        if (!CheckLogin()) return;
        Debug.Log("LoadFromCloud");

        OpenSavedGame(CloudeFileName, false);
    }

    static IEnumerator sibal()
    {
        yield return 0;
    }

    static void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("Call LoadGameData");
            LoadGameData(game);
        }
        else
        {
            Debug.Log("Fail Call LoadGameData : " + status);
        }
    }

    static void LoadGameData(ISavedGameMetadata game)
    {
        Debug.Log("LoadGameData");
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    static void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        // Both branches only write to the log; data is not passed on from here.
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("OnSavedGameDataRead success");
        }
        else
        {
            Debug.Log("OnSavedGameDataRead success : " + status);
        }
    }
}

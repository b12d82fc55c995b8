/*
 * Connects the game to Google Play Games for sign-in, leaderboards and cloud saves. Awake keeps a
 * single instance and enables saved games, and Start signs in unless the last attempt failed. Each
 * of load, save and delete first opens the same named save with manual conflict resolution. The
 * shared open callback reads or writes depending on isSaving, while delete uses its own callback.
 * Uploads stay blocked until cloud data has been read or sign-in found an existing local save.
 */
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class PlayGamesManager : MonoBehaviour
{
    private const string LOGIN_KEY = "cancelouLoginPlayGames";
    /// <summary>
    /// True when PlayerPrefs records that the last sign-in attempt failed; Start then skips the
    /// automatic sign-in.
    /// </summary>
    private bool loginDismissed = false;

    private const string SAVE_NAME = "pigeons_attack_save";

    /// <summary>
    /// Tells OnSavedGameOpened whether the open request came from SaveData (true) or LoadData
    /// (false), since both use the same callback.
    /// </summary>
    private bool isSaving;
    /// <summary>
    /// Gates SaveData. Nothing is uploaded until cloud data has been read, or until sign-in found a
    /// local save that is not empty.
    /// </summary>
    private bool isCloudDataLoaded;
    /// <summary>
    /// Latest JSON handed to SaveData. It is kept even when the upload is skipped, and SaveGame
    /// writes it once the open succeeds.
    /// </summary>
    private string saveJson;

    public static PlayGamesManager Instance;

    private void Awake()
    {
        // The first instance becomes the singleton and configures saved-games support; any later
        // instance destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            var config
                = new PlayGamesClientConfiguration.Builder()
                                                  .EnableSavedGames()
                                                  .Build();
            PlayGamesPlatform.InitializeInstance(config);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // A stored value of 1 means the last attempt failed; a missing key counts as not
        // dismissed.
        loginDismissed
            = PlayerPrefs.HasKey(LOGIN_KEY) && PlayerPrefs.GetInt(LOGIN_KEY) == 1;

        PlayGamesPlatform.Activate();
        if (!loginDismissed)
        {
            SignIn();
        }
    }

    private void SignIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            // Stores 0 on success and 1 on failure, so a failed attempt turns off the automatic
            // sign-in on the next launch; ShowLeaderboard can still call SignIn.
            PlayerPrefs.SetInt(LOGIN_KEY, success ? 0 : 1);

            if (success)
            {
                // Cloud data is downloaded only when the local save is empty; if SaveManager is
                // missing, the else branch runs.
                if (SaveManager.Instance != null     &&
                    SaveManager.Instance.SaveEstaVazio())
                {
                    LoadData();
                }
                else isCloudDataLoaded = true; // a local save is kept as it is: later saves go up

                // Pushes the locally stored high score after every successful sign-in.
                SyncHighScore();
            }
        });
    }

    public bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public void SignOut()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }

    public string GetPlayerNickname()
    {
        return Social.localUser.userName;
    }

    //================================================= LEADERBOARD

    public void ShowLeaderboard()
    {
        if (IsAuthenticated())
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            SignIn();
        }
    }

    private void SyncHighScore()
    {
        HighScore highScore = SaveManager.Instance.GetHighScore();
        if (highScore != null)
        {
            Social.ReportScore(highScore.Round,
                               highScore.GetLeaderboardID(),
                               (success) => {});
        }
    }

    public void UploadScore(HighScore highScore)
    {
        Social.ReportScore(highScore.Round,
                           highScore.GetLeaderboardID(),
                           (success) => {});
    }

    //================================================= SAVED GAMES

    public void LoadData()
    {
        if (!IsAuthenticated()) return;

        // Cleared so the shared open callback routes to LoadGame.
        isSaving = false;

        ISavedGameClient savedGameClient
            = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.OpenWithManualConflictResolution(
            SAVE_NAME,
            DataSource.ReadCacheOrNetwork,
            true,
            ResolveConflict,
            OnSavedGameOpened
        );
    }

    public void SaveData(string json)
    {
        saveJson = json;
        // While signed out or before cloud data is loaded, the JSON is only remembered; a later
        // call uploads the newest value.
        if (isCloudDataLoaded && IsAuthenticated())
        {
            isSaving = true;

            ISavedGameClient savedGameClient
                = PlayGamesPlatform.Instance.SavedGame;

            savedGameClient.OpenWithManualConflictResolution(
                SAVE_NAME,
                DataSource.ReadCacheOrNetwork,
                true,
                ResolveConflict,
                OnSavedGameOpened
            );
        }
    }

    public void DeleteData()
    {
        if (!IsAuthenticated()) return;

        ISavedGameClient savedGameClient
            = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.OpenWithManualConflictResolution(
            SAVE_NAME,
            DataSource.ReadCacheOrNetwork,
            true,
            ResolveConflict,
            DeleteSavedGame
        );
    }

    /// <summary>
    /// When one side has no data, the other side is chosen. Otherwise both are parsed and
    /// SaveManager.SaveMaisAtualizado decides: 0 keeps the original, and any other result takes the
    /// unmerged version.
    /// </summary>
    private void ResolveConflict(
                        IConflictResolver   resolver,
                        ISavedGameMetadata  original,
                        byte[]              originalData,
                        ISavedGameMetadata  unmerged,
                        byte[]              unmergedData)
    {
        if (originalData == null) {
            resolver.ChooseMetadata(unmerged);
        }
        else if (unmergedData == null) {
            resolver.ChooseMetadata(original);
        }
        else {

            Save originalSave  = FromBytes(originalData);
            Save unmergedSave = FromBytes(unmergedData);

            int compareSaves
                = SaveManager.Instance.SaveMaisAtualizado(
                                        originalSave, unmergedSave);

            if (compareSaves == 0) {
                resolver.ChooseMetadata(original);
            }
            else {
                resolver.ChooseMetadata(unmerged);
            }
        }
    }

    private void OnSavedGameOpened(SavedGameRequestStatus status,
                                   ISavedGameMetadata     game)
    {
        if (status == SavedGameRequestStatus.Success) {
            if (!isSaving) {
                LoadGame(game);
            }
            else {
                SaveGame(game);
            }
        }
    }

    private void LoadGame(ISavedGameMetadata game)
    {
        ISavedGameClient saveGameClient = PlayGamesPlatform.Instance.SavedGame;
        saveGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    private void SaveGame(ISavedGameMetadata game)
    {
        // Writes the JSON from the most recent SaveData call.
        byte[] savedData = ToBytes(saveJson);

        // A metadata update with no fields set, so only the data bytes change.
        SavedGameMetadataUpdate updatedMetadata
            = new SavedGameMetadataUpdate.Builder().Build();

        ISavedGameClient saveGameClient = PlayGamesPlatform.Instance.SavedGame;
        saveGameClient.CommitUpdate(game,
                                     updatedMetadata,
                                     savedData,
                                     OnSavedGameDataWritten
        );
    }

    private void OnSavedGameDataRead(SavedGameRequestStatus status,
                                     byte[]                 savedData)
    {
        if (status == SavedGameRequestStatus.Success) {

            Save loadedSave  = FromBytes(savedData);

            // Set before handing the save to SaveManager, which lets later SaveData calls upload.
            isCloudDataLoaded = true;
            SaveManager.Instance.Carregar(loadedSave);
        }
    }

    private void OnSavedGameDataWritten(SavedGameRequestStatus status,
                                        ISavedGameMetadata     game)
    {
    }

    private void DeleteSavedGame(SavedGameRequestStatus status,
                                 ISavedGameMetadata     game)
    {
        if (status == SavedGameRequestStatus.Success) {
            ISavedGameClient saveGameClient
                = PlayGamesPlatform.Instance.SavedGame;
            // Deletion needs the opened metadata, so DeleteData opens the save first and deletes
            // it here on success.
            saveGameClient.Delete(game);
        }
    }

    //=================================================

    private byte[] ToBytes(Save save)
    {
        string jsonString = SaveManager.Instance.SaveToJson(save);

        byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
        return bytes;
    }

    private byte[] ToBytes(string json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        return bytes;
    }

    private Save FromBytes(byte[] bytes)
    {
        // An empty byte array leaves the string null, and JsonToSave receives null.
        string jsonString = null;
        if (bytes.Length > 0) {
            jsonString = Encoding.UTF8.GetString(bytes);
        }

        return  SaveManager.Instance.JsonToSave(jsonString);
    }
}

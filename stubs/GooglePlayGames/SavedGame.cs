// Stands in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): a plain stand-in. Each saved game is a
// file in <persistentDataPath>/cloud, the folder standing in for the cloud; conflicts happen only when a test asks for one.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    /// <summary>
    /// This interface is empty here. The real one exposes the filename, description, play time and
    /// whether the game is open.
    /// </summary>
    public interface ISavedGameMetadata { }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            /// <summary>
            /// This builder has no setters, so description, played time and cover image are never
            /// stored. The real builder has WithUpdated methods for them.
            /// </summary>
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
                                          ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameClient
    {
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
                                              ConflictCallback conflictCallback,
                                              Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                          Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }

    sealed class SavedGameMetadata : ISavedGameMetadata
    {
        internal readonly string filename;
        internal byte[] pendingData; // the unmerged copy of a conflict, written to the cloud if chosen
        internal SavedGameMetadata(string filename) { this.filename = filename; }
    }

    sealed class SavedGameClient : ISavedGameClient
    {
        internal byte[] conflictData;

        static string PathOf(SavedGameMetadata m) { return Path.Combine(PlayGamesPlatform.CloudFolder(), m.filename); }

        static byte[] ReadFile(SavedGameMetadata m)
        {
            string p = PathOf(m);
            return File.Exists(p) ? File.ReadAllBytes(p) : new byte[0];
        }


        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
                                                     ConflictCallback conflictCallback,
                                                     Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            // The source argument is ignored, and every read comes from the local folder. All
            // callbacks run before this method returns, not later as in the real client.
            if (!PlayGamesPlatform.Instance.localUser.authenticated)
            {
                Debug.Log("PlayGames: open of saved game '" + filename + "' failed: not signed in");
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Debug.Log("PlayGames: open of saved game '" + filename + "' failed: bad name");
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            var original = new SavedGameMetadata(filename);
            if (conflictData != null)
            {
                var unmerged = new SavedGameMetadata(filename) { pendingData = conflictData };
                conflictData = null;
                Debug.Log("PlayGames: saved game '" + filename + "' has a conflict");
                var resolver = new Resolver();
                conflictCallback(resolver, original, prefetchDataOnConflict ? ReadFile(original) : null,
                                 unmerged, prefetchDataOnConflict ? unmerged.pendingData : null);
                // Only a choice made inside the conflict callback counts here. Calling
                // ChooseMetadata after the callback returns has no effect, while the real resolver
                // acts whenever it is called.
                var chosen = resolver.chosen as SavedGameMetadata;
                if (chosen == null)
                    return; // unresolved: the open never completes
                if (chosen.pendingData != null)
                    File.WriteAllBytes(PathOf(chosen), chosen.pendingData);
                chosen.pendingData = null;
                Debug.Log("PlayGames: conflict resolved with the " + (chosen == original ? "cloud" : "other") + " copy");
                completedCallback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename));
                return;
            }
            Debug.Log("PlayGames: saved game '" + filename + "' opened");
            completedCallback(SavedGameRequestStatus.Success, original);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var m = metadata as SavedGameMetadata;
            if (m == null) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
            byte[] data = ReadFile(m);
            Debug.Log("PlayGames: read saved game '" + m.filename + "' (" + data.Length + " bytes)");
            completedCallback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                                 Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var m = metadata as SavedGameMetadata;
            // Metadata is not checked for being open, so the same metadata can be committed again
            // and again. The real client rejects metadata that is not open.
            if (m == null || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            File.WriteAllBytes(PathOf(m), updatedBinaryData);
            Debug.Log("PlayGames: wrote saved game '" + m.filename + "' (" + updatedBinaryData.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata(m.filename));
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            var m = metadata as SavedGameMetadata;
            if (m == null) return;
            File.Delete(PathOf(m));
            Debug.Log("PlayGames: deleted saved game '" + m.filename + "'");
        }

        sealed class Resolver : IConflictResolver
        {
            internal ISavedGameMetadata chosen;
            public void ChooseMetadata(ISavedGameMetadata chosenMetadata) { chosen = chosenMetadata; }
        }
    }
}

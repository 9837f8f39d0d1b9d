using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Saved game client. This class provides methods to manage and create
    /// saved games.
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the saved game, using the specified conflict resolution strategy if there
        /// are conflicts.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="source">Source of the metadata.</param>
        /// <param name="resolutionStrategy">Resolution strategy.</param>
        /// <param name="callback">Callback.</param>
        void OpenWithAutomaticConflictResolution(string filename,
                                                     DataSource source,
                                                     ConflictResolutionStrategy resolutionStrategy,
                                                     Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the saved game using manual conflict resolution. If there is more than one
        /// saved game, the conflict callback will be issued to resolve the conflict.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="source">Source of the metadata.</param>
        /// <param name="prefetchDataOnConflict">Prefetch the data even in conflicts.</param>
        /// <param name="conflictCallback">Conflict callback.</param>
        /// <param name="completedCallback">When the open request is completed.</param>
        void OpenWithManualConflictResolution(string filename,
                                                  DataSource source,
                                                  bool prefetchDataOnConflict,
                                                  ConflictCallback conflictCallback,
                                                  Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the binary data of the saved game from the cloud.
        /// </summary>
        /// <param name="metadata">Metadata which describes the saved game to load.</param>
        /// <param name="completedCallback">Receives the status and the data.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
                                Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Shows the default saved game selection UI.
        /// </summary>
        /// <param name="uiTitle">UI title.</param>
        /// <param name="maxDisplayedSavedGames">Maximum displayed saved games.</param>
        /// <param name="showCreateSaveUI">If set to <c>true</c> show create save UI.</param>
        /// <param name="showDeleteSaveUI">If set to <c>true</c> show delete save UI.</param>
        /// <param name="callback">The response callback.</param>
        void ShowSelectSavedGameUI(string uiTitle,
                                       uint maxDisplayedSavedGames,
                                       bool showCreateSaveUI,
                                       bool showDeleteSaveUI,
                                       Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commit the specified metadata (which must be open) and data to the cloud.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="updateForMetadata">Update for metadata.</param>
        /// <param name="updatedBinaryData">Updated binary data.</param>
        /// <param name="callback">Callback.</param>
        void CommitUpdate(ISavedGameMetadata metadata,
                              SavedGameMetadataUpdate updateForMetadata,
                              byte[] updatedBinaryData,
                              Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all saved games for the user.
        /// </summary>
        /// <param name="source">Source of the metadata.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllSavedGames(DataSource source,
                                    Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Delete the specified saved game.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}

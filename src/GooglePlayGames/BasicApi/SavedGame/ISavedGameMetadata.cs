using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Saved game metadata. This interface defines an individual saved game and its
    /// associated metadata.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Returns true if this saved game is open.
        /// </summary>
        /// <returns></returns>
        bool IsOpen
        {
            // CommitUpdate expects metadata for which this is true.
            get;
        }

        /// <summary>
        /// Gets the filename for this saved game.
        /// In other areas of the code (ISavedGameClient), this is referred to as the name.
        /// </summary>
        string Filename
        {
            // The same name that is passed as filename to the Open methods.
            get;
        }

        /// <summary>
        /// Gets the description of the saved game.
        /// </summary>
        string Description
        {
            // Text describing the save, as held in the metadata.
            get;
        }

        /// <summary>
        /// Gets the cover image url.
        /// </summary>
        string CoverImageURL
        {
            // Address of the cover image, given as a string.
            get;
        }

        /// <summary>
        /// The length of time that has been played as of the last save.
        /// </summary>
        /// <returns></returns>
        TimeSpan TotalTimePlayed
        {
            // The value UseLongestPlaytime compares when picking between conflicting saves.
            get;
        }

        /// <summary>
        /// Gets the last modified timestamp.
        /// </summary>
        /// <value>The last modified timestamp.</value>
        DateTime LastModifiedTimestamp
        {
            // Time the save was last changed.
            get;
        }
    }
}

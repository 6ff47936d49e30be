using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ObreNo.Common.Data
{
    /// <summary>
    /// Stores each entity as text under PlaylistRepository/&lt;type full name&gt;/&lt;guid&gt;.dat
    /// in the application's isolated store. The type only picks the folder, so one Guid under two
    /// types names two different files.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// The base directory that is within iso store
        /// </summary>
        private const string playlistDirectory = "PlaylistRepository";

        /// <summary>
        /// The file extension for the file to be saved
        /// </summary>
        private const string fileExtension = ".dat";

        #region Public Methods
        /// <summary>
        /// Saves an entity to the Silverlight for Windows Phone Isolated Storage
        /// </summary>
        /// <param name="entityId">The Guid to use as the file name</param>
        /// <param name="serializedObject">The data (Serialized String) to store</param>
        public static void Save(Type type, Guid entityId, string serializedObject)
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Base folder first, then the type folder inside it.
                    CreateBaseDirectoryIfNotExists(store);
                    string typeDirectory = Path.Combine(playlistDirectory, GetDirectoryPath(type));
                    CreateTypeDirectoryIfNotExists(store, typeDirectory);

                    // Guid.ToString gives the hyphenated 36-character form; GetFileName must build
                    // the same name or reads miss the file.
                    string filePath = Path.Combine(typeDirectory, string.Concat(entityId.ToString(), FileManager.fileExtension));
                    // FileMode.Create truncates an existing file, so a save replaces the whole
                    // entity.
                    using (var stream = new IsolatedStorageFileStream(filePath, FileMode.Create, store))
                    {
                        using (var writer = new StreamWriter(stream))
                        {
                            writer.Write(serializedObject);
                        }
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete an entity from the Silverlight for Windows Phone Isolated Storage
        /// </summary>
        /// <param name="entityId">The Guid to use as the file name</param>
        public static void Delete(Type type, Guid entityId)
        {
            // Throws InvalidOperationException if either folder is missing; a missing file inside
            // them makes DeleteFile throw.
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    AssertBaseDirectoryExists(store);
                    string typeDirectory = Path.Combine(playlistDirectory, GetDirectoryPath(type));
                    AssertTypeDirectoryExists(type, store, typeDirectory);

                    string filePath = Path.Combine(typeDirectory, string.Concat(entityId.ToString(), FileManager.fileExtension));
                    store.DeleteFile(filePath);
                }
            }
            catch (IsolatedStorageException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get a single item by filename
        /// </summary>
        /// <typeparam name="TEntity">The object type</typeparam>
        /// <param name="fileName">the file name to be retrieved</param>
        /// <returns>A single instance of file</returns>
        public static string GetFile<TEntity>(Guid fileName)
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A missing type folder means nothing was saved for this type, and the empty
                    // string stands for not found. A missing file in an existing folder throws
                    // instead.
                    string typeDirectory = Path.Combine(playlistDirectory, GetDirectoryPath(typeof(TEntity)));
                    if (!store.DirectoryExists(typeDirectory))
                    {
                        return string.Empty;
                    }

                    return GetFileContent(store, typeDirectory, GetFileName(fileName));
                }
            }
            catch (IsolatedStorageException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get a list of file data
        /// </summary>
        /// <typeparam name="TEntity">The entity type to retrieve</typeparam>
        /// <returns>File data</returns>
        public static string[] LoadFiles<TEntity>()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string typeDirectory = Path.Combine(playlistDirectory, GetDirectoryPath(typeof(TEntity)));
                    if (!store.DirectoryExists(typeDirectory))
                    {
                        return new string[0];
                    }

                    List<string> fileContents = new List<string>();
                    // Path.GetFileName("*") is "*", so this lists every file in the type folder;
                    // names come back without the folder and are joined to it when read.
                    string[] fileNames = store.GetFileNames(typeDirectory + "/" + Path.GetFileName("*"));
                    foreach (string fileName in fileNames)
                    {
                        GetFileContent(store, typeDirectory, fileContents, fileName);
                    }

                    return fileContents.ToArray();
                }
            }
            catch (IsolatedStorageException ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Appends one file's content, keeping the order GetFileNames returned.
        /// </summary>
        private static void GetFileContent(IsolatedStorageFile store, string typeDirectoryPath, List<string> fileContents, string fileName)
        {
            fileContents.Add(GetFileContent(store, typeDirectoryPath, fileName));
        }

        private static string GetFileContent(IsolatedStorageFile store, string typeDirectoryPath, string fileName)
        {
            string filePath = Path.Combine(typeDirectoryPath, fileName);
            using (var stream = new IsolatedStorageFileStream(filePath, FileMode.Open, store))
            {
                using (TextReader reader = new StreamReader(stream))
                {
                    // Only the first line is returned, so saved text must hold no line break to
                    // come back whole. An empty file yields null.
                    return reader.ReadLine();
                }
            }
        }

        /// <summary>
        /// Get the type directory path
        /// </summary>
        /// <param name="type">The type performed at that directory</param>
        /// <returns>A directory path</returns>
        private static string GetDirectoryPath(Type type)
        {
            // The full name includes the namespace, for example
            // ObreNo.Common.Data.PlaylistSetting, so each marker class gets its own folder.
            return type.FullName;
        }

        /// <summary>
        /// Merge the entity identifier with the file extension
        /// </summary>
        /// <param name="entityId">A given entity unique Identifier</param>
        /// <returns>The file name</returns>
        private static string GetFileName(Guid entityId)
        {
            // Must match the naming in Save and Delete.
            return string.Concat(entityId.ToString(), fileExtension);
        }

        /// <summary>
        /// Asserts that the base directory is created
        /// </summary>
        /// <param name="store">The store to check</param>
        private static void AssertBaseDirectoryExists(IsolatedStorageFile store)
        {
            if (!store.DirectoryExists(playlistDirectory))
            {
                throw new InvalidOperationException("The directory does not exists");
            }
        }

        /// <summary>
        /// Verifies that the type (entity) directory exists
        /// </summary>
        /// <param name="type">An object used to verify if the directory exists</param>
        /// <param name="store">File store which is used to verify the directory</param>
        private static void AssertTypeDirectoryExists(Type type, IsolatedStorageFile store, string typeDirectory)
        {
            if (!store.DirectoryExists(typeDirectory))
            {
                throw new InvalidOperationException(string.Format("The {0} directory does not exist.", type.FullName));
            }
        }

        /// <summary>
        /// Validates that a directory exists, and if it does not creates it
        /// </summary>
        private static void CreateTypeDirectoryIfNotExists(IsolatedStorageFile store, string typeDirectory)
        {
            if (!store.DirectoryExists(typeDirectory))
            {
                store.CreateDirectory(typeDirectory);
            }
        }

        /// <summary>
        /// Verifies that the base directory does not exist and creates it if it does not
        /// </summary>
        private static void CreateBaseDirectoryIfNotExists(IsolatedStorageFile store)
        {
            if (!store.DirectoryExists(playlistDirectory))
            {
                store.CreateDirectory(playlistDirectory);
            }
        }
        #endregion
    }
}

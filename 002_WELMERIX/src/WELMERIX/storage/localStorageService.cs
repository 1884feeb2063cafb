/*
 * Keeps one text file inside a named folder of the app's local storage through PCLStorage, with
 * write and fetch as its entry points. Subclasses implement refresh to produce a typed list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PCLStorage;

namespace WELMERIX.storage
{
    public abstract class localStorageService
    {
        private readonly string folderName;
        private readonly string fileName;

        public abstract Task<List<T>> refresh<T>();

        public localStorageService(string _folderName, string _fileName)
        {
            folderName = _folderName;
            fileName = _fileName;
        }

        public async Task<bool> write(string data)
        {
            try
            {
                IFolder folder = await FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);
                // ReplaceExisting overwrites the whole file on each write instead of appending,
                // and any failure returns false instead of throwing.
                IFile file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
                await file.WriteAllTextAsync(data);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<string> fetch()
        {
            try
            {
                IFolder folder = await FileSystem.Current.LocalStorage.CreateFolderAsync(folderName, CreationCollisionOption.OpenIfExists);
                // The folder is created if it is absent, but a missing file makes GetFileAsync
                // throw, so fetch returns null both then and on read errors.
                var file = await folder.GetFileAsync(fileName);

                return await file.ReadAllTextAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}

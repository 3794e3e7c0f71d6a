using System;
using Xamarin.Forms;
using System.IO;
using System.Threading.Tasks;
using PCLStorage;

namespace norriTo
{
    /// <summary>
    /// Keeps image files in a folder under the local storage root; StoreImage and LoadImage must
    /// use the same folder name or stored files are not found.
    /// </summary>
    public class ClassFS
    {
        // Class to manage local file store.

        // Private objects.
        ClassUtils _utils = new ClassUtils();

        public string GetStoragePath() {
          // Return the name of the local storage.
            return FileSystem.Current.LocalStorage.Name;
        }
        
        /// <summary>
        /// Overwrites any file of the same name and always returns true; a failure surfaces as an
        /// exception, not as false.
        /// </summary>
        public async Task<bool> StoreImage(string strFilename, byte[] byteData) {
            // Store the image from web into the local location.

            bool     _ok = true;
          
            // Create the local folder where the APP-directory will be stored.                                          
            IFolder _folderFileStore = await FileSystem.Current.LocalStorage.CreateFolderAsync (
                                "sysaLin.Slt.Client", 
                                CreationCollisionOption.OpenIfExists);
            
            // Create the local file where to store the jpg.   
            IFile _filePicStore = await _folderFileStore.CreateFileAsync(
                                strFilename, 
                                CreationCollisionOption.ReplaceExisting);
            
            _utils.HandleLogMsg("Trying to save the Data to file <"+strFilename+">",enuErrMsgType.Info);
            // The stream is disposed right after the write, so the data is complete before the
            // method returns.
            using (System.IO.Stream _writeImage = await _filePicStore.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                _writeImage.Write(byteData, 0, byteData.Length);
            
            return _ok;
        }

        public async Task<Image> LoadImage(string strFilename) {
            // Load the image from local location and gice it as Xamarin image display.

            IFolder     _folderFileStore;
            IFile       _fileImageToRead;
            Image       _img = new Image();
                
            _folderFileStore = await FileSystem.Current.LocalStorage.CreateFolderAsync(
                                        "sysaLin.Slt.Client",
                                        CreationCollisionOption.OpenIfExists); 
            
            // Get the local file where the jpg is stored. 
            _fileImageToRead = await _folderFileStore.GetFileAsync(strFilename);
            
            // Read data from local jpg and display on tablet.
            System.IO.Stream _stream;
            _stream = await _fileImageToRead.OpenAsync (PCLStorage.FileAccess.Read);                    
            MemoryStream _bytes = new MemoryStream();
            using (_stream)
                await _stream.CopyToAsync(_bytes);
            // The delegate wraps the read bytes in a new stream each time, so the image can be
            // loaded more than once.
            _img.Source = ImageSource.FromStream (() => new MemoryStream(_bytes.ToArray()));

            return _img;
        }
	}
}

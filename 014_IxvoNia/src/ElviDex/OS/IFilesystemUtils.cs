using System.Drawing;

namespace ElviDex.OS
{
   /// <summary>
   /// File dialogs of the host, and reading and saving texts and images through them.
   /// </summary>
   public interface IFilesystemUtils
   {
      string GetFilenameForReading(string dialogTitle, string filter, int filterIndex);
      string GetFilenameForWriting(string dialogTitle, string filter, int filterIndex, bool confirmIfExists);
      void SaveTextToFile(object textobj);
      void SaveBitmapToFile(Bitmap bitmap);
      Bitmap GetBitmapFromFile();
   }
}

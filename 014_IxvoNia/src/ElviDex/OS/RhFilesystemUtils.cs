/*
 * Implements IFilesystemUtils with Rhino's open and save dialogs. Both filename pickers return
 * null on cancel, and the save and load helpers build on them, reporting read or write exceptions
 * through RhinoUiUtils.DisplayError instead of throwing.
 */
using System.Drawing;
using Rhino.UI;
using ElviDex.Public.Rhino.Ui;

namespace ElviDex.OS
{
   public class RhFilesystemUtilsSingleton : IFilesystemUtils
   {
      public string GetFilenameForReading(string dialogTitle, string filter, int filterIndex)
      {
         OpenFileDialog d = new OpenFileDialog
         {
            Title = dialogTitle,
            Filter = filter
         };

         if (d.ShowOpenDialog())
            return d.FileName;

         return null;
      }

      public string GetFilenameForWriting(string dialogTitle, string filter, int filterIndex, bool confirmIfExists)
      {
         SaveFileDialog d = new SaveFileDialog
         {
            Title = dialogTitle,
            Filter = filter
         };

         if (d.ShowSaveDialog())
         {
            // When confirmIfExists is set and the file already exists, any answer other than Yes
            // returns null, so callers treat a refusal like a cancel.
            if (confirmIfExists && System.IO.File.Exists(d.FileName))
            {
               if (RhinoUiUtils.DisplayYesNoMessage("Do you want to overwrite " + d.FileName + "?", "Please confirm") != ShowMessageResult.Yes)
                  return null;
            }

            return d.FileName;
         }

         return null;
      }

      public void SaveTextToFile(object textobj)
      {
         // Anything that is not a string, including null, returns silently without showing a
         // dialog.
         string s = textobj as string;

         if (s == null)
            return;

         string filename = GetFilenameForWriting("Save text file", "Text files (*.txt)|*.txt", 0, true);

         if (filename == null)
            return;

         try
         {
            // The using block closes the writer even if Write throws, and the catch then shows the
            // message.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filename))
            {
               file.Write(s);
            }
         }
         catch (System.Exception ex)
         {
            RhinoUiUtils.DisplayError("An error occured when trying to save to " + filename + ": " + ex.Message, "Error");
         }
      }

      public void SaveBitmapToFile(Bitmap bitmap)
      {
         // Offers five image types and passes true, so an existing file needs confirmation before
         // the chosen name is handed to Bitmap.Save.
         string filename = GetFilenameForWriting("Save image", "PNG files (*.png)|*.png|JPEG files (*.jpg)|*.jpg|GIF files (*.gif)|*.gif|BMP files (*.bmp)|*.bmp|TIFF files(*.tiff)|*.tiff", 0, true);

         if (filename == null)
            return;

         try
         {
            bitmap.Save(filename);
         }
         catch (System.Exception ex)
         {
            RhinoUiUtils.DisplayError("An error occured when trying to save to " + filename + ": " + ex.Message, "Error");
         }
      }

      public Bitmap GetBitmapFromFile()
      {
         string filename = GetFilenameForReading("Read image", "PNG files (*.png)|*.png|JPEG files (*.jpg)|*.jpg|GIF files (*.gif)|*.gif|BMP files (*.bmp)|*.bmp|TIFF files(*.tiff)|*.tiff", 0);

         if (filename == null)
            return null;

         try
         {
            // A file that is missing or is not a readable image throws here, which ends in an
            // error dialog and a null result.
            return new Bitmap(filename);
         }
         catch (System.Exception ex)
         {
            RhinoUiUtils.DisplayError("An error occured when trying to read to " + filename + ": " + ex.Message, "Error");
         }

         return null;
      }
   }
}

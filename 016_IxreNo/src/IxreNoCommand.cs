/*
 * Runs a Rhino command that asks for two workbooks: one holding per-layer export options, block
 * replacements and meshing settings, and one listing the conversions to run. Each conversion is
 * then run in order through a fresh Converter. Messages go to the Rhino command line and are
 * queued until a log file path exists, which is derived from the conversions workbook once it is
 * chosen. A cancelled dialog, a failed read or a failed conversion ends the command at once, so
 * later conversions are not run.
 */
namespace IxreNo
{
    using OfficeOpenXml;
    using Rhino;
    using Rhino.Commands;
    using Rhino.DocObjects;
    using Rhino.FileIO;
    using Rhino.Geometry;
    using Rhino.UI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid identifies this command to Rhino, and the ScriptRunner style lets it call
    /// RhinoApp.RunScript, as the helpers in Utilities do.
    /// </summary>
    [Guid("24B872A9-788D-47D3-8DBE-DDF56734BF86")]
    [CommandStyle(Style.ScriptRunner)]
    public class IxreNoCommand : Command
    {
        /// <summary>
        /// Path to the log file to write what we're doing to, in addition to
        /// the output in Rhino itself.
        /// </summary>
        private string LogFilePath { get; set; }

        /// <summary>
        /// Just a bucket of strings that will be written to the log file
        /// whenever possible.
        /// </summary>
        private List<string> QueuedLogFileLines = new List<string>();

        public IxreNoCommand()
        {
            // Rhino only creates one instance of each command class defined in a
            // plug-in, so it is safe to store a refence in a static property.
            Instance = this;
        }

        /// <summary>
        /// The only instance of this command.
        /// </summary>
        public static IxreNoCommand Instance { get; private set; }

        /// <summary>
        /// The command name as it appears on the Rhino command line.
        /// </summary>
        public override string EnglishName => "sdGltfBatchConverter";

        /// <summary>
        /// Figure out a unique path for the log file to be used during the running of
        /// this command.
        /// </summary>
        /// <param name="logFilePath"></param>
        private void SetUniqueLogFilePath(string logFilePath)
        {
            // Builds each candidate next to the given file from its name without extension. For
            // C:\work\Conversions.xlsx the first candidate is C:\work\Conversions_1.txt, because
            // index is incremented after it is used.
            var directoryName = System.IO.Path.GetDirectoryName(logFilePath);
            var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(logFilePath);

            var index = 1;
            string path;
            // Tries _1, _2 and so on until a name is free, so an existing log from an earlier run
            // is not appended to.
            do
            {
                path = System.IO.Path.Combine(directoryName, $"{fileNameWithoutExtension}_{index++}.txt");
            } while (System.IO.File.Exists(path));

            LogFilePath = path;
        }
        /// <summary>
        /// Collect all messages, e.g., for file logging.
        /// </summary>
        /// <param name="messages"></param>
        private void WriteMessagesToLogfile(IEnumerable<string> messages)
        {
            // Every message is echoed to the Rhino command line right away, whether or not a log
            // file is set yet.
            foreach (var message in messages)
            {
                RhinoApp.WriteLine(message);
            }
            // Lines are queued first, so messages written before SetUniqueLogFilePath runs, such
            // as the reader summaries, are kept and written by the first call after a path exists.
            QueuedLogFileLines.AddRange(messages);
            if (LogFilePath == null)
            {
                return;
            }
            try
            {
                // The queue is cleared only after a successful append; if writing fails, the lines
                // stay queued and are tried again on the next call.
                System.IO.File.AppendAllLines(LogFilePath, QueuedLogFileLines);
                QueuedLogFileLines = new List<string>();
            }
            catch (Exception exception)
            {
                RhinoApp.WriteLine($"Error writing log messages to {LogFilePath}: {exception.Message}");
            }
        }

        /// <summary>
        /// Collect a message, e.g., for file logging.
        /// </summary>
        /// <param name="message"></param>
        private void WriteMessageToLogfile(string message)
        {
            // Wraps a single message so it takes the same echo, queue and flush path.
            WriteMessagesToLogfile(new List<string> { message });
        }

        /// <summary>
        /// RunCommand is the only method that must be overridden,
        /// and Rhino will automatically provide a slightly
        /// different RunCommand override depending on whether the
        /// command was defined as a Rhino.Commands.Command or
        /// Rhino.Commands.Command<T>.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            #region Read BakeForExport settings per Rhino object

            var filter = "Excel workbooks (*.xlsx)|*.xlsx";
            var title = "Open the Excel defining export options per layer";
            var openFileDialogExportOptionsPerLayer = new System.Windows.Forms.OpenFileDialog
            {
                FileName = "ExportOptionsPerLayer.xlsx",
                Filter = filter,
                Title = title,
                CheckFileExists = true,
            };

            // Cancelling this dialog ends the command with Cancel before anything is read.
            var result = openFileDialogExportOptionsPerLayer.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return Result.Cancel;
            }
            var filePathExportOptionsPerLayer = openFileDialogExportOptionsPerLayer.FileName;

            // The three readers below all parse this same workbook. Each one that cannot
            // initialize logs its own messages and fails the command.
            IBakeForExportOptionsReader inputExporterOptionsReader = new BakeForExportOptionsReaderExcel();

            if (!inputExporterOptionsReader.InitializeFromFile(filePathExportOptionsPerLayer))
            {
                WriteMessagesToLogfile(inputExporterOptionsReader.Messages);
                return Result.Failure;
            }

            WriteMessageToLogfile($"Options per layer parsed from {filePathExportOptionsPerLayer}:");
            // Logs the reader's string form so the log shows what was parsed. No log path is set
            // yet, so these lines are only queued.
            WriteMessageToLogfile(inputExporterOptionsReader.ToString());

            #endregion

            #region Read BlockReplacement settings per Rhino block definition

            IBlockReplacementReader blockReplacementReader = new BlockReplacementReaderExcel();

            if (!blockReplacementReader.InitializeFromFile(filePathExportOptionsPerLayer))
            {
                WriteMessagesToLogfile(blockReplacementReader.Messages);
                return Result.Failure;
            }

            WriteMessageToLogfile($"Block replacements parsed from {filePathExportOptionsPerLayer}:");
            WriteMessageToLogfile(blockReplacementReader.ToString());

            #endregion

            #region Read meshing settings

            IMeshingSettingsReader meshingSettingsReader = new MeshingSettingsReaderExcel();

            if (!meshingSettingsReader.InitializeFromFile(filePathExportOptionsPerLayer))
            {
                WriteMessagesToLogfile(meshingSettingsReader.Messages);
                return Result.Failure;
            }

            WriteMessageToLogfile($"Meshing settings parsed from {filePathExportOptionsPerLayer}:");
            WriteMessageToLogfile(meshingSettingsReader.ToString());

            #endregion

            #region Read the conversions

            filter = "Excel workbooks (*.xlsx)|*.xlsx";
            title = "Open the Excel defining conversions to be done";
            var openFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                FileName = "Conversions.xlsx",
                Filter = filter,
                Title = title,
                CheckFileExists = true,
            };

            result = openFileDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return Result.Cancel;
            }
            var conversionsFilePath = openFileDialog.FileName;

            // The log file is named after the conversions workbook, so from here on the queued
            // lines, including the earlier summaries, can reach disk.
            SetUniqueLogFilePath(conversionsFilePath);

            IConversionReader conversionReader = new ConversionReaderExcel();

            if (!conversionReader.InitializeFromFile(conversionsFilePath))
            {
                WriteMessagesToLogfile(conversionReader.Messages);
                return Result.Failure;
            }

            WriteMessageToLogfile($"Conversions parsed from {conversionsFilePath}:");
            WriteMessageToLogfile(conversionReader.ToString());

            // The count feeds the confirmation prompt and the progress meter; declining the prompt
            // cancels without converting anything.
            var nConversions = conversionReader.Conversions.Count();
            var userChoice = Dialogs.ShowMessage(
                $"Proceed to run {nConversions} conversions defined in {conversionsFilePath}, using options from {filePathExportOptionsPerLayer}?",
                "ElviDex glTF Batch Converter",
                ShowMessageButton.OKCancel,
                ShowMessageIcon.Question);

            if (userChoice != ShowMessageResult.OK)
            {
                return Result.Cancel;
            }

            var nConversion = 0;
            WriteMessageToLogfile($"Running batch conversion for {nConversions} conversions defined in {conversionsFilePath}, using options from {filePathExportOptionsPerLayer}");

            StatusBar.ShowProgressMeter(0, nConversions, "Converting", true, true);

            foreach (var conversion in conversionReader.Conversions)
            {
                try
                {
                    // The meter is updated before the counter is incremented, so it shows how many
                    // conversions have finished; while the third of five runs, it shows 2.
                    StatusBar.UpdateProgressMeter(nConversion, true);

                    WriteMessageToLogfile("#################");
                    WriteMessageToLogfile($"Running conversion {++nConversion} of {nConversions}: {conversion.InputFileName} to {conversion.OutputFileName}");
                    // A new Converter is created for every conversion, while all conversions share
                    // the same readers.
                    var converter = new Converter() as IConverter;
                    // Starts as null and is passed by reference so that Process can set it.
                    List<string> messages = null;

                    // A failed conversion stops the whole batch: its messages are logged, the
                    // meter is hidden and the remaining conversions are skipped.
                    if (!converter.Process(conversion, inputExporterOptionsReader, meshingSettingsReader, blockReplacementReader, ref messages))
                    {
                        WriteMessagesToLogfile(messages);
                        StatusBar.HideProgressMeter();
                        return Result.Failure;
                    }

                    WriteMessagesToLogfile(messages);
                    WriteMessageToLogfile($"Done running conversion {nConversion} of {nConversions}: {conversion.InputFileName} to {conversion.OutputFileName}");
                }
                catch (Exception exception)
                {
                    // An exception from any conversion is reduced to its message, logged, and ends
                    // the batch the same way a failed Process does.
                    WriteMessageToLogfile(exception.Message);
                    StatusBar.HideProgressMeter();
                    return Result.Failure;
                }
            }
            WriteMessageToLogfile($"Done running batch conversion for {nConversions} conversions");

            // Reached only when every conversion succeeded.
            StatusBar.HideProgressMeter();
            return Result.Success;

            #endregion
        }
    }
}

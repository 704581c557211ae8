/*
 * Deletes the contents of the process's temp directory during the local hour after midnight,
 * driven by a timer that checks once a minute. The timer handler is gated by two flags.
 * _cleaningNow blocks a new pass while one is running. _cleanCompleted stops further passes once a
 * pass has deleted every listed entry, and nothing in the class ever clears it. Start must be
 * called before any of this happens.
 */
using System;
using System.IO;
using PELDEBEX.Utils.Common;
using Microsoft.Extensions.Logging;
using System.Threading;

namespace PELDEBEX.ServerCluster.Application
{
    public class AutoCleanTemp {
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodInfo.GetCurrentMethod()?.DeclaringType);

        private readonly string _tempRootPath;
        private bool _cleanCompleted;
        private bool _cleaningNow;
        private System.Timers.Timer _timer;

        public void Start()
        {
            _timer = new System.Timers.Timer(60 * 1000);     // Check every minute
            _timer.Elapsed += timer_Elapsed;
            _timer.Enabled = true;
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            if (_cleanCompleted || _cleaningNow)
                return;
            // DateTime.Now is local time, so a pass only begins while the local hour is 0.
            if (DateTime.Now.Hour != 0)
                return;
            // Start cleaning between 0:00-1:00, stop at 6:00
            CleanTempFilesNow();
        }

        private void CleanTempFilesNow() {
            _cleaningNow = true;

            try {
                if (!Directory.Exists(_tempRootPath))
                    return;

                var folderPaths = Directory.GetDirectories(_tempRootPath);
                Logger.LogDebug("Obtained {FolderPaths} folders from temp root folder: {RootFolder}.", folderPaths.Length, _tempRootPath);

                var filePaths = Directory.GetFiles(_tempRootPath);
                Logger.LogDebug("Obtained {FilePaths} files from temp root folder: {RootFolder}.", filePaths.Length, _tempRootPath);

                // Example: 30 folders plus 60 files is 90, which is below 100, so nothing is
                // deleted. Because _cleanCompleted stays false, the check runs again each minute
                // of hour 0.
                if (folderPaths.Length + filePaths.Length < 100) {
                    Logger.LogDebug("The temporary folders and files are lesser than {Less}. All files in {RootFolder} will be remained to support some older clients, all files will be deleted when next system restarting.", 100, _tempRootPath);
                    return;
                }

                // Folders and files come from lists taken before any deletion starts. A pass halts
                // as soon as the local hour reaches 6 and leaves _cleanCompleted false, so the
                // next midnight starts over.
                foreach (var folderPath in folderPaths) {
                    if (DateTime.Now.Hour == 6) break;

                    try {
                        if (Directory.Exists(folderPath))
                            Directory.Delete(folderPath, true);
                    }
                    catch (Exception ex) {
                        Logger.LogError(ex, "<-> Failed to clean path: {FolderPath}.", folderPath);
                    }
                    finally {
                        // The half-second pause after each entry spreads the work out, so 120
                        // entries take at least 60 seconds.
                        Thread.Sleep(500);
                    }
                }
                if (DateTime.Now.Hour == 6) return;

                foreach (var filePath in filePaths) {
                    if (DateTime.Now.Hour == 6) break;

                    try {
                        if (File.Exists(filePath))
                            File.Delete(filePath);
                    }
                    catch (Exception ex) {
                        Logger.LogError(ex, "<-> Failed to clean path: {FilePath}.", filePath);
                    }
                    finally {
                        Thread.Sleep(500);
                    }
                }
                if (DateTime.Now.Hour == 6) return;

                _cleanCompleted = true;
            }
            catch (Exception ex) {
                Logger.LogError(ex, "<-> Failed to clean application temp folder.");
            }
            finally {
                _cleaningNow = false;
            }
        }

        public AutoCleanTemp()
        {
            _tempRootPath = Path.GetTempPath();
        }
   }
}

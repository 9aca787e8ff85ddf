/*
 * Keeps a directory of downloaded sdTF asset files on local disk and hands out their paths. Each
 * asset id or URL maps to one file name, and every download, lookup or delete of that file runs
 * under a named system semaphore carrying that name, waited on for at most 100 ms, so concurrent
 * callers do not touch the same file at once. BeginInit, or InitPoolDirectory, must run first to
 * set PoolDirectory, which every other member builds its paths from. GetOrAddSdtfAsset downloads
 * on a miss through AddToPool, then confirms through IsSdtfAssetStored, which refreshes the file's
 * last access time that Cleanup uses to delete the oldest files first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.Public.Logging;
using ElviDex.Public.Misc;
using ElviDex.Public.Pool;

namespace ElviDex.Public.Processor
{
    public class StoredAssetPoolPublicSingleton : IStoredAssetPoolPublic, ISupportInitialize
    {
        /// <summary>
        /// The downloader is optional; without one, AddToPool only succeeds when the caller passes
        /// a downloader for that call or the file is already in the pool.
        /// </summary>
        public StoredAssetPoolPublicSingleton(
            ILogMessageCreator logMessageCreator,
            IHashingUtilities hashingUtilities,
            IAssetDownloader assetDownloader = default )
        {
            LogMessageCreator = logMessageCreator;
            HashingUtilities = hashingUtilities;
            AssetDownloader = assetDownloader;
        }

        private ILogMessageCreator LogMessageCreator { get; set; }

        /// <summary>
        /// Each environment which implements the Public library needs to provide a method to retrieve
        /// an asset. The environment which implements the Public library (i.e. the Processor 
        /// implementation) is expected to set this property accordingly to a delegate implemented in that
        /// environment.
        /// </summary>
        private IAssetDownloader AssetDownloader { get; set; }

        private IHashingUtilities HashingUtilities { get; set; }

        private void InitPoolDirectory()
        {
            // Default pool location used by BeginInit: a fixed subfolder of the user's temp
            // directory.
            var poolpath = Path.Combine(Path.GetTempPath(), "elvidex_asset_pool");
            InitPoolDirectory(poolpath);
        }

        /// <summary>
        /// Returns false when the directory cannot be created, and PoolDirectory then keeps its
        /// previous value, which is null if it was never set; CreateDirectory also creates any
        /// missing parent folders.
        /// </summary>
        public bool InitPoolDirectory( string poolDirectoryPath )
        {
            using (var logmsg = LogMessageCreator.Create(
               "StoredAssetPoolPublicSingleton.InitPoolDirectory"
            ))
            {
                bool bOk = true;
                try
                {
                    if (!Directory.Exists(poolDirectoryPath))
                    {
                        Directory.CreateDirectory(poolDirectoryPath);
                    }
                    // Assigned only once the directory is known to exist, so a failed attempt
                    // leaves the earlier setting in place.
                    PoolDirectory = poolDirectoryPath;
                }
                catch (Exception e)
                {
                    bOk = false;
                    logmsg.Error("PoolDirectory " + PoolDirectory + " could not be created", e);
                }
                return bOk;
            }
        }
        public string PoolDirectory { get; private set; }

        public string PoolDirectoryDrive
        {
            // The first character of the path, e.g. "C:\Temp\pool" gives "C", which DriveInfo
            // accepts as a drive name.
            get { return PoolDirectory.Substring(0,1); }
        }

        public long PoolSize
        {
            get
            {
                // Recomputed by scanning the directory on every read.
                long fSize, fCount;
                GetPoolSizeAndCount( out fSize, out fCount );
                return fSize;
            }
        }

        public long AvailableFreeSpace
        {
            get
            {
                var fDrive = new System.IO.DriveInfo( PoolDirectoryDrive );
                return fDrive.AvailableFreeSpace;
            }
        }


        /// <summary>
        /// Maps an id to a file name. A URL becomes its MD5 hash plus ".sdtf" and leaves through
        /// the early return, so it is not lowercased; any other id keeps only the text after its
        /// last '/', e.g. "models/AbC" gives "abc.sdtf", and an id without '/' is used whole. The
        /// result also names the lock semaphore.
        /// </summary>
        private string GetFilenameForSdtfAsset(string id)
        {
            string fFilename;
            if (id.StartsWith("https://"))
            {
                // here we have a url
                // asset path is the url hashed, that is it
                return HashingUtilities.CalculateMD5Hash(id) + ".sdtf";
            }
            else
            {
                // here we have a guid provided by SD
                // asset path is the guid at the end of the url
                var idparts = id.Split('/');
                fFilename = idparts[idparts.Length - 1] + ".sdtf";
            }
            return fFilename.ToLower();
        }

        /// <summary>
        /// Defines how long to wait for getting a lock for an sdTF asset file (in milliseconds),
        /// before aborting.
        /// </summary>
        private int LockingTimeout { get { return 100; } }


        /// <summary>
        /// Errors are swallowed so removing a partial download never replaces the false result the
        /// caller is about to get; a file that was never created is simply not there.
        /// </summary>
        static void DeleteFile(string filepath)
        {
            try { System.IO.File.Delete(filepath); } catch { }
        }


        



        public async Task<bool> AddToPool(string assetIdOrUrl, string modelId, 
            IAssetDownloader assetDownloaderPriority = default, 
            ILogMessage parent = default)
        {
            using (var logmsg = LogMessageCreator.Create(
                "StoredAssetPoolPublicSingleton.AddToPool", parent, "time_sdtf_asset_download"
            ))
            {

                var filename = GetFilenameForSdtfAsset(assetIdOrUrl);
                var filepath = Path.Combine(PoolDirectory, filename);

                // Opens the semaphore of this name, or creates it with one free slot, so it acts
                // as a per-asset lock shared with any other holder of the same name.
                using (var asset_lock = new Semaphore (1, 1, filename))
                {
                    var bLockAcquired = false;
                    try
                    {
                        // Waits at most LockingTimeout (100 ms); on timeout the method gives up
                        // with false and starts no download.
                        bLockAcquired = asset_lock.WaitOne(LockingTimeout);
                        if (!bLockAcquired)
                        {
                            logmsg.Warning("Acquiring a lock for sdTF asset " + filename + " failed within timeout of " + LockingTimeout.ToString() + " ms");
                            return false;
                        }

                        // Any existing file counts as complete; its contents are not checked.
                        if (File.Exists(filepath))
                            // file already exists, so we're done here
                            return true;

                        // if no priority downloader given, use the default one
                        var downloader = (assetDownloaderPriority == default) ? AssetDownloader : assetDownloaderPriority;
                        // A downloader passed for this call takes precedence over the one given to
                        // the constructor; with neither, nothing can be fetched.
                        if (downloader == default)
                        {
                            logmsg.Warning("Can't add sdTF asset to the pool without a downloader");
                            return false;
                        }

                        try
                        {
                            // A false result or an exception both delete whatever was written,
                            // because the File.Exists check above would otherwise treat a partial
                            // file as a finished asset on the next call.
                            if (!(await downloader.DownloadAsync(assetIdOrUrl, modelId, filepath, logmsg)))
                            {
                                DeleteFile(filepath);
                                return false;
                            }
                        }
                        catch (Exception e)
                        {
                            DeleteFile(filepath);
                            logmsg.Error("Exception in IAssetDownloader.Download for sdTF asset " + filename, e);
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        logmsg.Error("Some exception occured", e);
                        return false;
                    }
                    finally
                    {
                        // Releasing a semaphore that was never acquired would raise its count past
                        // the maximum of 1 and throw SemaphoreFullException, so release happens
                        // only after a successful wait.
                        if (asset_lock != default && bLockAcquired)
                            asset_lock.Release();
                    }
                }

                return true;
            }
        }

        

        /// <summary>
        /// Deletes files, oldest last access first, until at least targetFreedBytes are gone, and
        /// returns the bytes actually freed. Example: files of 10, 20 and 30 bytes in that age
        /// order with a target of 25 delete the first two and return 30. The result can fall short
        /// when the pool runs out, a lock times out, or an error stops the run early.
        /// </summary>
        public long Cleanup(long targetFreedBytes, ILogMessage parent = default)
        {
            using (var logmsg = LogMessageCreator.Create(
               "StoredAssetPoolPublicSingleton.Cleanup", parent
            ))
            {
                var freedBytes = 0L;
                var deletedCount = 0;

                var files = Directory.GetFiles(PoolDirectory, "*.*", SearchOption.TopDirectoryOnly);

                var accessTimes = new List<KeyValuePair<DateTime, string>>();
                foreach (string file in files)
                {
                    try
                    {
                        DateTime lastTime = File.GetLastAccessTime(file);
                        accessTimes.Add(new KeyValuePair<DateTime, string>(lastTime, file));
                    }
                    catch (Exception e) 
                    {
                        logmsg.Error("Could not get last access time for sdTF asset: " + Path.GetFileName(file), e);
                        // A failure to read any access time aborts before anything is deleted, so
                        // the result is 0.
                        return freedBytes;
                    }
                }

                // sort the list by times, oldest first
                foreach(var filepath in accessTimes.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value))
                {
                    // Checked before each deletion, so a target of zero or less deletes nothing.
                    if (freedBytes >= targetFreedBytes)
                        break;

                    var filename = Path.GetFileName(filepath);
                    // Path.GetFileName yields the same name that AddToPool and IsSdtfAssetStored
                    // lock on, so a file cannot be deleted while it is being downloaded or looked
                    // up; a file whose lock times out is skipped.
                    using (var asset_lock = new Semaphore(1, 1, filename))
                    {
                        var bLockAcquired = false;
                        try
                        {
                            bLockAcquired = asset_lock.WaitOne(LockingTimeout);
                            if (!bLockAcquired)
                            {
                                logmsg.Warning("Could not lock sdTF asset " + filename + " within timeout of " + LockingTimeout.ToString() + " ms");
                                continue;
                            }

                            var fi = new FileInfo(filepath);
                            // The size is read before deleting and added only after the delete
                            // succeeds, so freedBytes counts only files really removed.
                            var size = fi.Length;
                            try {
                                File.Delete(filepath);
                                freedBytes += size;
                                deletedCount++;
                            }
                            catch (Exception e)
                            {
                                logmsg.Error("Could not delete sdTF asset " + filename, e);
                                return freedBytes;
                            }
                        }
                        catch (Exception e)
                        {
                            logmsg.Error("Some exception occured", e);
                            return freedBytes;
                        }
                        finally
                        {
                            if (asset_lock != default && bLockAcquired)
                                asset_lock.Release();
                        }
                    }
                }

                return freedBytes;
            }
        }

        /// <summary>
        /// Counts and sums every file in the top level of the pool, whatever its extension, without
        /// taking any asset locks.
        /// </summary>
        public void GetPoolSizeAndCount(out long size, out long count)
        {
            size = 0;
            count = 0;

            var files = Directory.GetFiles(PoolDirectory, "*.*", SearchOption.TopDirectoryOnly);

                   
            foreach (string file in files)
            {
                var fi = new FileInfo(file);
                size += fi.Length;
                count++;
            }
        }

        /// <summary>
        /// Returns true and sets filepath_out only when the file exists while its lock is held;
        /// otherwise filepath_out stays null.
        /// </summary>
        public bool IsSdtfAssetStored(string assetIdOrUrl, out string filepath_out, ILogMessage parent = default)
        {
            filepath_out = default;

            using (var logmsg = LogMessageCreator.Create(
                "StoredAssetPoolPublicSingleton.IsSdtfAssetStored", parent
            ))
            {
                var filename = GetFilenameForSdtfAsset(assetIdOrUrl);
                var filepath = Path.Combine(PoolDirectory, filename);

                using (var asset_lock = new Semaphore(1, 1, filename))
                {
                    var bLockAcquired = false;
                    try
                    {
                        bLockAcquired = asset_lock.WaitOne(LockingTimeout);
                        if (!bLockAcquired)
                        {
                            logmsg.Warning("Acquiring a lock for sdTF asset " + filename + " failed within timeout of " + LockingTimeout.ToString() + " ms");
                            return false;
                        }

                        if (!File.Exists(filepath))
                        {
                            // file not there
                            return false;
                        }
                        else
                        {
                            // Refreshing the access time moves the file to the newest end of
                            // Cleanup's ordering; a failure here is only logged and the method
                            // still returns true.
                            filepath_out = filepath;
                            try
                            {
                                // update last access time, so that asset stays in the pool for a while
                                File.SetLastAccessTime(filepath, DateTime.Now);
                            }
                            catch (Exception e)
                            {
                                logmsg.Warning("Exception in File.SetLastAccessTime", e);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logmsg.Error("Some exception occured", e);
                        return false;
                    }
                    finally
                    {
                        if (asset_lock != default && bLockAcquired)
                            asset_lock.Release();
                    }
                }

                return true;
            }
        }

        #region ISupportInitialize

        /// <summary>
        /// Sets the default pool directory; the success flag of InitPoolDirectory is discarded, so
        /// a failure shows only in the log and in PoolDirectory staying unset.
        /// </summary>
        public void BeginInit()
        {
            InitPoolDirectory();
        }

        public void EndInit()
        {
        }

        #endregion


        /// <summary>
        /// Returns the local path of the asset, downloading it first if needed, or null when either
        /// the add or the follow-up lookup fails.
        /// </summary>
        public async Task<string> GetOrAddSdtfAsset(string assetIdOrUrl, string modelId, 
            IAssetDownloader assetDownloader = default, ILogMessage parent = default)
        {
            using (var logmsg = LogMessageCreator.Create(
                "StoredAssetPoolPublicSingleton.GetOrAddSdtfAsset", parent
            ))
            {
                string fAssetPath;
                bool bOk = true;

                bOk = await AddToPool(assetIdOrUrl, modelId, assetDownloader, logmsg);
                // The lookup runs even after a cache hit, so each successful call also refreshes
                // the file's last access time.
                if (!bOk || !IsSdtfAssetStored(assetIdOrUrl, out fAssetPath) || fAssetPath == default )
                {
                    logmsg.AddToMessage(string.Format(
                        "Failed to add sdTF asset {0} to pool, or to get it from the pool",
                        assetIdOrUrl
                        ));
                    return null;
                }

                return fAssetPath;
            }
        }
    }
}

/*
 * Keeps model display images in a disk folder and holds in-memory maps from model id to image file
 * details and to IO display data. The constructor settles the storage folder, falling back to a
 * fresh temp subdirectory when creation fails, and then rebuilds the image map by parsing the file
 * names already in the models subfolder. SynchronizeModelData asks the API for every model display
 * and stores any IO data it returns. It downloads images whose version differs from the cached one
 * and then drops map entries for models the API no longer lists. A pre-shutdown message deletes
 * the storage folder, but only when the temp fallback was used.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using OneOf.Types;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace TorleLor.Client.Library.Services
{

    public partial class ModelDisplayCacheService : ObservableRecipient, IModelDisplayCacheService, ICleanUpOnShutdown, ICleanUp, IRecipient<AppPreShutdownMessage>
    {
        private readonly ISimulationApiService _SimulationApiService;
        private readonly IFileSystemService _FileSystemService;

        /// <summary>
        /// Keyed by model id. The constructor fills this from files on disk, and
        /// FetchAndStoreModelData and CleanOldCachedModelData update it during synchronization.
        /// </summary>
        public Dictionary<Guid, ModelDisplayData> ModelDisplayData { get; } = [];
        public Dictionary<Guid, IODisplayData> ModelIOData { get; } = [];
        public ModelDisplayCacheService(ISimulationApiService simulationApiService, IFileSystemService fileSystemService, IMessenger messenger) : base(messenger)
        {
            _SimulationApiService = simulationApiService;
            _FileSystemService = fileSystemService;

            // The order matters: AssureStoragePaths may replace StoragePath with a temp folder,
            // and ReadCachedData must scan the final path.
            StoragePath = Client.Library.ClientConstants.AppLocations.ImagesPath;
            AssureStoragePaths();
            ReadCachedData();
            
            // Activating the recipient registers its message handlers, so Receive only runs from
            // here on.
            IsActive = true;
        }


        public string StoragePath { get; set; }
        public string ModelStoragePath => Path.Combine(StoragePath, "models");

        /// <summary>
        /// Set only by CreateBackupDirectories. CleanUp uses it to decide whether the storage
        /// folder may be deleted.
        /// </summary>
        public bool UsedBackupDirectory { get; set; } = false;

        /// <summary>
        /// Falls back to a temp folder in three cases: an empty path, a failure on the root folder,
        /// or a failure on the models subfolder. The subfolder is only tried after the root
        /// succeeds.
        /// </summary>
        private void AssureStoragePaths()
        {
            var rootPath = StoragePath;
            if (string.IsNullOrWhiteSpace(rootPath))
            {
                Trace.TraceWarning("Storage path for images was empty");
                CreateBackupDirectories();
            }
            else
            {
                if (!_FileSystemService.TryCreateDirectoryWithFullAccess(rootPath, out var rootDirectoryInfo))
                {
                    Trace.TraceWarning("Failed to create storage directory for images or setting permissions");
                    CreateBackupDirectories();
                }
                else if (!_FileSystemService.TryCreateDirectoryWithFullAccess(ModelStoragePath, out var modelImageDirectory))
                {
                    Trace.TraceWarning("Failed to create storage directory for model images or setting permissions");
                    CreateBackupDirectories();
                }
                else
                {
                    Trace.TraceInformation($"Successfully created directory for model images: '{modelImageDirectory.FullName}'");
                }

            }
        }

        private void CreateBackupDirectories()
        {
            // The temp subdirectory gets a unique name starting with the given prefix, so each run
            // uses a new folder.
            DirectoryInfo backupDirectory = Directory.CreateTempSubdirectory("simulation_client-");
            StoragePath = backupDirectory.FullName;
            UsedBackupDirectory = true;
            Trace.TraceInformation($"Using backup directory to storage images: '{StoragePath}'");
        }

        private void ReadCachedData()
        {
            ReadCachedModelData();
        }

        private void ReadCachedModelData()
        {
            var modelImagesDirectory = new DirectoryInfo(ModelStoragePath);
            if (!modelImagesDirectory.Exists)
                modelImagesDirectory.Create();

            var regex = ModelFileNameRegex();
            var modelFiles = modelImagesDirectory.GetFiles();
            // The map is rebuilt from scratch, so entries for files that no longer exist do not
            // survive a reread.
            ModelDisplayData.Clear();
            foreach (var file in modelFiles)
            {
                var fileName = file.Name;
                // A name such as "<guid>_v1.2.0_h300_w400.png" yields id, version "1.2.0", height
                // "300", width "400" and extension "png". Any file that does not match, or whose
                // parts fail to parse, is skipped silently.
                Match match = regex.Match(fileName);
                if (!match.Success)
                {
                    continue;
                }

                string id = match.Groups[1].Value;
                string version = match.Groups[2].Value;
                string height = match.Groups[3].Value;
                string width = match.Groups[4].Value;
                string extension = match.Groups[5].Value;

                if (!Guid.TryParse(id, out var modelId))
                {
                    continue;
                }

                if (!Version.TryParse(version, out var fileVersion))
                {
                    continue;
                }

                if (!int.TryParse(height, out var fileHeight))
                {
                    continue;
                }

                if (!int.TryParse(width, out var fileWidth))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(extension))
                {
                    continue;
                }
                ModelDisplayData foundImage = new(modelId, file.FullName, fileVersion, fileHeight, fileWidth);

                // Several files can exist for one model. A later file replaces the entry unless
                // the comparison reports the cached version as greater.
                if (ModelDisplayData.TryGetValue(modelId, out var cachedData))
                {
                    if (VersionCompareOperatorStringExtension.IsGreaterThan(cachedData.Version, fileVersion, 4))
                        continue;

                    ModelDisplayData[modelId] = foundImage;
                }
                else
                {
                    ModelDisplayData.Add(modelId, foundImage);
                }
            }
        }

        public async Task SynchronizeModelData()
        {
            // This is the same dictionary instance, not a copy, so the fetches below change what
            // this variable sees.
            var cachedModelData = ModelDisplayData;

            var modelDisplayData = await _SimulationApiService.Resources.GetSimulationModelDisplays(onlyItemsWithData: false, includeData: true);
            // If the response is not the success case, the method returns and leaves both maps
            // untouched.
            if (modelDisplayData.TryPickT0(out var modelsWithDisplayData, out _) is false)
                return;

            var modelsToFetch = new List<Guid>();
            foreach (var modelWithDisplayData in modelsWithDisplayData.Value)
            {
                var id = modelWithDisplayData.SimulationModelId;
                var ioData = modelWithDisplayData.IODisplayData;
                if (ioData is not null)
                {
                    // IO data is overwritten when present. A null value keeps whatever was stored
                    // before.
                    ModelIOData[id] = ioData;
                }

                // A model with no cached image is always fetched. A cached one is skipped only
                // when the remote version equals the local one.
                if (cachedModelData.TryGetValue(id, out var cachedData))
                {
                    var localVersion = cachedData.Version;
                    var remoteVersion = modelWithDisplayData.Version;

                    if (remoteVersion == localVersion)
                        continue;
                }
                modelsToFetch.Add(modelWithDisplayData.SimulationModelId);
            }

            await FetchAndStoreModelData(modelsToFetch);

            //Go through hashset of all images we got data for, to clean out old ones.
            var modelKeysFromLastRequest = modelsWithDisplayData.Value.Select(x => x.SimulationModelId).ToHashSet();
            CleanOldCachedModelData(modelKeysFromLastRequest);
        }

        /// <summary>
        /// Exceptions are swallowed per model, so one failed download does not stop the others.
        /// </summary>
        async Task FetchAndStoreModelData(List<Guid> modelIds)
        {
            foreach (var modelId in modelIds)
            {
                try
                {
                    await FetchAndStoreModelData(modelId);
                }
                catch (Exception)
                {
                }
            }
        }

        async Task FetchAndStoreModelData(Guid modelId)
        {
            // Returns without changes if the request does not succeed or if the version or image
            // data is missing.
            var modelDisplayData = await _SimulationApiService.Resources.GetSimulationModelDisplay(modelId.ToString(), true);
            if (modelDisplayData.TryPickT0(out var modelDisplayResult, out _) is false)
                return;

            var displayData = modelDisplayResult.Value;

            var version = displayData.Version;
            if (version is null)
                return;

            var imageData = displayData.ImageData;
            if (imageData is null)
                return;

            // The compressed payload is decompressed into a Base64 string and then decoded into
            // the raw file bytes.
            var decompressedDataString = modWebsocket.DecompressString(imageData.CompressedImageBinaryData);
            var decodedBytes = Convert.FromBase64String(decompressedDataString);
            // Fractional sizes are truncated, so a width of 399.7 becomes 399.
            var width = (int)Math.Floor(imageData.Width);
            var height = (int)Math.Floor(imageData.Height);

            var extension = !string.IsNullOrWhiteSpace(imageData.Extension) ? imageData.Extension : "png";

            // Height comes before width in the name, which matches group order 3 and 4 of
            // ModelFileNameRegex.
            string fileName = string.Format(_ModelFileNameFormat, modelId, displayData.Version, height, width, extension);

            var directory = new DirectoryInfo(ModelStoragePath);
            if (!directory.Exists)
                directory.Create();

           

            var filePath = Path.GetFullPath(Path.Combine(directory.FullName, fileName));
            // Writes only when the resolved file lands directly inside the models folder. If the
            // version or extension held separators or "..", the parent directory would differ and
            // nothing is written.
            if (!string.Equals(Path.GetDirectoryName(filePath), Path.TrimEndingDirectorySeparator(directory.FullName), StringComparison.Ordinal))
                return;

            try
            {
                // Only UnauthorizedAccessException is handled here. Other write errors reach the
                // list overload, which discards them.
                await File.WriteAllBytesAsync(filePath, decodedBytes);
            }
            catch (UnauthorizedAccessException)
            {
                Trace.TraceWarning($"Failed to write model image: '{filePath}'");
                return;
            }
            // The entry is recorded only after the file was written.
            ModelDisplayData foundImage = new(modelId, filePath, version, height, width);




            // This replaces any older entry for the model. The previous image file is not deleted.
            ModelDisplayData[modelId] = foundImage;
        }

        /// <summary>
        /// Must stay in step with ModelFileNameRegex, or files written here will not be recognised
        /// by ReadCachedModelData on the next start.
        /// </summary>
        const string _ModelFileNameFormat = "{0}_v{1}_h{2}_w{3}.{4}";
        [GeneratedRegex(@"([a-zA-Z0-9\-]+)_v([\d\.]*)_h(\d+)_w(\d+)\.([A-Za-z0-9]+)")]
        private static partial Regex ModelFileNameRegex();

        /// <summary>
        /// Only dictionary entries are removed. The image files stay on disk and are read back on
        /// the next start. Keys are gathered first because removing from a Dictionary while
        /// enumerating it throws.
        /// </summary>
        private void CleanOldCachedModelData(HashSet<Guid> modelsWithData)
        {
            var cachedModelData = ModelDisplayData;
            var keysToRemove = new List<Guid>();
            foreach (var pair in cachedModelData)
            {
                var key = pair.Key;
                if (modelsWithData.Contains(key))
                {
                    continue;
                }

                keysToRemove.Add(key);
            }

            foreach (var key in keysToRemove)
            {
                cachedModelData.Remove(key);
            }
        }

        public void Receive(AppPreShutdownMessage message)
        {
            CleanUp();
        }

        public void CleanUp()
        {
            // A configured storage path is never deleted. Only the temp fallback folder is
            // removed, recursively.
            if (!UsedBackupDirectory)
                return;

            try
            {
                _FileSystemService.DeleteDirectory(StoragePath, true);
            }
            catch (Exception)
            {
                // A failed delete is logged and not rethrown, so shutdown can continue.
                System.Diagnostics.Trace.TraceError("Failed to clean temp-directory");
            }
        }
    }
}

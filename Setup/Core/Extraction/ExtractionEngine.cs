using Intel.Deployment.Package;
using Intel.Deployment.WindowsInstaller;
using FileRow = Intel.Deployment.WindowsInstaller.FileRow;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace Bootstrapper.Core.Extraction
{
    /// <summary> Performs all extraction. </summary>
    public class ExtractionEngine : IExtractionEngine
    {
        private readonly IEngine _engine;
        private readonly IEventAggregator _eventAggregator;
        private bool _isCanceled;

        public ExtractionEngine(IEngine engine, IEventAggregator eventAggregator)
        {
            _engine = engine;
            _eventAggregator = eventAggregator;

            // The flag is read only in CabInfo_ExtractProgress. A cancel therefore takes effect at
            // the next cabinet progress callback, not during unbinding or copying.
            _eventAggregator.GetEvent<CancelInstallEvent>().Subscribe(() => { _isCanceled = true; });
        }

        /// <summary> Detect the location of the bundle </summary>
        private string ExecutableLocation
        {
            get
            {
                // Lookup order is WixBundleSourceProcessPath, then WixBundleOriginalSource, then
                // this process's own module. The last candidate is returned even when no file
                // exists there.
                var path = _engine.GetStringVariable("WixBundleSourceProcessPath");
                if (!File.Exists(path))
                {
                    path = _engine.GetStringVariable("WixBundleOriginalSource");
                }

                if (!File.Exists(path))
                {
                    path = Process.GetCurrentProcess().MainModule.FileName;
                }

                if (File.Exists(path))
                {
                    Log.WriteLine("Found bundle exe file location: " + path);
                }

                return path;
            }
        }

        /// <summary> Extract the package contents. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        public int Extract(Folder destination)
        {
            // Full extraction covers all driver files, with each path prefixed by the INF file
            // name and driver version.
            return Extract(destination, false);
        }

        /// <summary> Extract the INF / CAT / DAT files from a package. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <param name="infOnly"> if set to <c> true </c> [inf only]. </param>
        /// <returns> The error code. </returns>
        private int Extract(Folder destination, bool infOnly)
        {
            return Extract(destination, infOnly, true);
        }

        /// <summary> Extract the package contents. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <param name="appendInfInfoToPath"> if set to <c> true </c> [append inf info to path]. </param>
        /// <returns> The error code. </returns>
        private int Extract(Folder destination, bool infOnly, bool appendInfInfoToPath)
        {
            return Extract(destination, infOnly, appendInfInfoToPath, null);
        }

        /// <summary> Extract the package contents. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <param name="appendInfInfoToPath"> if set to <c> true </c> [append inf info to path]. </param>
        /// <param name="mupMappings"> The MUP mappings. </param>
        /// <returns> The error code. </returns>
        private int Extract(Folder destination, bool infOnly, bool appendInfInfoToPath, List<MupMapping> mupMappings)
        {
            try
            {
                // The temp folder is disposed when this block exits, even on error, so every
                // extracted file must be copied out before then. ExtractFromMsiPackages does its
                // copying inside this block.
                using (TempFolder tempFolder = UnbindToTempFolder())
                {
                    // Mappings whose condition evaluates false are dropped before any MSI is
                    // opened.
                    List<ExtractionMapping> allMappings =
                        GetAllExtractionMappings(tempFolder.FullName, mupMappings, destination)
                            .Where(mapping => _engine.Evaluate(mapping.Condition, false)).ToList();
                    List<ExtractionMapping> allMsiMappings =
                        allMappings.Where(mapping => mapping.SourceType == ExtractionMappingSource.MsiPackage)
                            .ToList();

                    // Only MSI package mappings are extracted here. ExePackage and UX payload
                    // mappings are still parsed and validated, so a malformed one fails the whole
                    // call.
                    if (allMsiMappings.Any())
                    {
                        ExtractFromMsiPackages(allMsiMappings, infOnly, mupMappings != null, appendInfInfoToPath);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                // Cancellation from the progress callback maps to ERROR_CANCELLED. Any other
                // failure maps to CoreError.Extract, and 0 below means success.
                Log.WriteException(e);
                return ErrorCodes.ERROR_CANCELLED;
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                return CoreError.Extract;
            }

            return 0;
        }

        /// <summary> Extract only the INF / CAT / DAT files. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        public int ExtractInf(Folder destination)
        {
            // INF-only extraction takes just the setup file of each driver and does not add the
            // INF name and version folders.
            return Extract(destination, true, false);
        }

        /// <summary> Extract the MUP packages. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        public int ExtractMup(Folder destination)
        {
            // A non-null MUP list switches extraction to per-OS destinations. An empty list still
            // does, and then copies no files.
            return Extract(destination, false, true, GetAllMupMappings(destination));
        }

        /// <summary>
        /// Parse all extraction mappings. Extraction mappings are the package contents
        /// that we intend to extract.
        /// </summary>
        /// <param name="bundleContentsDir"> The directory containing the bundle's contents. </param>
        /// <returns> A mapping between the source and destination of all extraction candidates. </returns>
        /// <exception cref="System.Exception">Incorrectly formed extraction mapping, Id not specified: + entry</exception>
        private List<ExtractionMapping> GetAllExtractionMappings(string bundleContentsDir, List<MupMapping> mupMappings, Folder destination = null)
        {
            List<ExtractionMapping> mappings = new List<ExtractionMapping>();
            // Each entry is "Id;ResourceId;Destination;MupOSFolderRegex;Condition", with trailing
            // fields optional and trimmed. Example: "Pkg1;;drivers" selects every driver of Pkg1,
            // copies into the drivers subfolder, and always applies. A field cannot contain a
            // semicolon.
            foreach (string entry in _engine.GetStringIndexedList("ExtractionMapping"))
            {
                string[] parts = entry.Split(';');
                if (parts.Length == 0 || String.IsNullOrWhiteSpace(parts[0]))
                {
                    throw new Exception("Incorrectly formed extraction mapping, Id not specified: " + entry);
                }
                ExtractionMapping mapping = new ExtractionMapping(parts[0].Trim());
                
                if (parts.Length > 1)
                    mapping.ResourceId = parts[1].Trim();

                if (parts.Length > 2)
                    mapping.Destination = parts[2].Trim();

                if (parts.Length > 3)
                    mapping.MupOSFolderRegex = parts[3].Trim();

                if (parts.Length > 4)
                    mapping.Condition = parts[4].Trim();

                // A missing condition becomes "1", which the engine evaluates as true.
                if (String.IsNullOrWhiteSpace(mapping.Condition))
                    mapping.Condition = "1";

                // Throws for an Id that names neither a supported chain package nor a UX payload,
                // and that aborts every mapping.
                PopulateExtractionSourceInfo(mapping, bundleContentsDir);

                // Destinations are relative to the given folder. A rooted Destination in the entry
                // replaces that folder, since Path.Combine returns a rooted second argument
                // unchanged.
                if (destination != null)
                {
                    if (String.IsNullOrWhiteSpace(mapping.Destination))
                        mapping.Destination = destination.FullName;
                    else
                        mapping.Destination = Path.Combine(destination.FullName, mapping.Destination);
                }

                if (mupMappings != null)
                {
                    // A blank pattern takes every MUP mapping. Otherwise the pattern is unanchored
                    // and ignores case, so it only has to occur somewhere in OSFolder.
                    if (String.IsNullOrWhiteSpace(mapping.MupOSFolderRegex))
                    {
                        mapping.MupMappings.AddRange(mupMappings);
                    }
                    else
                    {
                        foreach (var mupMapping in mupMappings)
                        {
                            if (Regex.IsMatch(mupMapping.OSFolder, mapping.MupOSFolderRegex, RegexOptions.IgnoreCase))
                                mapping.MupMappings.Add(mupMapping);
                        }

                    }
                }

                mappings.Add(mapping);
            }

            return mappings;
        }

        /// <summary> Get all MUP mappings. </summary>
        /// <returns> The MUP mappings. </returns>
        private List<MupMapping> GetAllMupMappings(Folder destination)
        {
            List<MupMapping> mupMappings = new List<MupMapping>();
            foreach (string entry in _engine.GetStringIndexedList("MupMapping"))
            {
                MupMapping mupMapping = MupMapping.FromMupMappingVariable(entry);
                // MUP destinations nest as destination\production\<mapping destination>.
                mupMapping.Destination = Path.Combine(destination.FullName, "production", mupMapping.Destination);
                mupMappings.Add(mupMapping);
            }

            return mupMappings;
        }

        /// <summary> Determine the location of the source file and source type identified by the mapping. </summary>
        /// <param name="bundleContentsDir"> The bundle contents directory. </param>
        /// <exception cref="System.Exception">The extraction mapping must identify an MsiPackage or a non-protocolled ExePackage.</exception>
        private static void PopulateExtractionSourceInfo(ExtractionMapping mapping, string bundleContentsDir)
        {
            // Reset first, so the mapping stays Unsupported with no source file if any check below
            // throws.
            mapping.SourceFile = null;
            mapping.SourceType = ExtractionMappingSource.Unsupported;
            string attachedContainerDirPath = Path.Combine(bundleContentsDir, "AttachedContainer");
            string uxDirPath = Path.Combine(bundleContentsDir, "UX");
            XPathDocument document;
            // DTDs are ignored and no resolver is set, so reading the manifest fetches no external
            // resources.
            using (XmlReader reader = XmlReader.Create(Path.Combine(uxDirPath, "manifest.xml"), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                document = new XPathDocument(reader);
            }
            XPathNavigator nav = document.CreateNavigator();

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nav.NameTable);
            namespaceManager.AddNamespace("wix", "http://schemas.microsoft.com/wix/2008/Burn");

            // wix:* matches any chain element, but only ExePackage and MsiPackage are accepted
            // below.
            XPathNavigator packageNode = nav.SelectSingleNode(string.Format("/wix:BurnManifest/wix:Chain/wix:*[@Id='{0}']", mapping.Id), namespaceManager);
            XPathNavigator payloadNode = nav.SelectSingleNode(string.Format("/wix:BurnManifest/wix:UX/wix:Payload[@Id='{0}']", mapping.Id), namespaceManager);
            // if this is a chain package, determine whether the source type is an msi or protocolless exe and get the linked payload
            if (packageNode != null)
            {
                switch (packageNode.LocalName)
                {
                    case "ExePackage":
                        XPathNavigator packaging = packageNode.SelectSingleNode("@Protocol");
                        // An ExePackage with any Protocol other than none stays Unsupported.
                        if (packaging == null || packaging.Value == "none")
                        {
                            mapping.SourceType = ExtractionMappingSource.ExePackage;
                        }
                        break;
                    case "MsiPackage":
                        mapping.SourceType = ExtractionMappingSource.MsiPackage;
                        break;
                }
            }

            // if it's not a supported chain package, check the UX payloads
            if (payloadNode != null && mapping.SourceType == ExtractionMappingSource.Unsupported)
            {
                mapping.SourceType = ExtractionMappingSource.UXPayload;
            }

            // at this point, if we haven't found a valid source, there's a problem
            if (mapping.SourceType == ExtractionMappingSource.Unsupported)
            {
                throw new Exception("The extraction mapping must identify an MsiPackage or a non-protocolled ExePackage.");
            }

            // now get the actual payload
            try
            {
                if (mapping.SourceType != ExtractionMappingSource.UXPayload)
                {
                    // Chain packages name their payload through PayloadRef, while a UX payload was
                    // already selected above.
                    payloadNode = nav.SelectSingleNode(string.Format("/wix:BurnManifest/wix:Payload[@Id='{0}']", packageNode?.SelectSingleNode("wix:PayloadRef/@Id", namespaceManager)?.Value), namespaceManager);
                }

                // Chain payloads must also sit in the attached container, since their files are
                // read from the AttachedContainer folder of the unbound bundle.
                if (payloadNode == null ||
                    payloadNode.SelectSingleNode("@Packaging", namespaceManager)?.Value != "embedded" ||
                    (mapping.SourceType != ExtractionMappingSource.UXPayload && payloadNode.SelectSingleNode("@Container", namespaceManager)?.Value != "WixAttachedContainer"))
                {
                    throw new Exception("Only embedded packages are supported for extract functionality.");
                }

                mapping.SourceFile = payloadNode.SelectSingleNode("@FilePath", namespaceManager).Value;
                if (mapping.SourceType != ExtractionMappingSource.UXPayload)
                    mapping.SourceFile = Path.Combine(attachedContainerDirPath, mapping.SourceFile);
                else
                    mapping.SourceFile = Path.Combine(uxDirPath, mapping.SourceFile);
            }
            catch (NullReferenceException)
            {
                // A payload without @FilePath surfaces as a NullReferenceException and is rethrown
                // here with a readable message.
                throw new Exception("An error occurred while retrieving the package payload information.");
            }
        }

        /// <summary> Unbinds the bundle to a temporary folder. </summary>
        /// <returns> The temp folder. </returns>
        private TempFolder UnbindToTempFolder()
        {
            TempFolder tempFolder = TempFolder.Create();
            Log.WriteLine("Unbinding to temporary folder: " + tempFolder.FullName);
            Unbinder unbinder = new Unbinder();
            try
            {
                unbinder.Unbind(ExecutableLocation, OutputType.Bundle, tempFolder.FullName);
            }
            catch
            {
                // The caller's using block has not started yet, so the temp folder has to be
                // disposed here on failure.
                tempFolder.Dispose();
                throw;
            }

            unbinder.DeleteTempFiles();
            Log.WriteLine("Unbinding complete.");
            return tempFolder;
        }

        /// <summary> Extracts from MSI packages. </summary>
        /// <param name="extractionMappings"> The extraction mappings. </param>
        /// <param name="infOnly"> if set to <c> true </c> [inf only]. </param>
        /// <param name="mupExtract"> if set to <c> true </c> [MUP extract]. </param>
        /// <param name="appendInfInfoToPath"> if set to <c> true </c> [append inf info to path]. </param>
        private void ExtractFromMsiPackages(List<ExtractionMapping> extractionMappings, bool infOnly, bool mupExtract, bool appendInfInfoToPath)
        {
            // Each MSI is opened once, even when several mappings point at it. Paths are compared
            // with PathComparer.
            foreach (string msiFile in _Path.DistinctPaths(extractionMappings.Select(mapping => mapping.SourceFile)).ToList())
            {
                List<ExtractionMapping> mappingsForSource =
                    extractionMappings.Where(mapping => PathComparer.IsEquivalent(msiFile, mapping.SourceFile)).ToList();

                using (Database database = new Database(msiFile, DatabaseOpenMode.ReadOnly))
                {
                    ExtractFromMsiPackage(database, mappingsForSource, infOnly, mupExtract, appendInfInfoToPath);
                    // Copying happens per MSI, while its extracted files are still in the temp
                    // folder.
                    CopyFilesToDestination(mappingsForSource);
                }
            }
        }

        /// <summary> Collates the extracted files then copies to the final location. </summary>
        private static void CopyFilesToDestination(IEnumerable<ExtractionMapping> extractionMappings)
        {
            foreach (ExtractionMapping mapping in extractionMappings)
            {
                foreach (ExtractedFileMapping fileMapping in mapping.ExtractedFileMappings)
                {
                    fileMapping.Copy();
                }
            }
        }

        /// <summary> Extract from MSI package. </summary>
        /// <param name="database"> The database. </param>
        /// <param name="extractionMappings"> The extraction mappings. </param>
        /// <param name="infOnly"> if set to <c> true </c> [inf only]. </param>
        /// <param name="mupExtract"> if set to <c> true </c> [MUP extract]. </param>
        /// <param name="appendInfInfoToPath"> if set to <c> true </c> [append inf info to path]. </param>
        private void ExtractFromMsiPackage(Database database, List<ExtractionMapping> extractionMappings, bool infOnly, bool mupExtract, bool appendInfInfoToPath)
        {
            List<DriverRow> driverRows = DriverTable.GetTable(database).Rows;
            // infOnly keeps just each driver's setup file. Distinct stops a file shared by several
            // drivers from being extracted twice.
            List<FileRow> fileRows = (infOnly ? driverRows.Select(row => row.SetupFile) : driverRows.SelectMany(row => row.Files)).Distinct().ToList();
            List<MediaCabinet> archives = fileRows.Select(file => file.Media.MediaCabinet).Distinct().ToList();

            // This check runs before anything is extracted, so a single file in an external
            // cabinet means nothing is written.
            if (fileRows.Any(file => !file.Media.MediaCabinet.IsEmbedded))
            {
                throw new NotSupportedException("Extraction is only supported for files in embedded cabinets.");
            }

            // The progress callback can throw OperationCanceledException to stop extraction
            // midway.
            archives.ForEach(row => row.ExtractFiles(fileRows, CabInfo_ExtractProgress));

            if (appendInfInfoToPath)
            {
                ExtractFromMsiPackage_AppendInfInfoToPath(driverRows);
            }

            // The MUP branch replaces the plain mapping loop, so the two never both run.
            if (mupExtract)
            {
                ExtractFromMsiPackage_MupExtract(extractionMappings, driverRows, fileRows);
                return;
            }

            foreach (ExtractionMapping extractionMapping in extractionMappings)
            {
                foreach (DriverRow driverRow in driverRows)
                {
                    // ResourceId is an unanchored, case-sensitive regex on the driver Id, and a
                    // blank ResourceId selects every driver.
                    if (String.IsNullOrWhiteSpace(extractionMapping.ResourceId) || Regex.IsMatch(driverRow.Id, extractionMapping.ResourceId))
                    {
                        // Only files extracted above are copied, so with infOnly each driver
                        // yields only its setup file.
                        IEnumerable<FileRow> relatedFileRows = fileRows.Where(row => driverRow.Files.Contains(row));
                        foreach (FileRow relatedFileRow in relatedFileRows)
                        {
                            extractionMapping.ExtractedFileMappings.Add(new ExtractedFileMapping
                                                                        {
                                                                            Source = relatedFileRow.ExtractPath,
                                                                            Destination = Path.Combine(extractionMapping.Destination, driverRow.RelativeFilePaths[relatedFileRow.Id])
                                                                        });
                        }
                    }
                }
            }
        }

        private void CabInfo_ExtractProgress(object sender, ArchiveProgressEventArgs e)
        {
            if (_isCanceled)
            {
                // Thrown from within cabinet extraction, and Extract turns it into
                // ERROR_CANCELLED.
                throw new OperationCanceledException("The extraction operation has been cancelled.");
            }
            _eventAggregator.GetEvent<ExtractProgressEvent>().Publish(e);
        }

        private static void ExtractFromMsiPackage_AppendInfInfoToPath(List<DriverRow> driverRows)
        {
            foreach (DriverRow driverRow in driverRows)
            {
                string driverVersion;
                using (Intel.Tools.DeviceManager.InfFile infFile = new Intel.Tools.DeviceManager.InfFile(driverRow.SetupFile.ExtractPath))
                {
                    // note that ToString is used as the default string representation of Version excludes the revision (hotfix) number
                    driverVersion = infFile.Version.Version.ToString();
                }
                foreach (FileRow relatedFileRow in driverRow.Files)
                {
                    driverRow.RelativeFilePaths[relatedFileRow.Id] = Path.Combine(driverRow.SetupFile.FileName, driverVersion, driverRow.RelativeFilePaths[relatedFileRow.Id]);
                }
            }
        }

        private static void ExtractFromMsiPackage_MupExtract(List<ExtractionMapping> extractionMappings, List<DriverRow> driverRows, List<FileRow> fileRows)
        {
            // for each extraction mapping
            extractionMappings.ForEach((extractionMapping) =>
                {
                    // for each MUP mapping for this extraction mapping
                    extractionMapping.MupMappings.ForEach((mupMapping) =>
                        {
                            // for each driver
                            foreach (DriverRow driverRow in driverRows)
                            {
                                // for each applicable driver
                                if (String.IsNullOrWhiteSpace(extractionMapping.ResourceId) || Regex.IsMatch(driverRow.Id, extractionMapping.ResourceId))
                                {
                                    // The INF is read from the temp extraction, so this must run
                                    // after the cabinets are extracted. It is reopened for each
                                    // MUP mapping.
                                    using (Intel.Tools.DeviceManager.InfFile infFile = new Intel.Tools.DeviceManager.InfFile(driverRow.SetupFile.ExtractPath))
                                    {
                                        // only if the driver is installable on the mapped OS
                                        if (infFile.IsInstallableOnOS(
                                            mupMapping.OSNT,
                                            mupMapping.OSArchitecture,
                                            mupMapping.OSVersion,
                                            mupMapping.OSProductType))
                                        {
                                            // A driver installable on several mapped OSes is
                                            // copied once per MUP mapping, each copy going to its
                                            // own destination.
                                            IEnumerable<FileRow> relatedFileRows = fileRows.Where(row => driverRow.Files.Contains(row));
                                            foreach (FileRow relatedFileRow in relatedFileRows)
                                            {
                                                extractionMapping.ExtractedFileMappings.Add(new ExtractedFileMapping
                                                        {
                                                            Source = relatedFileRow.ExtractPath,
                                                            Destination = Path.Combine(mupMapping.Destination, driverRow.RelativeFilePaths[relatedFileRow.Id])
                                                        });
                                            }
                                        }
                                    }
                                }
                            }
                        });
                });
        }
    }
}

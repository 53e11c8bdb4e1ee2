/*
 * Checks for, downloads, verifies and installs application updates, taking a fresh updater from
 * the factory for each operation. CheckForUpdate asks for pending releases and downloads them. On
 * the stable channel it then runs the signature checks, and only after they pass does it record
 * the check time and return release info. The checks first test Setup.exe in the package folder,
 * if it is present, then each release package. For a package they extract its embedded signature
 * file, pin that certificate to a fixed thumbprint, and confirm the signature covers the package
 * contents. Failing files are deleted and described in badFiles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using NuGet;
using Squirrel;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using System.IO.Compression;

namespace BrasaZa.Wpf.Update
{
    /// <summary>
    /// Helper logic for checking update packages
    /// </summary>
    public class Updater : IUpdater
    {
        private readonly IUpdateFactory _updateFactory;
        private readonly IUpdateSettings _updateSettings;

        /// <summary>
        /// Both dependencies are required; a null argument throws at construction rather than on
        /// first use.
        /// </summary>
        public Updater(IUpdateFactory updateFactory, IUpdateSettings updateSettings)

        {
            _updateFactory = updateFactory ?? throw new ArgumentNullException(nameof(updateFactory));
            _updateSettings = updateSettings ?? throw new ArgumentNullException(nameof(updateSettings));
        }

        /// <summary>
        /// Checks for updates for the currently running project.
        /// </summary>
        /// <returns>A promise that resolves when the update check is complete. The value is null when no updates are found.</returns>
        public async Task<ReleaseInfo> CheckForUpdate()
        {
            // Each call gets its own updater and disposes it when the block ends, so no updater
            // state is shared between calls.
            using(var updater = _updateFactory.GetUpdater())
            {
                var updateInfo = await updater.CheckForUpdate().ConfigureAwait(false);

                // With nothing to apply, nothing is downloaded and LastUpdateCheck keeps its
                // previous value.
                if (!updateInfo.ReleasesToApply.Any())
                {
                    //No updates
                    return null;
                }

                await updater.DownloadReleases(updateInfo.ReleasesToApply).ConfigureAwait(false);

                //Validate signature of downloaded files
                if (UpdateHelpers.GetUpdateChannelType() == UpdateChannelType.Stable)
                {
                    string localPackagePath = System.IO.Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "BrasaZa", "packages");
                    if (!AreUpdatesValidlySigned(updateInfo.ReleasesToApply, localPackagePath, out var badFiles))
                    {
                        // Throwing here skips the LastUpdateCheck assignment, so a rejected
                        // download does not count as a completed check.
                        throw new Exception("Invalid signature for update package files " + string.Join(",", badFiles.ToArray()));
                    }
                }
                _updateSettings.LastUpdateCheck = DateTime.Now;
                return updateInfo.ToReleaseInfo();
            }
        }

        /// <summary>
        /// Setup.exe is optional, but if it exists and fails, the method returns false at once
        /// without examining any package; badFiles is always non-null on return.
        /// </summary>
        public bool AreUpdatesValidlySigned(List<ReleaseEntry> releasesToApply, string packagePath, out List<string> badFiles)
        {
            badFiles = new List<string>();
            const string setupApp = "Setup.exe";
            var installerPath = System.IO.Path.Combine(packagePath, setupApp);
            if (File.Exists(installerPath))
            {
                if (!IsSetupExecutableValidlySigned(installerPath, badFiles))
                {
                    return false;
                }
            }
            return AreReleasePackagesValidlySigned(packagePath, releasesToApply, badFiles);
        }


        private bool IsSetupExecutableValidlySigned(string executableFullPath, List<string> badFiles)
        {
            if (!IsValidCertificate(executableFullPath, out string exceptionText))
            {
                badFiles.Add($"{executableFullPath}. Error: {executableFullPath} is not signed.");
                // The failing installer is removed from the package folder so it cannot be
                // launched afterwards.
                File.Delete(executableFullPath);
                return false;
            }
            return true;
        }

        private bool AreReleasePackagesValidlySigned(string packagePath, List<ReleaseEntry> releasesToApply, List<string> badFiles)
        {
            // Failures are accumulated rather than returned early, so every release is checked and
            // each problem lands in badFiles.
            bool result = true;
            foreach (var updateRelease in releasesToApply)
            {
                string releaseFilePath = System.IO.Path.Combine(packagePath, updateRelease.Filename);
                // Strips the extension to name a sibling extraction folder, e.g.
                // packages\App-1.2.0-full.nupkg extracts next to itself under App-1.2.0-full.
                string extractionDir = System.IO.Path.ChangeExtension(releaseFilePath, String.Empty);
                string signedFileForRelease;
                if (System.IO.Path.GetExtension(releaseFilePath) == ".nupkg")
                {
                    if (System.IO.Directory.Exists(extractionDir))
                    {
                        // A leftover folder from an earlier run is cleared first, since extraction
                        // would otherwise fail on files already present.
                        System.IO.Directory.Delete(extractionDir, true);
                    }
                    ZipFile.ExtractToDirectory(releaseFilePath, extractionDir);
                    signedFileForRelease = System.IO.Path.Combine(extractionDir, ".signature.p7s");
                    if (!File.Exists(signedFileForRelease))
                    {
                        badFiles.Add($"{releaseFilePath}. Error: File appears to be unsigned.");
                        result = false;
                    }
                }
                else
                {
                    // Non-.nupkg files are reported and skipped, but left on disk.
                    badFiles.Add($"{releaseFilePath}. Error: Unexpected file in upgrade directory.");
                    result = false;
                    continue;
                }

                // The content check runs only if the certificate passes; error is passed by ref so
                // the second check can replace the first check's empty message.
                if (!IsValidCertificate(signedFileForRelease, out var error) || !IsSignatureOverPackage(releaseFilePath, ref error))
                {
                    badFiles.Add($"{updateRelease.Filename}. Error: {error}");
                    result = false;
                    // Only the package is deleted; the extraction folder is removed below for both
                    // passing and failing packages.
                    File.Delete(releaseFilePath);
                }

                System.IO.Directory.Delete(extractionDir, true);
            }
            return result;
        }



        /// <summary>
        /// Returns true only when the certificate's chain verifies and its thumbprint equals the
        /// pinned value; a CryptographicException while loading or checking becomes false with its
        /// message.
        /// </summary>
        private bool IsValidCertificate(string filepath, out string exceptionText)
        {
            bool isValid = true;
            exceptionText = string.Empty;
            try
            {
                var authenticodeSigFile = new X509Certificate2(X509Certificate.CreateFromSignedFile(filepath));
                isValid = isValid && authenticodeSigFile.Verify();            // Verify includes a CRL check, so a revoked signing cert fails validation
                // Plain string equality, so the comparison is case-sensitive against the uppercase
                // hex form.
                isValid = isValid && (authenticodeSigFile.Thumbprint == "2D1553686D98A47F9C9E90AEACA646DA22F536B6");

                if (!isValid)
                {
                    // This text cites the thumbprint even when it was Verify, not the thumbprint
                    // test, that failed.
                    exceptionText = $"Crypto error - thumbprint {authenticodeSigFile.Thumbprint} does not match. Please contact support@vendor.example.";
                }
            }
            catch (CryptographicException e)
            {
                exceptionText = $"Crypto error - {e.Message}. Please contact support@vendor.example";
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// The package's signature must sign this package's contents, so a signature file copied
        /// into an altered package is refused.
        /// </summary>
        private static bool IsSignatureOverPackage(string packagePath, ref string exceptionText)
        {
            try
            {
                using (var package = new NuGet.Packaging.PackageArchiveReader(packagePath))
                {
                    // The async NuGet calls are blocked on synchronously, so this method runs on
                    // the caller's thread.
                    var signature = package.GetPrimarySignatureAsync(CancellationToken.None).GetAwaiter().GetResult();
                    // Passing true checks the signature value only; certificate trust is left to
                    // IsValidCertificate.
                    signature.SignedCms.CheckSignature(true);
                    package.ValidateIntegrityAsync(signature.SignatureContent, CancellationToken.None).GetAwaiter().GetResult();
                }
                // Exceptions other than CryptographicException and SignatureException are not
                // caught and propagate to the caller.
                return true;
            }
            catch (Exception e) when (e is CryptographicException || e is NuGet.Packaging.Signing.SignatureException)
            {
                exceptionText = $"Crypto error - {e.Message}. Please contact support@vendor.example";
                return false;
            }
        }
        

        /// <summary>
        /// Download and install the latest released version of the application.
        /// </summary>
        /// <returns>A promise that resolves once the update is done.</returns>
        public async Task Update()
        {
            using(var updater = _updateFactory.GetUpdater())
            {
                await updater.UpdateApp().ConfigureAwait(false);
            }
            // The restart happens after the updater is disposed.
            UpdateManager.RestartApp();
        }

        /// <summary>
        /// Gets the currently installed version of the application.
        /// </summary>
        public SemanticVersion CurrentVersion
        {
            get 
            {
                using(var updater = _updateFactory.GetUpdater())
                {
                    // Every read of this property creates and disposes a new updater.
                    return updater.CurrentlyInstalledVersion();
                }
            }
        }

        /// <summary>
        /// Whether or not the current application was installed using the setup file.
        /// </summary>
        public bool IsInstalledApp()
        {
            // Treats the app as installed when Update.exe sits in the parent of the executing
            // assembly's folder.
            return System.IO.File.Exists(System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "..", "Update.exe"));
        }
    }
}

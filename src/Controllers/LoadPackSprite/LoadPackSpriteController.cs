/*
 * Installs packs and configuration files into persistentDataPath: either by downloading a pack zip
 * with progress reported to a ProgressLoadPackController, or by copying zips and JSON files
 * bundled in Resources. Downloaded zips are written under temporaryCachePath, extracted into a
 * folder named after the pack id, then deleted. The transfer methods run at startup; LoadSing
 * holds the path pieces and extensions they all join.
 */
using System;
using System.Collections;
using System.IO;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.Main;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.LoadPackSprite
{
    public class LoadPackSpriteController : UnitySingleton<LoadPackSpriteController>
    {
        public void LoadPackZip(string idPack, string path, ProgressLoadPackController loadPackController,
            Action start = null)
        {
            var pathParts = path.Split('/');
            // A path whose first segment is exactly "file" is reported as loaded right away, with
            // no download, no dialog and no start callback.
            if (pathParts[0].Equals("file"))
            {
                loadPackController.LoadSucces();
            }
            else
            {
                loadPackController.Show();
                if (start != null) start();
                var caroutine = StartCoroutine(LoadPack(idPack, path, loadPackController));
                // The dialog gets an action that stops this coroutine; the null check covers a
                // coroutine that could not be started.
                loadPackController.SetStopCoroutine(() =>
                {
                    if (caroutine != null) StopCoroutine(caroutine);
                });
            }
        }

        private IEnumerator LoadPack(string idPack, string pathUrl, ProgressLoadPackController loadPackController)
        {
            var www = new WWW(pathUrl);
            // Reports progress every frame until the request finishes, after which the extra yield
            // returns at once.
            while (!www.isDone)
            {
                loadPackController.LoadProcent(www.progress);
                yield return null;
            }

            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                loadPackController.LoadProcent(www.progress);

                var pathZip = Application.temporaryCachePath + LoadSing.InclinedLine + idPack + LoadSing.PointZip;
                // Only IOException is caught here, and reported with true; a download error is
                // reported with false, and other exceptions escape the coroutine.
                try
                {
                    File.WriteAllBytes(pathZip, www.bytes);
                    var pathToDirectory = Application.persistentDataPath + LoadSing.InclinedLine + idPack;
                    Unzip(pathZip, pathToDirectory);
                    File.Delete(pathZip);
                }
                catch (IOException)
                {
                    loadPackController.LoadNotSucces(true);
                    yield break;
                }

                loadPackController.LoadSucces();
            }
            else
            {
                loadPackController.LoadNotSucces(false);
            }
        }

        /// <summary>
        /// Creates the target folder first so extraction has a destination, then extracts into it.
        /// </summary>
        private static void Unzip(string zipPath, string directoryPath)
        {
            if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);

            ZipUtil.Unzip(zipPath, directoryPath);
        }

        #region Transference

        public bool IsConfigFileExists()
        {
            return File.Exists(Application.persistentDataPath + LoadSing.InclinedLine + "config" + LoadSing.PointJson);
        }

        public bool IsConfigTutorialFileExists()
        {
            return File.Exists(Application.persistentDataPath + LoadSing.InclinedLine + "configTutorial" +
                               LoadSing.PointJson);
        }

        /// <summary>
        /// Copies the bundled local image cache, the main config and the two starter packs;
        /// LoadSceneController calls it on first run or when config.json is missing.
        /// </summary>
        public void InitFilesTranfer()
        {
            TransferenceLocalCahse();
            TransferenceJsonFile("config");

            TransferencePack("animals");
            TransferencePack("food");
        }

        public void TransferenceConfigTutorial()
        {
            TransferenceJsonFile("configTutorial");
        }

        /// <summary>
        /// Copies the tutorial config and then the tutorial pack, which LoadSceneController does
        /// while the tutorial pack is active.
        /// </summary>
        public void InitFileTutorialConfig()
        {
            TransferenceConfigTutorial();
            TransferencePack("tutorialPack");
        }

        /// <summary>
        /// Deletes the files at the top of the folder and then the folder itself; Directory.Delete
        /// without recursion throws if any subfolder remains.
        /// </summary>
        public void DeletePakc(string path)
        {
            var pathDir = Application.persistentDataPath + LoadSing.InclinedLine + path;
            var pathFils = Directory.GetFiles(pathDir);
            foreach (var pathFil in pathFils) File.Delete(pathFil);
            Directory.Delete(pathDir);
        }

        /// <summary>
        /// The Resources asset holds zip bytes, staged as temp.zip in persistentDataPath, extracted
        /// into a folder of the same name, and then removed.
        /// </summary>
        public void TransferencePack(string path)
        {
            var fullPath = Application.persistentDataPath + LoadSing.InclinedLine + path;
            var textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            var pathTemp = Application.persistentDataPath + "/temp.zip";
            if (textAsset != null) File.WriteAllBytes(pathTemp, textAsset.bytes);
            ZipUtil.Unzip(pathTemp, fullPath);
            File.Delete(pathTemp);
        }

        public void TransferenceJsonFile(string path)
        {
            // A missing asset makes the cast result null, so reading text throws.
            var text = ((TextAsset) Resources.Load(path, typeof(TextAsset))).text;
            File.WriteAllText(Application.persistentDataPath + LoadSing.InclinedLine + path + LoadSing.PointJson,
                text);
        }

        /// <summary>
        /// The bundled LocalCache pack contains LocalCache.txt, a ';'-separated list of image file
        /// names; that list becomes the prefs name list, with a date saved for each name.
        /// ImageCacheController reads this list when it first builds its cache.
        /// </summary>
        public void TransferenceLocalCahse()
        {
            TransferencePack(LoadSing.LocalCashe);
            var filePath = Application.persistentDataPath + LoadSing.InclinedLine + LoadSing.LocalCashe +
                           LoadSing.InclinedLine + LoadSing.LocalCashe + ".txt";
            var fileText = File.ReadAllText(filePath);
            File.Delete(filePath);
            var listCache = new System.Collections.Generic.List<string>();
            listCache.AddRange(fileText.Split(';'));
            var prefs = SettingsPrefs.Instance;
            foreach (var cache in listCache)
                prefs.SaveDateCreateSprite(cache);
            prefs.CacheImageNameFile = listCache;
        }

        #endregion
    }

    /// <summary>
    /// Shared path separator, extensions and folder names; the private constructor stops instances
    /// being made.
    /// </summary>
    public class LoadSing
    {
        public static string PointJson = ".json";
        public static string InclinedLine = "/";
        public static string PointJpg = ".jpg";
        public static string PointZip = ".zip";
        public static string PercentSign = "%";

        public static string LocalizesText = "LocalizesText";

        public static string IconsPath = "icons";

        public static string LocalCashe = "LocalCache";

        public static string Resources = "Resources";

        private LoadSing()
        {
        }
    }
}

/*
 * Loads the game's asset bundles from the streaming assets Bundles folder and serves assets from
 * them by type, language and file-name prefix. Loading runs as a chain of AbmOperation steps.
 * Execute takes an enumerable of operations and starts the first one. Each OnUpdate call then
 * advances the current step and starts the next once it reports Finished, until the sequence ends
 * or yields null. LoadAssets is such a sequence, and it reads each result only after the manager
 * resumes it, so every bundle is finished before it is stored. Lookups index the dictionaries
 * directly, so a type or language that was never loaded throws KeyNotFoundException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameLogic
{
    public class AssetBundleManager
    {
        /// <summary>
        /// Each member has an explicit number, and they are not in numeric order:
        /// LocalizationEasymode is 17 though it is declared between 6 and 7, so a new member needs
        /// a number that is not yet used.
        /// </summary>
        public enum AssetType
        {
            BackgroundsScene = 1,
            BackgroundsAssets = 2,
            Database = 3,
            LocalizationBase = 4,
            LocalizationMobile = 5,
            LocalizationPuzzle = 6,
            LocalizationEasymode = 17,
            LocalizationSequel = 7,
            Logo = 8,
            StoreItem = 9,
            PuzzleTextures = 10,
            PuzzleBackgroundsSmall = 11,
            PuzzleBackgroundsOrig = 12,
            LevelDataBase = 13,
            Achievement = 14,
            Music = 15,
            LocalizationFlag = 16,
        }
        private readonly ApplicationConfig ApplicationConfig;
        /// <summary>
        /// Holds one bundle per non-localized type, filled by LoadAssets; the GetPath, Load and
        /// LoadIfExist overloads that take no language read from here.
        /// </summary>
        private readonly Dictionary<AssetType, AssetBundle> AssetBundleDictionary = new Dictionary<AssetType, AssetBundle>();
        /// <summary>
        /// Holds bundles per type and then per language; LoadAssets fills only LocalizationFlag, so
        /// the overloads that take a language work only for that type.
        /// </summary>
        private readonly Dictionary<AssetType, Dictionary<string, AssetBundle>> AssetBundleLocalizedDictionary = new Dictionary<AssetType, Dictionary<string, AssetBundle> >();
        /// <summary>
        /// Maps language id to bundle file name for the five text localization types; no bundle is
        /// loaded for these, and Data reads the files itself.
        /// </summary>
        private readonly Dictionary<AssetType, Dictionary<string, string>> FileNameLocalizedDictionary = new Dictionary<AssetType, Dictionary<string, string> >();
        /// <summary>
        /// The sequence being executed and its active step; both are null while no sequence is
        /// running.
        /// </summary>
        private IEnumerator<AbmOperation> OperationEnumerator;
        private AbmOperation CurrentOperation;

        public AssetBundleManager(ApplicationConfig applicationConfig)
        {
            ApplicationConfig = applicationConfig;
            InProcess = false;
        }

        /// <summary>
        /// True from Execute until the sequence is exhausted; Execute refuses a second sequence
        /// while it is set.
        /// </summary>
        public bool InProcess { get; private set; }
        /// <summary>
        /// Set as the last step of LoadAssets, after the Music bundle is stored.
        /// </summary>
        public bool Inited { get; private set; }

        /// <summary>
        /// The owner must call this every frame, or nothing advances. A step that MoveNext starts
        /// here gets its first OnUpdate on the next call, so each step takes at least one call.
        /// </summary>
        public void OnUpdate()
        {
            if (InProcess)
            {
                CurrentOperation.OnUpdate();
                if (CurrentOperation.Finished())
                {
                    MoveNext();
                }
            }
        }

        /// <summary>
        /// Only valid while InProcess, because CurrentOperation is null between sequences.
        /// </summary>
        public string GetProcessText()
        {
            return CurrentOperation.GetText();
        }

        public void Execute(IEnumerable<AbmOperation> operationList)
        {
            if (InProcess)
            {
                throw new Exception("InProcess");
            }
            // The enumerator is lazy: an iterator such as LoadAssets runs no code until the
            // MoveNext below, so its side effects happen inside this call.
            OperationEnumerator = operationList.GetEnumerator();
            // Set before MoveNext, because an empty sequence makes MoveNext clear it again at
            // once.
            InProcess = true;
            MoveNext();
        }

        private void MoveNext()
        {
            // A null element ends the sequence just as reaching its end does.
            if (OperationEnumerator.MoveNext() && OperationEnumerator.Current != null)
            {
                CurrentOperation = OperationEnumerator.Current;
                CurrentOperation.OnStart();
            }
            else
            {
                InProcess = false;
                OperationEnumerator = null;
                CurrentOperation = null;
            }
        }

        /// <summary>
        /// Starts loading; callers must keep driving OnUpdate and wait for Inited. Only one run per
        /// instance works, because a second run reaches the same Add calls and Dictionary.Add
        /// throws on the existing keys.
        /// </summary>
        public void Init()
        {
            Execute(LoadAssets());
        }

        private IEnumerable<AbmOperation> LoadAssets()
        {
            // The text localization types only get their file names copied from the config, and
            // this part runs synchronously on the first MoveNext, before any step is yielded.
            FileNameLocalizedDictionary.Add(AssetType.LocalizationBase, new Dictionary<string, string>());
            foreach (var i in ApplicationConfig.LocalizationBaseBundle)
            {
                FileNameLocalizedDictionary[AssetType.LocalizationBase].Add(i.Key, i.Value);
            }

            FileNameLocalizedDictionary.Add(AssetType.LocalizationMobile, new Dictionary<string, string>());
            foreach (var i in ApplicationConfig.LocalizationMobileBundle)
            {
                FileNameLocalizedDictionary[AssetType.LocalizationMobile].Add(i.Key, i.Value);
            }

            FileNameLocalizedDictionary.Add(AssetType.LocalizationPuzzle, new Dictionary<string, string>());
            foreach (var i in ApplicationConfig.LocalizationPuzzleBundle)
            {
                FileNameLocalizedDictionary[AssetType.LocalizationPuzzle].Add(i.Key, i.Value);
            }

            FileNameLocalizedDictionary.Add(AssetType.LocalizationEasymode, new Dictionary<string, string>());
            foreach (var i in ApplicationConfig.LocalizationEasymodeBundle)
            {
                FileNameLocalizedDictionary[AssetType.LocalizationEasymode].Add(i.Key, i.Value);
            }

            FileNameLocalizedDictionary.Add(AssetType.LocalizationSequel, new Dictionary<string, string>());
            foreach (var i in ApplicationConfig.LocalizationSequelBundle)
            {
                FileNameLocalizedDictionary[AssetType.LocalizationSequel].Add(i.Key, i.Value);
            }

            AssetBundleLocalizedDictionary.Add(AssetType.LocalizationFlag, new Dictionary<string, AssetBundle>());
            // Loads one flag bundle per language, one after another, keyed by language id.
            foreach (var pair in ApplicationConfig.LocalizationFlagBundle)
            {
                var languageId = pair.Key;
                var bundleName = pair.Value;
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + bundleName);
                // Execution resumes here only after the manager has seen Finished, so GetResult
                // reads a completed request.
                yield return abmOperation;            
                AssetBundleLocalizedDictionary[AssetType.LocalizationFlag].Add(languageId, abmOperation.GetResult());    
            } 

            {
                // The remaining bundles load strictly in this order, one step each; a new type
                // needs a block like these, and the progress text follows the same order.
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.DatabaseBundle);
                yield return abmOperation;            
                AssetBundleDictionary.Add(AssetType.Database, abmOperation.GetResult());            
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.LogoBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.Logo, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.StoreItemBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.StoreItem, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.PuzzleTexturesBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.PuzzleTextures, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.PuzzleBackgroundsSmallBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.PuzzleBackgroundsSmall, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.PuzzleBackgroundsOrigBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.PuzzleBackgroundsOrig, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.LevelDataBaseBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.LevelDataBase, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.BackgroundsAssetsBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.BackgroundsAssets, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.BackgroundsScenesBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.BackgroundsScene, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.AchievementBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.Achievement, abmOperation.GetResult());
            }

            {
                var abmOperation = new LoadAsyncFromFileAbmOperation(Application.streamingAssetsPath + "/Bundles/" + ApplicationConfig.MusicBundle);
                yield return abmOperation;
                AssetBundleDictionary.Add(AssetType.Music, abmOperation.GetResult());
            }

            Inited = true;
        }
        
		/// <summary>
		/// Returns the full name of the first asset, in GetAllAssetNames order, whose file-name
		/// part starts with fileName. Matching is by prefix, so asking for "item" returns
		/// "item_table" if that comes first, and names that share a start can collide.
		/// </summary>
		public Maybe<string> GetPath(AssetType type, string fileName)
		{
			var result = AssetBundleDictionary[type].GetAllAssetNames().FirstOrDefault(fullName =>
				Utils.FilePathHelper.GetFileName(fullName).StartsWith(fileName)
				);
            if (result == null)
            {
                return Maybe<string>.Nothing();
            }
            
			return new Maybe<string>(result);
		}

        /// <summary>
        /// Returns the configured bundle file name for a text localization type; an unknown type or
        /// language throws KeyNotFoundException.
        /// </summary>
        public string GetFileNameLocalized(AssetType type, string languageId)
        {
            return FileNameLocalizedDictionary[type][languageId];
        }

        /// <summary>
        /// Uses the same prefix search as the two-argument overload, but within the bundle for the
        /// given language, which exists only for LocalizationFlag.
        /// </summary>
        public Maybe<string> GetPath(AssetType type, string languageId, string fileName)
        {
            var result = AssetBundleLocalizedDictionary[type][languageId].GetAllAssetNames().FirstOrDefault(fullName =>
                Utils.FilePathHelper.GetFileName(fullName).StartsWith(fileName)
            );
            if (result == null)
            {
                return Maybe<string>.Nothing();
            }

            return new Maybe<string>(result);
        }

        /// <summary>
        /// Throwing form of LoadIfExist: on a miss it logs every asset name in the bundle so the
        /// available names can be compared, then throws.
        /// </summary>
        public T Load<T>(AssetType type, string fileName) where T : Object
		{
            var result = LoadIfExist<T>(type, fileName);
            if (result.IsNothing)
            {
                foreach (var i in AssetBundleDictionary[type].GetAllAssetNames())
                {
                    Debug.Log(i);
                }
                throw new Exception(String.Format("There is no {0} in {1} with name '{2}'", typeof(T).Name, type, fileName));
            }
            return result.Value;
		}

        public T Load<T>(AssetType type, string languageId, string fileName) where T : Object
        {
            var result = LoadIfExist<T>(type, languageId, fileName);
            if (result.IsNothing)
            {
                foreach (var i in AssetBundleLocalizedDictionary[type][languageId].GetAllAssetNames())
                {
                    Debug.Log(i);
                }
                throw new Exception(String.Format("There is no {0} in {1} with name '{2}'", typeof(T).Name, type, fileName));
            }
            return result.Value;
        }

        /// <summary>
        /// Resolves the full name by prefix through GetPath, then loads that asset as T from the
        /// same bundle.
        /// </summary>
        public Maybe<T> LoadIfExist<T>(AssetType type, string fileName) where T : Object
        {
            var path = GetPath(type, fileName);
            if (path.IsNothing)
            {
                return Maybe<T>.Nothing();
            }

            var value = AssetBundleDictionary[type].LoadAsset<T>(path.Value);

            return new Maybe<T>(value);
        }

        public Maybe<T> LoadIfExist<T>(AssetType type, string languageId, string fileName) where T : Object
        {
            var path = GetPath(type, languageId, fileName);
            if (path.IsNothing)
            {
                return Maybe<T>.Nothing();
            }
            var value = AssetBundleLocalizedDictionary[type][languageId].LoadAsset<T>(path.Value);
            // Unlike the non-localized overload, a path that was found but yields no asset of type
            // T is an error naming the type, language and path.
            if (value == null)
            {
                throw new Exception(string.Format("{0} {1} {2}", type, languageId, path.Value));
            }
            
            return new Maybe<T>(value);
        }
    }
}

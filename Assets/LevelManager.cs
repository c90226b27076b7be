/*
 * Loads the main menu and level scenes additively behind a loading scene and its fading canvas.
 * Each load makes sure the loading scene is present and fades the loading canvas in. It then
 * starts unloading the old content and loads the new scene with activation held back. Once all of
 * that finishes, it activates the new scene and fades out. Level loads also keep a shared
 * background scene loaded across levels. The build index of the last level requested feeds
 * LoadNextLevel, and every scene unload triggers Resources.UnloadUnusedAssets.
 */
using System.Collections;
using System.Collections.Generic;
using VelraVel.Common.Runtime.Singletons;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : BaseGameobjectSingleton<LevelManager>
{
    /// <summary>
    /// Set only by LoadLevel; loading the main menu leaves it unchanged.
    /// </summary>
    private int _lastLevelBuildIndexLoaded;

    #region Public Methods

    public void LoadMainMenu()
    {
        StartCoroutine(LoadMainMenuAsync());
    }

    /// <summary>
    /// Rejects a scene that is already loaded, sends the main menu to LoadMainMenu, and refuses the
    /// loading scene, which only serves as the overlay for other loads.
    /// </summary>
    public void LoadLevel(int buildIndex)
    {
        if (IsSceneLoaded(buildIndex))
        {
            Debug.LogFormat(this, "The scene with build index {0} is already loaded.", buildIndex);
            return;
        }

        if (buildIndex == DefaultResource<SceneCollection>.Instance.MainMenuScene)
        {
            LoadMainMenu();
            return;
        }

        if (buildIndex == DefaultResource<SceneCollection>.Instance.LoadingScene)
        {
            Debug.LogFormat(this, "Trying to load loading scene on its own, don't be silly!");
            return;
        }

        // Recorded as soon as the load is accepted, before the coroutine has finished.
        _lastLevelBuildIndexLoaded = buildIndex;
        StartCoroutine(LoadLevelAsync(buildIndex));
    }

    public void LoadNextLevel()
    {
        Debug.LogFormat(this, "Last level loaded build index:{0}", _lastLevelBuildIndexLoaded);
        // If the last build index is not among the level scenes, the lookup gives -1, which passes
        // the check below and loads the first level.
        int lastLevelIndexLoaded = GetIndexOfLevelFromBuildIndex(_lastLevelBuildIndexLoaded);
        Debug.LogFormat(this, "Previous level index:{0}", lastLevelIndexLoaded);
        // With 3 levels the limit is 1: after level index 1, index 2 loads; after index 2, the
        // last, the main menu loads.
        if (lastLevelIndexLoaded <= DefaultResource<SceneCollection>.Instance.LevelScenes.Length - 2)
        {
            LoadLevel(DefaultResource<SceneCollection>.Instance.LevelScenes[lastLevelIndexLoaded + 1]);
        }

        else
        {
            LoadMainMenu();
        }
    }

    #endregion

    #region BaseSingleton

    protected override void Initialise()
    {
        // The static sceneUnloaded event is subscribed for the singleton's lifetime and released
        // in CleanUp.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }
    
    protected override void CleanUp()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    #endregion

    #region Asynchronous Scene Loaders

    /// <summary>
    /// Runs after every scene unload to release assets that the remaining scenes no longer
    /// reference.
    /// </summary>
    private static void OnSceneUnloaded(Scene scene)
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A scene only counts when it matches the build index and is fully loaded, so a scene still
    /// loading doesn't count.
    /// </summary>
    private static bool IsSceneLoaded(int sceneBuildIndex)
    {
        for (int i = 0, count = SceneManager.sceneCount; i < count; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.buildIndex == sceneBuildIndex && scene.isLoaded) return true;
        }

        return false;
    }

    /// <summary>
    /// Static coroutine, started on the manager's instance by LoadMainMenu.
    /// </summary>
    private static IEnumerator LoadMainMenuAsync()
    {
        var loadingScene = DefaultResource<SceneCollection>.Instance.LoadingScene;
        if (!IsSceneLoaded(loadingScene))
        {
            yield return SceneManager.LoadSceneAsync(loadingScene, LoadSceneMode.Additive);
        }

        yield return LoadingCanvas.Instance.FadeInCoroutine();

        // Every loaded scene except the loading scene is unloaded, including the current level and
        // the shared background; the count is read once, before any unload starts.
        int sceneCount = SceneManager.sceneCount;
        List<AsyncOperation> unloadAsyncOp = new List<AsyncOperation>(sceneCount);
        for (int i = 0; i < sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.buildIndex != loadingScene && scene.isLoaded)
            {
                unloadAsyncOp.Add(SceneManager.UnloadSceneAsync(scene.buildIndex));
            }
        }

        var mainMenuScene = DefaultResource<SceneCollection>.Instance.MainMenuScene;
        AsyncOperation loadMainMenuSceneAsync = SceneManager.LoadSceneAsync(mainMenuScene, LoadSceneMode.Additive);
        // Activation is held back until the unloads are done; Unity stops progress at 0.9 until
        // then, which the wait loop checks for.
        loadMainMenuSceneAsync.allowSceneActivation = false;

        while (!AreAllAsyncOperationsDone(unloadAsyncOp) || loadMainMenuSceneAsync.progress < 0.9f)
        {
            yield return null;
        }

        // The menu is activated before the fade-out, so it shows through the fading screen.
        loadMainMenuSceneAsync.allowSceneActivation = true;

        yield return LoadingCanvas.Instance.FadeOutCoroutine();
    }

    private static IEnumerator LoadLevelAsync(int sceneBuildIndex)
    {
        var loadingScene = DefaultResource<SceneCollection>.Instance.LoadingScene;
        if (!IsSceneLoaded(loadingScene))
        {
            yield return SceneManager.LoadSceneAsync(loadingScene, LoadSceneMode.Additive);
        }

        // The shared background load starts before the fade-in, so it can run while the canvas
        // fades.
        var sharedBackgroundScene = DefaultResource<SceneCollection>.Instance.SharedBackgroundScene;
        AsyncOperation loadSharedBackgroundSceneAsyncOp = null;
        // The shared background scene is loaded only if it is missing; otherwise its operation
        // stays null, and the wait loop below treats null as done.
        if (!IsSceneLoaded(sharedBackgroundScene))
        {
            loadSharedBackgroundSceneAsyncOp = SceneManager.LoadSceneAsync(sharedBackgroundScene, LoadSceneMode.Additive);
        }

        yield return LoadingCanvas.Instance.FadeInCoroutine();

        // Unload previous scene
        AsyncOperation unloadSceneAsyncOp = UnloadPreviousLevelScene();

        // The new level loads with activation held until the previous scene's unload is done, so
        // the old and new level are never active together.
        AsyncOperation loadNextSceneAsync = SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Additive);
        loadNextSceneAsync.allowSceneActivation = false;

        while ((loadSharedBackgroundSceneAsyncOp != null && !loadSharedBackgroundSceneAsyncOp.isDone) ||
               (unloadSceneAsyncOp != null && !unloadSceneAsyncOp.isDone) || loadNextSceneAsync.progress < 0.9f)
        {
            yield return null;
        }

        // On done, fade out loading screen
        loadNextSceneAsync.allowSceneActivation = true;
        yield return LoadingCanvas.Instance.FadeOutCoroutine();
    }

    #endregion

    #region Asynchronous Scene Helpers

    /// <summary>
    /// Returns the unload of the first loaded scene that is neither the loading scene nor the
    /// shared background, so at most one scene is unloaded per level load. Returns null when no
    /// such scene is loaded.
    /// </summary>
    private static AsyncOperation UnloadPreviousLevelScene()
    {
        var loadingScene = DefaultResource<SceneCollection>.Instance.LoadingScene;
        var sharedBackgroundScene = DefaultResource<SceneCollection>.Instance.SharedBackgroundScene;
        for (int i = 0, count = SceneManager.sceneCount; i < count; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.buildIndex != loadingScene && scene.buildIndex != sharedBackgroundScene && scene.isLoaded)
            {
                return SceneManager.UnloadSceneAsync(scene.buildIndex);
            }
        }

        return null;
    }

    /// <summary>
    /// An empty list counts as done, as happens when only the loading scene was loaded before the
    /// menu load.
    /// </summary>
    private static bool AreAllAsyncOperationsDone(IList<AsyncOperation> asyncOperations)
    {
        for (int i = 0; i < asyncOperations.Count; i++)
        {
            if (!asyncOperations[i].isDone) return false;
        }

        return true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Maps a build index to its position in the SceneCollection level list, or -1 when it is not
    /// one of the level scenes.
    /// </summary>
    private static int GetIndexOfLevelFromBuildIndex(int buildIndex)
    {
        for (int i = 0; i < DefaultResource<SceneCollection>.Instance.LevelScenes.Length; i++)
        {
            int sceneIndexOfLevelScene = DefaultResource<SceneCollection>.Instance.LevelScenes[i].SceneIndex;
            if (sceneIndexOfLevelScene == buildIndex)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion
}

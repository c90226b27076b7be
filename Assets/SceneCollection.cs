/*
 * A settings asset holding the scene references for the main menu, loading screen, shared
 * background and levels. Other code reaches it through DefaultResource<SceneCollection>.Instance,
 * and the main menu takes LevelScenes[0] as the first level.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Data;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[DefaultResource(@"Assets/Resources/Settings")]
public class SceneCollection : DefaultResource<SceneCollection>
{
    [SerializeField]
    private SceneField _mainMenuScene;
    [SerializeField]
    private SceneField _loadingScene;
    [SerializeField]
    private SceneField _sharedBackgroundScene;
    [SerializeField]
    private SceneField[] _levelScenes;

    public SceneField MainMenuScene         => _mainMenuScene;
    public SceneField LoadingScene          => _loadingScene;
    public SceneField SharedBackgroundScene => _sharedBackgroundScene;
    public SceneField[] LevelScenes         => _levelScenes;
}

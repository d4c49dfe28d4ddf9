using UnityEngine;

/// <summary>
/// Reports this scene's type to GameManager once the scene has started.
/// Place on any prominent GameObject in a scene.
/// </summary>
public class SceneContext : MonoBehaviour
{
    [SerializeField] private SceneType _sceneType;

    private void Start()
    {
        GameManager.Instance.OnSceneReady(_sceneType);
    }
}

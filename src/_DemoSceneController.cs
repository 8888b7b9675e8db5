/*
 * Steps through a list of scene names in either direction and wraps at both ends. The first
 * instance becomes a static singleton that survives scene loads; later instances destroy
 * themselves in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class _DemoSceneController : MonoBehaviour
{
    public static GameObject _demoSceneController;
    /// <summary>
    /// Starts at -1, so the first Next loads entry 0 and the first Previous wraps to the last
    /// entry.
    /// </summary>
    int _currentSceneIndex = -1;

    public string[] _sceneList;

    private void Start()
    {
        if (!_demoSceneController)
        {
            _demoSceneController = gameObject;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public void Next()
    {
        if (_sceneList.Length == 0)
        {
            return;
        }

        _currentSceneIndex++;

        // Wraps forward. With three scenes, Next from index 2 loads index 0.
        if (_currentSceneIndex >= _sceneList.Length)
        {
            _currentSceneIndex = 0;
        }

        SceneManager.LoadScene(_sceneList[_currentSceneIndex]);
    }

    public void Previous()
    {
        if (_sceneList.Length == 0)
        {
            return;
        }

        _currentSceneIndex--;

        // Wraps backward. With three scenes, Previous from index 0 loads index 2.
        if (_currentSceneIndex < 0)
        {
            _currentSceneIndex = _sceneList.Length - 1;
        }

        SceneManager.LoadScene(_sceneList[_currentSceneIndex]);
    }
}

/*
 * Connects demo buttons to the scene controller found at start. If there is no controller, the
 * button object hides itself; Next and Previous also check for it before forwarding.
 */
using UnityEngine;

public class _DemoButtonEvents : MonoBehaviour
{
    _DemoSceneController _sceneController;

    private void Start()
    {
        _sceneController = FindObjectOfType<_DemoSceneController>();

        if (!_sceneController)
        {
            gameObject.SetActive(false);
        }
    }

    public void Next()
    {
        if (_sceneController)
        {
            _sceneController.Next();
        }
    }

    public void Previous()
    {
        if (_sceneController)
        {
            _sceneController.Previous();
        }
    }
}

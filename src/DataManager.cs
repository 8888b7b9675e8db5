/*
 * Gives shared access to scene controllers and UI objects. Each getter finds its object with
 * FindObjectOfType on the first request and caches it in a field. Later calls return the cached
 * reference until it reads as null. Unity treats a destroyed object as null, so a replaced object
 * is looked up again. The video controller can also be created from a prefab, and its getter then
 * returns that instance.
 */
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    MainUiRoot MainSceneUiRoot;
    InputManager _InputManager;
    TeamDataController _teamDataController;
    PhotonController _photonController;
    PhotonListener _photonNetworkListener;
    /// <summary>
    /// Prefab that MakeVideoController instantiates; it must carry a VideoController component.
    /// </summary>
    [SerializeField] VideoController VideoControllerPrefab;
    MissionController _missionController;
    VideoController _videoController;

    public MissionController GetMissionController()
    {
        if (_missionController == null)
        {
            // Yields null when no MissionController is in the scene, and the next call searches
            // again.
            _missionController = FindObjectOfType<MissionController>();
        }

        return _missionController;
    }

    public VideoController MakeVideoController()
    {
        // The controller held so far, whether made here or found, is removed before a new one
        // replaces it.
        if (_videoController != null)
        {
            Destroy(_videoController.gameObject);
        }

        _videoController = Instantiate(VideoControllerPrefab).GetComponent<VideoController>();

        return _videoController;
    }

    /// <summary>
    /// Returns the controller made by MakeVideoController, or otherwise any one found in the scene.
    /// </summary>
    public VideoController GetVideoController()
    {
        if (_videoController == null)
        {
            _videoController = FindObjectOfType<VideoController>();
        }

        return _videoController;
    }

    public MainUiRoot GetUIRoot()
    {
        if (MainSceneUiRoot == null)
        {
            MainSceneUiRoot = FindObjectOfType<MainUiRoot>();
        }

        return MainSceneUiRoot;
    }

    public InputManager GetInputManager()
    {
        if (_InputManager == null)
        {
            _InputManager = FindObjectOfType<InputManager>();
        }

        return _InputManager;
    }

    public TeamDataController GetTeamDataController()
    {
        if (_teamDataController == null)
        {
            _teamDataController = FindObjectOfType<TeamDataController>();
        }

        return _teamDataController;
    }

    public PhotonController GetPhotonController()
    {
        if (_photonController == null)
        {
            _photonController = FindObjectOfType<PhotonController>();
        }

        return _photonController;
    }

    public PhotonListener GetPhotonListener()
    {
        if (_photonNetworkListener == null)
        {
            _photonNetworkListener = FindObjectOfType<PhotonListener>();
        }

        return _photonNetworkListener;
    }
}

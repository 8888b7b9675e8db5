/*
 * Finds the app Photon controller and the listener with FindObjectOfType on the first call and
 * caches them. It searches again while a cached reference is null.
 */
using UnityEngine;

public class DataManager_App : Singleton<DataManager_App>
{
    PhotonController_App _photonController;
    PhotonListener _photonNetworkListener;

    public PhotonController_App GetPhotonController()
    {
        if (_photonController == null)
        {
            _photonController = FindObjectOfType<PhotonController_App>();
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

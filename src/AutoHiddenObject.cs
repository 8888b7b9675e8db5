/*
 * Deactivates its own GameObject in Start when bHiddenOnStart is set, and whenever Hide is called.
 */
using UnityEngine;

public class AutoHiddenObject : MonoBehaviour
{
    public bool bHiddenOnStart = false;
    void Start ()
    {
        if( bHiddenOnStart )
        {
            gameObject.SetActive( false );
        }
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

}

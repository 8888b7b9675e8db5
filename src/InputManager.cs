/*
 * Update polls fourteen keys every frame and calls a key's action only on the frame that key goes
 * down, so holding a key fires it once. An action that is null is skipped.
 */
using System;
using UnityEngine;

/// <summary>
/// Raises the key actions of the scene. The actions are fields, so callers may assign, add, remove
/// and compare them.
/// </summary>
public class InputManager : MonoBehaviour
{
    public Action OnClickTab;
    public Action OnClickEnter;
    public Action OnClickEscape;
    public Action OnClickKeyM;
    public Action OnClickAlpha1;
    public Action OnClickAlpha2;
    public Action OnClickAlpha3;
    public Action OnClickAlpha4;
    public Action OnClickAlpha5;
    public Action OnClickAlpha6;
    public Action OnClickAlpha7;
    public Action OnClickSpaceBar;
    public Action OnClickLeftArrow;
    public Action OnClickRightArrow;

    void Update()
    {
        Raise(KeyCode.Tab, OnClickTab);
        // Return is the main Enter key; keypad Enter is not polled.
        Raise(KeyCode.Return, OnClickEnter);
        Raise(KeyCode.Escape, OnClickEscape);
        Raise(KeyCode.M, OnClickKeyM);
        Raise(KeyCode.Alpha1, OnClickAlpha1);
        Raise(KeyCode.Alpha2, OnClickAlpha2);
        Raise(KeyCode.Alpha3, OnClickAlpha3);
        Raise(KeyCode.Alpha4, OnClickAlpha4);
        Raise(KeyCode.Alpha5, OnClickAlpha5);
        Raise(KeyCode.Alpha6, OnClickAlpha6);
        Raise(KeyCode.Alpha7, OnClickAlpha7);
        Raise(KeyCode.Space, OnClickSpaceBar);
        Raise(KeyCode.LeftArrow, OnClickLeftArrow);
        Raise(KeyCode.RightArrow, OnClickRightArrow);
    }

    /// <summary>
    /// Several keys pressed in the same frame fire in the order Update lists them.
    /// </summary>
    void Raise(KeyCode key, Action action)
    {
        if (Input.GetKeyDown(key) && action != null)
        {
            action();
        }
    }
}

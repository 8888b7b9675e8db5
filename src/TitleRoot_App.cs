/*
 * Login button handler that loads the Main_App scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleRoot_App : MonoBehaviour
{
	public void OnClickLogin()
	{
		SceneManager.LoadScene("Main_App");
	}
}

/*
 * Drives the main menu: the start button or Return loads the game scene, and the about button
 * shows an about panel while pausing the music. Escape closes that panel and resumes the music, or
 * quits the application when the panel is hidden.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MenuController : MonoBehaviour
{
  [SerializeField]
  private Button _startButton;
  [SerializeField]
  private Button _aboutButton;
  [SerializeField]
  private GameObject _aboutPart;
  [SerializeField]
  private AudioSource _backgroundAudio;


  private void Start()
  {
    _startButton.onClick.AddListener(LoadScene);
    _aboutButton.onClick.AddListener(OpenAbout);
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      // Escape is checked first, so with both keys down in one frame Return is ignored.
      if (!_aboutPart.activeSelf)
      {
        Application.Quit();
      }
      else
      {
        _aboutPart.SetActive(false);
        _backgroundAudio.Play();
      }
    }
    else if (Input.GetKeyDown(KeyCode.Return))
    {
      LoadScene();
    }
  }


  public void LoadScene()
  {
    SceneManager.LoadScene("MainScene");
  }

  public void OpenAbout()
  {
    _aboutPart.SetActive(true);
    _backgroundAudio.Pause();
  }
}

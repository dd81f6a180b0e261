/*
 * Holds the shared list of live level sections that the level controller appends to and trims.
 * Space reloads the current scene and Escape returns to the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MessController : MonoBehaviour
{

  public List<GameObject> Levels;


  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Space))
    {
      SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    else if (Input.GetKeyDown(KeyCode.Escape))
    {
      SceneManager.LoadScene("MainMenu");
    }
  }
}

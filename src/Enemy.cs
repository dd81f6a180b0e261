using UnityEngine;

public class Enemy : MonoBehaviour
{
  [SerializeField]
  private GameObject _gameOverScreen;
  [SerializeField]
  private AudioSource _deathAudio;
  [SerializeField]
  private AudioSource _backgroundAudio;


  /// <summary>
  /// Any collider entering the trigger ends the game; the other's type is never checked.
  /// </summary>
  public void OnTriggerEnter2D(Collider2D other)
  {
    _gameOverScreen.SetActive(true);
    _backgroundAudio.Stop();
    _deathAudio.Play();
  }
}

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
  /// Any collider entering the trigger is taken to be a player and ends the game for both.
  /// </summary>
  public void OnTriggerEnter2D(Collider2D other)
  {
    _gameOverScreen.SetActive(true);
    _backgroundAudio.Stop();
    _deathAudio.Play();
    other.gameObject.GetComponent<PlayerController>().CanMove = false;
  }
}

/*
 * Places the key at a random cell in the right part of its section and activates the gate object.
 * Touching the key deactivates the gate, extends the players' bounds, builds the next section and
 * removes the key.
 */
using UnityEngine;


public class Key : MonoBehaviour
{
  [SerializeField]
  private GameObject _gate;

  private void Update()
  {
    transform.Rotate(0f, 0f, 120f * Time.deltaTime);
  }
  public void Start()
  {
    int x = (int)transform.parent.position.x;
    // Integer Range excludes its max, so the key lands at x offsets 4 to 9 and y from 0 to 9.
    int xRandom = Random.Range(x + 4, x + 10);
    int yRandom = Random.Range(0, 10);
    transform.position = new Vector3(xRandom, yRandom, -1f);
    _gate.SetActive(true);
  }

  public void OnTriggerEnter2D(Collider2D other)
  {
    var playerController = other.gameObject.GetComponent<PlayerController>();
    if (playerController != null)
    {
      playerController.IncreaseLevel();
    }
    _gate.SetActive(false);
    gameObject.transform.parent.GetComponent<LevelController>().OpenGate();
    Destroy(gameObject);
  }
}

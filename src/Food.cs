/*
 * Gives each food pickup a random size and sprite when it wakes and spins it every frame. Any
 * trigger contact removes it, and a touching player also receives its value.
 */
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
  [SerializeField]
  private float _value;
  [SerializeField]
  private List<Sprite> _foodSprites;


  private void Update()
  {
    transform.Rotate(0f, 90f * Time.deltaTime, 0f);
  }


  public void Awake()
  {
    float foodScale = Random.Range(0.3f, 0.6f);
    transform.localScale = new Vector3(foodScale, foodScale, foodScale);
    // The value scales with the size, e.g. a value of 20 at scale 0.5 becomes 10.
    _value *= foodScale;

    var index = Random.Range(0, _foodSprites.Count);
    GetComponent<SpriteRenderer>().sprite = _foodSprites[index];
    // Sprites at index 4 or above override the scaled value with a fixed 10 and the smallest size.
    if (index >= 4)
    {
      _value = 10f;
      transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
    }
  }

  public void OnTriggerEnter2D(Collider2D other)
  {
    Destroy(gameObject);
    var playerController = other.gameObject.GetComponent<PlayerController>();
    if (playerController != null)
    {
      playerController.AddItem(_value);
    }
  }
}

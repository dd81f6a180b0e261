/*
 * Repeatedly drops food at random whole-number cells of the parent section, capped by a counter at
 * 20, and rerolls cells that land on the section's key.
 */
using UnityEngine;


public class FoodSpawner : MonoBehaviour
{
  [SerializeField]
  private float _spawnTime;
  [SerializeField]
  private Transform _food;


  private GameObject _key;
  public int FoodCount;


  public void Start()
  {
    InvokeRepeating("SpawnFood", _spawnTime, _spawnTime);
    _key = transform.parent.GetComponent<LevelController>().Key;
  }


  private void SpawnFood()
  {
    if (FoodCount < 20)
    {
      Transform foodTransform = Instantiate(_food);
      int x = (int)transform.parent.position.x;
      // Integer Range excludes its max, so x runs from the section's x to x+9 and y from 0 to 9.
      int xRandom = Random.Range(x, x + 10);
      int yRandom = Random.Range(0, 10);
      var limit = 0;

      // Rerolls while the cell matches the key's position, at most 20 times, or is (5, 0), which
      // has no retry cap; a null key skips rerolling altogether.
      while (_key != null && ((xRandom == _key.transform.position.x && yRandom == _key.transform.position.y && limit < 20)
        || (xRandom == 5 && yRandom == 0)))
      {
        xRandom = Random.Range(x, x + 10);
        yRandom = Random.Range(0, 10);
        limit += 1;
      }

      foodTransform.SetParent(transform.parent);
      foodTransform.position = new Vector3(xRandom, yRandom, -1f);
      FoodCount += 1;
    }
  }
}

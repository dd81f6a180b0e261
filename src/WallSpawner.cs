/*
 * Scatters 30 walls at random cells of the parent section when it starts. Integer Range excludes
 * its max, so x offsets run from 0 to 8 and y from 1 to 8.
 */
using UnityEngine;


public class WallSpawner : MonoBehaviour
{

  [SerializeField]
  private Transform _wall;

  private void Start()
  {
    for (var i = 0; i < 30; i++)
    {
      SpawnWall();
    }
  }

  private void SpawnWall()
  {
    int x = (int)transform.parent.position.x;
    Transform wall = Instantiate(_wall);
    int xRandom = Random.Range(x, x + 9);
    int yRandom = Random.Range(1, 9);

    wall.SetParent(transform.parent);
    wall.position = new Vector3(xRandom, yRandom, -1f);
  }
}

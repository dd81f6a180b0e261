/*
 * Smoothly moves the camera toward the midpoint of the two players on x over about half a second.
 * It keeps its own height and a z of -10.
 */
using UnityEngine;


public class PlayerFollow : MonoBehaviour
{

  [SerializeField]
  private GameObject _player1;
  [SerializeField]
  private GameObject _player2;

  private Vector3 _offset;
  private float _smoothTime = .5f;
  private Vector3 _velocity = Vector3.zero;


  private void Start()
  {
    _offset = Vector3.zero;
  }

  private void LateUpdate()
  {
    var x = (_player1.transform.position.x + _player2.transform.position.x) / 2;
    var y = (_player1.transform.position.y + _player2.transform.position.y) / 2;
    // When the players are more than 5 units apart horizontally, the camera tracks the leftmost
    // one instead, e.g. players at 2 and 9 give x 2 rather than 5.5.
    if (Mathf.Abs(_player1.transform.position.x - _player2.transform.position.x) > 5)
    {
      x = Mathf.Min(_player1.transform.position.x, _player2.transform.position.x);
    }
    var pos = new Vector3(x, transform.position.y, -10);
    transform.position = Vector3.SmoothDamp(transform.position, pos + _offset, ref _velocity, _smoothTime);
  }
}

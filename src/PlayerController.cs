/*
 * Moves one of two cooperating players one grid cell per key press, the first on the arrow keys
 * and the second on WASD. A move needs both players able to move, a target cell free of the
 * teammate, inside the bounds and not flagged by a wall, and every move then spends food through
 * Digest. Food picked up through AddItem fills the inventory bar, and both an empty and a full
 * inventory end the game.
 */
using UnityEngine.UI;
using UnityEngine;


public class PlayerController : MonoBehaviour
{
  [SerializeField]
  private bool _isFirstPlayer;
  [SerializeField]
  private GameObject _gameOverScreen;


  /// <summary>
  /// The bar shows inventory over limit: starting at 50 of 100 it is half full.
  /// </summary>
  private float _limit = 100f;
  private float _inventory = 50f;
  private int _levelWidth = 10;

  private int _maxX = 9;
  private int _maxY = 9;

  private bool _smthUp;
  private bool _smthDown;
  private bool _smthRight;
  private bool _smthLeft;

  private PlayerController _otherController;

  public GameObject OtherPlayer;
  public Image InventoryBar;
  public bool CanMove = true;
  enum Direction { Right, Left, Up, Down };
  Direction _comeFrom;


  public void Awake()
  {
    _otherController = OtherPlayer.GetComponent<PlayerController>();
  }

  public void Update()
  {
    var teammatePosition = OtherPlayer.transform.position;

    // Checking the teammate too freezes both players once either one has reached game over.
    if (CanMove && _otherController.CanMove)
    {
      if (_isFirstPlayer)
      {
        if (Input.GetKeyDown(KeyCode.RightArrow) && !_smthRight && (teammatePosition != transform.position + new Vector3(1f, 0)) && transform.position.x < _maxX)
        {
          _comeFrom = Direction.Left;
          transform.position += new Vector3(1f, 0);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) && !_smthLeft && (teammatePosition != transform.position - new Vector3(1f, 0)) && transform.position.x > 0)
        {
          _comeFrom = Direction.Right;
          transform.position -= new Vector3(1f, 0);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow) && !_smthUp && (teammatePosition != transform.position + new Vector3(0, 1f)) && transform.position.y < _maxY)
        {
          _comeFrom = Direction.Down;
          transform.position += new Vector3(0, 1f);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) && !_smthDown && (teammatePosition != transform.position - new Vector3(0, 1f)) && transform.position.y > 0)
        {
          _comeFrom = Direction.Up;
          transform.position -= new Vector3(0, 1f);
          Digest();
        }
      }
      else
      {
        if (Input.GetKeyDown(KeyCode.D) && (teammatePosition != transform.position + new Vector3(1f, 0)) && transform.position.x < _maxX && !_smthRight)
        {
          _comeFrom = Direction.Left;
          transform.position += new Vector3(1f, 0);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.A) && (teammatePosition != transform.position - new Vector3(1f, 0)) && transform.position.x > 0 && !_smthLeft)
        {
          _comeFrom = Direction.Right;
          transform.position -= new Vector3(1f, 0);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.W) && (teammatePosition != transform.position + new Vector3(0, 1f)) && transform.position.y < _maxY && !_smthUp)
        {
          _comeFrom = Direction.Down;
          transform.position += new Vector3(0, 1f);
          Digest();
        }
        else if (Input.GetKeyDown(KeyCode.S) && (teammatePosition != transform.position - new Vector3(0, 1f)))
        {
          if (transform.position.y > 0 && !_smthDown)
          {
            _comeFrom = Direction.Up;
            transform.position -= new Vector3(0, 1f);
            Digest();
          }
        }
      }
    }
  }

  public void AddItem(float value)
  {
    _inventory += value;
    InventoryBar.fillAmount = _inventory / _limit;
    // For example 95 plus 10 gives 105, which meets the limit of 100 and ends the game.
    if (_inventory >= _limit)
    {
      _gameOverScreen.SetActive(true);
      CanMove = false;
    }
  }

  /// <summary>
  /// Each call spends 2, but the check comes before spending, so from 2 a move drops to 0 and the
  /// following move still happens before the game ends.
  /// </summary>
  public void Digest()
  {
    if (_inventory > 0)
    {
      _inventory -= 2f;
      InventoryBar.fillAmount = _inventory / _limit;
      // Wall flags are cleared after every successful move, so a wall's block only holds until the
      // player next moves.
      _smthLeft = false;
      _smthDown = false;
      _smthUp = false;
      _smthRight = false;
    }
    else
    {
      _gameOverScreen.SetActive(true);
      CanMove = false;
    }
  }

  public void IncreaseLevel()
  {

    // Both players share the bounds, so reaching one key lifts the right edge for both, e.g. from
    // 9 to 19.
    _maxX += _levelWidth;
    _otherController._maxX += _levelWidth;
  }


  public void OnTriggerEnter2D(Collider2D other)
  {
    if (other.gameObject.tag == "Wall")
    {
      other.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
      float x = other.transform.position.x;
      // A wall at or to the right of the player's x blocks rightward moves, otherwise leftward
      // ones. The wall's first child sprite is made opaque white as a cue.
      if (x - transform.position.x >= 0)
        _smthRight = true;
      else
        _smthLeft = true;
    }
  }


  public void OnTriggerExit2D(Collider2D other)
  {
    if (other.gameObject.tag == "Wall")
    {
      // Zero alpha hides the cue again when the player leaves the wall.
      other.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
    }
  }
}

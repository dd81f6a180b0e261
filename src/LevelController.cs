using UnityEngine;


public class LevelController : MonoBehaviour
{

  [SerializeField]
  private Transform _levelPrefab;
  public GameObject Key;


  private MessController _messController;


  public void Awake()
  {
    _messController = GameObject.FindGameObjectWithTag("MessController").GetComponent<MessController>();
  }


  /// <summary>
  /// Appends the next section 10 units right of this one and keeps at most two entries in Levels,
  /// destroying the oldest section.
  /// </summary>
  public void OpenGate()
  {
    var level = Instantiate(_levelPrefab);
    level.position = new Vector3(transform.position.x + 10f, transform.position.y);
    _messController.Levels.Add(level.gameObject);
    if (_messController.Levels.Count > 2)
    {
      Destroy(_messController.Levels[0]);
      _messController.Levels.RemoveAt(0);
    }

  }
}

// The start: builds the scenes as the editor would hold them, runs a frame a typed line, prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The static fields hold what the scene builders in Register made, so View and the tests can reach
/// them after Engine.Load. Each load overwrites only the fields its own scene sets, and both scenes
/// set Music.
/// </summary>
public static class Program
{
  public static Button StartButton, AboutButton;
  public static GameObject About, GameOver;
  public static AudioSource Music, Death;
  public static PlayerController Player1, Player2;
  public static Transform Camera;

  public static void Main()
  {
    Register();
    Engine.Load("MainMenu");
    Console.WriteLine("1 and 2 players, # wall, * lit wall, o food, k key, | gate, E enemy");
    // The loop stops once Engine.Quit is set, as Application.Quit does, or when input runs out and
    // ReadLine gives null.
    for (string line; !Engine.Quit && (line = Console.ReadLine()) != null;)
    {
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      var keys = new List<KeyCode>();
      Button click = null;
      if (words.Length == 2 && words[0] == "click")
      {
        // After MainScene loads, the menu buttons still sit in the static fields, so the scene
        // check is what keeps them from being clicked there.
        click = Engine.Scene != "MainMenu" ? null : words[1] == "Start" ? StartButton : words[1] == "About" ? AboutButton : null;
        if (click == null)
          Console.WriteLine($"No button {words[1]} here.");
      }
      else
        foreach (var word in words)
          if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
            keys.Add(key);
          else
            Console.WriteLine($"No key {word}.");
      Engine.Frame(0.5f, keys, click);
      Console.WriteLine(View());
    }
  }

  public static void Register()
  {
    // Each builder runs inside Engine.Load after the object list is emptied. Awake and Start go
    // out only after the builder returns, so fields filled by Set are in place before any
    // behaviour starts.
    Engine.Scenes["MainMenu"] = () =>
    {
      About = new GameObject();
      About.SetActive(false);
      Music = new GameObject().Add<AudioSource>();
      Music.Play();
      StartButton = new GameObject().Add<Button>();
      AboutButton = new GameObject().Add<Button>();
      Set(new GameObject().Add<MenuController>(), ("_startButton", StartButton), ("_aboutButton", AboutButton),
        ("_aboutPart", About), ("_backgroundAudio", Music));
    };
    Engine.Scenes["MainScene"] = () =>
    {
      var mess = At(0, 0).Add<MessController>();
      mess.gameObject.tag = "MessController";
      var food = At(0, 0);
      Set(food.Add<Food>(), ("_value", 20f), ("_foodSprites", Enumerable.Range(0, 6).Select(i => new Sprite()).ToList()));
      food.Add<SpriteRenderer>();
      food.Add<Collider2D>();
      var wall = At(0, 0);
      wall.tag = "Wall";
      wall.Add<SpriteRenderer>();
      // With size 2 against a player's 1, the reach is 1.5, so a wall touches a player in any of
      // the eight cells around it, diagonals included.
      wall.Add<Collider2D>().size = 2f;
      // The wall's first child is its light and starts transparent. Glyph shows the wall as lit
      // once this alpha is above zero.
      At(0, 0, wall).Add<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
      // Prefab takes the templates out of the object list, so they never update, collide or show,
      // and serve only as sources to copy.
      Engine.Prefab(food);
      Engine.Prefab(wall);
      // Twin section prefabs name each other as the next: a prefab naming itself would get its own copy.
      var sections = new[] { Section(food, wall), Section(food, wall) };
      Set(sections[0], ("_levelPrefab", sections[1].transform));
      Set(sections[1], ("_levelPrefab", sections[0].transform));
      // Only a copy of the first section enters the scene. Its _levelPrefab names sections[1],
      // which lies outside the copied tree, so the copy keeps pointing at that template.
      mess.Levels = new List<GameObject> { UnityEngine.Object.Instantiate(sections[0].transform).gameObject };
      GameOver = At(0, 0);
      GameOver.SetActive(false);
      Music = At(0, 0).Add<AudioSource>();
      Music.Play();
      Death = At(0, 0).Add<AudioSource>();
      Player1 = Player(5f, true);
      Player2 = Player(4f, false);
      Player1.OtherPlayer = Player2.gameObject;
      Player2.OtherPlayer = Player1.gameObject;
      var enemy = At(0, 9);
      enemy.Add<Collider2D>();
      Set(enemy.Add<Enemy>(), ("_gameOverScreen", GameOver), ("_deathAudio", Death), ("_backgroundAudio", Music));
      Camera = At(4.5f, 0f).transform;
      Set(Camera.gameObject.Add<PlayerFollow>(), ("_player1", Player1.gameObject), ("_player2", Player2.gameObject));
    };
  }

  private static GameObject At(float x, float y, GameObject parent = null)
  {
    var g = new GameObject();
    g.transform.position = new Vector3(x, y);
    g.transform.SetParent(parent?.transform);
    return g;
  }

  /// <summary>
  /// Sets private fields, as the inspector does.
  /// </summary>
  private static void Set<T>(T component, params (string name, object value)[] fields)
  {
    // GetField finds only non-public instance fields declared on T itself, so a wrong name gives
    // null and the SetValue call throws NullReferenceException.
    foreach (var (name, value) in fields)
      typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
  }

  /// <summary>
  /// A section prefab: its spawners, its key, and its gate at the right edge.
  /// </summary>
  private static LevelController Section(GameObject food, GameObject wall)
  {
    var section = At(0, 0);
    var gate = At(10, 0, section);
    gate.tag = "Gate";
    Set(At(0, 0, section).Add<FoodSpawner>(), ("_spawnTime", 1f), ("_food", food.transform));
    Set(At(0, 0, section).Add<WallSpawner>(), ("_wall", wall.transform));
    var key = At(0, 0, section);
    key.Add<Collider2D>();
    Set(key.Add<Key>(), ("_gate", gate));
    var level = section.Add<LevelController>();
    level.Key = key;
    Engine.Prefab(section);
    return level;
  }

  private static PlayerController Player(float x, bool first)
  {
    var g = At(x, 0f);
    var player = g.Add<PlayerController>();
    Set(player, ("_isFirstPlayer", first), ("_gameOverScreen", GameOver));
    // The bar's object has no parent and no glyph, so it stays in the scene unseen. The bar starts
    // half full.
    player.InventoryBar = new GameObject().Add<Image>();
    player.InventoryBar.fillAmount = 0.5f;
    g.Add<SpriteRenderer>();
    g.Add<Collider2D>();
    g.Add<Rigidbody2D>();
    return player;
  }

  private static string View()
  {
    if (Engine.Scene == "MainMenu")
      return $"MainMenu | about panel {Shown(About)} | music {On(Music)}";
    // The glyph order decides what lands on top: a player on food shows its number, and where both
    // players share a cell it shows 1.
    var cells = Engine.Objects.Where(g => g.activeSelf).Select(g => (g.transform.position, glyph: Glyph(g)))
      .Where(c => c.glyph != ' ').OrderBy(c => "#*o|kE21".IndexOf(c.glyph)).ToList();
    // The width is the largest x plus one, so the grid widens as sections are added. Positions are
    // cut to whole cells, so x 4.7 lands in column 4.
    var rows = Enumerable.Range(0, 10).Select(y => new string('.', (int)cells.Max(c => c.position.x) + 1).ToCharArray()).ToArray();
    foreach (var (p, glyph) in cells)
      for (var y = 0; y < 10; y++)
        if (y == (int)p.y || glyph == '|')
          rows[y][(int)p.x] = glyph;
    return $"MainScene\n{string.Join("\n", Enumerable.Range(0, 10).Reverse().Select(y => $"{y} {new string(rows[y])}"))}\n"
      + $"bars {Player1.InventoryBar.fillAmount:0.00} {Player2.InventoryBar.fillAmount:0.00} | game over {Shown(GameOver)}"
      + $" | music {On(Music)} | death sound {On(Death)} | camera x {Camera.position.x:0.00}";
  }

  private static char Glyph(GameObject g) =>
    g.GetComponent<PlayerController>() is PlayerController p ? (p == Player1 ? '1' : '2')
    : g.tag == "Wall" ? (g.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a > 0f ? '*' : '#')
    : g.GetComponent<Food>() != null ? 'o'
    : g.GetComponent<Key>() != null ? 'k'
    : g.tag == "Gate" ? '|'
    : g.GetComponent<Enemy>() != null ? 'E' : ' ';

  private static string Shown(GameObject g) => g.activeSelf ? "shown" : "hidden";
  private static string On(AudioSource a) => a.isPlaying ? "on" : "off";
}

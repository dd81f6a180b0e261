/*
 * xUnit tests that build scenes through Program.Register and Engine.Load, step them in half-second
 * frames with chosen keys or a button click, and check positions, bars, flags and audio. They read
 * Program's static fields, Engine.Objects and private fields fetched by reflection. Engine and
 * Program keep static state that each load replaces, so the assembly attribute turns off parallel
 * runs to keep tests from loading scenes under each other. Most tests start from Plain so that
 * moves can be traced cell by cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
  private static PlayerController P1 => Program.Player1;
  private static PlayerController P2 => Program.Player2;

  private static void Load(string scene)
  {
    Program.Register();
    Engine.Load(scene);
  }

  private static void Frame(params KeyCode[] keys) => Engine.Frame(0.5f, keys);

  private static void Frames(int count)
  {
    for (var i = 0; i < count; i++)
      Frame();
  }

  /// <summary>
  /// Every GameObject joins Engine.Objects when made, children included, so this finds nested
  /// parts. Prefab templates have been taken out and are not counted.
  /// </summary>
  private static List<T> All<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
  private static string Cell(Component c) => $"{c.transform.position.x},{c.transform.position.y}";
  private static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
  private static void Put(Component c, float x, float y) => c.transform.position = new Vector3(x, y);
  private static Transform FoodPrefab() => (Transform)Field(All<FoodSpawner>()[0], "_food");

  /// <summary>
  /// MainScene with no food to come, the key at (9, 5) and all walls but the first, which moves to (x, y).
  /// </summary>
  private static List<GameObject> Plain(float x = -5f, float y = 0f)
  {
    Load("MainScene");
    var walls = Engine.Objects.Where(g => g.tag == "Wall").ToList();
    // Taking the other walls out of Engine.Objects stops their updates, touches and drawing
    // without Destroy. At the default (-5, 0), the kept wall is out of every player's reach.
    Engine.Objects.RemoveAll(g => g.tag == "Wall" && g != walls[0]);
    Put(walls[0].transform, x, y);
    All<FoodSpawner>()[0].FoodCount = 20;
    Put(All<Key>()[0], 9f, 5f);
    return walls;
  }

  [Fact]
  public void StartButtonOrReturnLoadsTheGame()
  {
    Load("MainMenu");
    Engine.Frame(0.5f, new KeyCode[0], Program.StartButton);
    Assert.Equal("MainScene", Engine.Scene);
    Load("MainMenu");
    Frame(KeyCode.Return);
    Assert.Equal("MainScene", Engine.Scene);
  }

  [Fact]
  public void AboutPausesTheMusicEscapeClosesItThenQuits()
  {
    Load("MainMenu");
    Engine.Frame(0.5f, new KeyCode[0], Program.AboutButton);
    Assert.True(Program.About.activeSelf);
    Assert.False(Program.Music.isPlaying);
    Frame(KeyCode.Escape);
    Assert.False(Program.About.activeSelf);
    Assert.True(Program.Music.isPlaying);
    Assert.False(Engine.Quit);
    Frame(KeyCode.Escape);
    Assert.True(Engine.Quit);
  }

  [Fact]
  public void PlayersWalkAndEachStepCostsTwo()
  {
    Plain();
    // Arrows move P1 and W, A, S, D move P2, so P1 goes from 5,0 to 6,1 and P2 from 4,0 to 3,1.
    // Two steps of 2 each take both bars from 50 to 46 of 100.
    Frame(KeyCode.RightArrow, KeyCode.A);
    Frame(KeyCode.UpArrow, KeyCode.W);
    Assert.Equal("6,1", Cell(P1));
    Assert.Equal("3,1", Cell(P2));
    Assert.Equal(0.46f, P1.InventoryBar.fillAmount, 4);
    Assert.Equal(0.46f, P2.InventoryBar.fillAmount, 4);
  }

  [Fact]
  public void AStepAtZeroStillMovesButStopsBothPlayers()
  {
    Plain();
    P1.AddItem(-50f);
    Frame(KeyCode.RightArrow);
    Assert.Equal("6,0", Cell(P1));
    Assert.True(Program.GameOver.activeSelf);
    Frame(KeyCode.LeftArrow, KeyCode.A);
    Assert.Equal("6,0", Cell(P1));
    Assert.Equal("4,0", Cell(P2));
  }

  [Fact]
  public void NoStepOntoTheTeammateOrPastTheBounds()
  {
    Plain();
    Frame(KeyCode.LeftArrow, KeyCode.D);
    Frame(KeyCode.DownArrow, KeyCode.S);
    Assert.Equal("5,0", Cell(P1));
    Assert.Equal("4,0", Cell(P2));
    Put(P1, 9f, 9f);
    Put(P2, 0f, 0f);
    Frame(KeyCode.RightArrow, KeyCode.A);
    Frame(KeyCode.UpArrow, KeyCode.S);
    Assert.Equal("9,9", Cell(P1));
    Assert.Equal("0,0", Cell(P2));
  }

  [Fact]
  public void EatingAddsTheFoodsValueAndAFullPlayerEndsTheGame()
  {
    Plain();
    var food = Object.Instantiate(FoodPrefab());
    Put(food, 6f, 0f);
    // 48 brings P1 to 98 and the step costs 2, leaving 96, so the expected bar is 96 plus the
    // food's value, over 100.
    P1.AddItem(48f);
    Frame(KeyCode.RightArrow);
    Assert.True(food.gameObject == null);
    Assert.Equal((96f + (float)Field(food.GetComponent<Food>(), "_value")) / 100f, P1.InventoryBar.fillAmount, 4);
    Assert.True(Program.GameOver.activeSelf);
  }

  [Fact]
  public void FoodFromSpriteFourUpIsWorthTen()
  {
    Load("MainScene");
    var sprites = (List<Sprite>)Field(FoodPrefab().GetComponent<Food>(), "_foodSprites");
    for (var i = 0; i < 40; i++)
    {
      var food = Object.Instantiate(FoodPrefab());
      var worth = sprites.IndexOf(food.GetComponent<SpriteRenderer>().sprite) >= 4 ? 10f : 20f * food.localScale.x;
      Assert.Equal(worth, (float)Field(food.GetComponent<Food>(), "_value"), 4);
    }
  }

  [Fact]
  public void FoodAppearsEverySpawnTimeUpToTwentyOffTheKeyAndSpinsWhileTheKeyTurns()
  {
    Load("MainScene");
    // The players stand far beyond the 0 to 9 board where food appears, so none is eaten and the
    // counts stay exact.
    Put(P1, 30f, 0f);
    Put(P2, 40f, 0f);
    // With half-second frames, the first food comes after two frames and the second two frames
    // after that.
    Frame();
    Assert.Empty(All<Food>());
    Frame();
    var food = Assert.Single(All<Food>());
    Assert.True(food.transform.position is { x: >= 0f and <= 9f, y: >= 0f and <= 9f });
    Frames(2);
    Assert.Equal(2, All<Food>().Count);
    Assert.Equal(90f, food.transform.angles.y);
    Assert.Equal(240f, All<Key>()[0].transform.angles.z);
    Frames(50);
    var key = All<Key>()[0].transform.position;
    // 54 frames make 27 seconds, yet the count stops at 20.
    Assert.Equal(20, All<Food>().Count);
    Assert.DoesNotContain(All<Food>(), f => f.transform.position.x == key.x && f.transform.position.y == key.y);
  }

  [Fact]
  public void ATouchedWallLightsAndBlocksTheStepTowardsItUntilLeft()
  {
    var walls = Plain(7f, 1f);
    Assert.Equal(30, walls.Count);
    Assert.All(walls.Skip(1), w => Assert.True(w.transform.position is { x: <= 8f, y: >= 1f and <= 8f }));
    var light = walls[0].transform.GetChild(0).GetComponent<SpriteRenderer>();
    // At 6,0, P1 is one column and one row from the wall at 7,1, within reach, so the light comes
    // on and the next step right is refused. Going up to 6,1 and left to 5,1 leaves two columns
    // between them, which ends the touch.
    Frame(KeyCode.RightArrow);
    Assert.Equal(1f, light.color.a);
    Frame(KeyCode.RightArrow);
    Assert.Equal("6,0", Cell(P1));
    Frame(KeyCode.UpArrow);
    Frame(KeyCode.LeftArrow);
    Assert.Equal("5,1", Cell(P1));
    Assert.Equal(0f, light.color.a);
  }

  [Fact]
  public void AWallAtTheSameXBlocksRightOneLeftBlocksLeftAndAnyStepClears()
  {
    var wall = Plain(5f, 1f)[0];
    Put(P2, 0f, 5f);
    // The wall at 5,1 already touches P1 at 5,0, and this empty frame records the touch before any
    // move.
    Frame();
    Frame(KeyCode.RightArrow);
    Assert.Equal("5,0", Cell(P1));
    Frame(KeyCode.LeftArrow);
    Assert.Equal("4,0", Cell(P1));
    Frame(KeyCode.RightArrow);
    Assert.Equal("5,0", Cell(P1));
    // Moved to 3,1, the wall is two columns from P1. One step left brings it in reach, and the
    // second step left is refused.
    Put(wall.transform, 3f, 1f);
    Frame();
    Frame(KeyCode.LeftArrow);
    Frame(KeyCode.LeftArrow);
    Assert.Equal("4,0", Cell(P1));
  }

  [Fact]
  public void TheKeyHidesTheGateWidensBothAndAddsTheNextSection()
  {
    Plain();
    var key = All<Key>()[0];
    var gate = (GameObject)Field(key, "_gate");
    Put(key.transform, 4f, 1f);
    Frame(KeyCode.W);
    Assert.False(gate.activeSelf);
    var levels = All<MessController>()[0].Levels;
    Assert.Equal(10f, levels[1].transform.position.x);
    var next = levels[1].GetComponent<LevelController>().Key;
    Assert.InRange(next.transform.position.x, 10f, 19f);
    Assert.True(((GameObject)Field(next.GetComponent<Key>(), "_gate")).activeSelf);
    Put(P1, 9f, 0f);
    Frame(KeyCode.RightArrow);
    Assert.Equal("10,0", Cell(P1));
  }

  [Fact]
  public void AnyColliderRemovesFoodAndOpensTheGateWithoutWideningAndLevelsKeepsTwo()
  {
    Plain();
    var bare = new GameObject();
    bare.Add<Collider2D>();
    bare.Add<Rigidbody2D>();
    Put(bare.transform, 9f, 5f);
    Put(Object.Instantiate(FoodPrefab()), 9f, 5f);
    Frame();
    Assert.Empty(All<Food>());
    var levels = All<MessController>()[0].Levels;
    // Placing the bare body on the second section's key opens that gate as well, yet P1 still
    // cannot pass x 9, and the list keeps two sections, at 10 and 20.
    bare.transform.position = levels[1].GetComponent<LevelController>().Key.transform.position;
    Put(P1, 9f, 0f);
    Frame(KeyCode.RightArrow);
    Assert.Equal("9,0", Cell(P1));
    Assert.Equal(new[] { 10f, 20f }, levels.Select(l => l.transform.position.x));
  }

  [Fact]
  public void TouchingTheEnemyEndsTheGameWithTheDeathSound()
  {
    Plain();
    // W takes P2 from 0,8 onto the enemy's cell 0,9, and after game over S no longer moves it.
    Put(P2, 0f, 8f);
    Frame(KeyCode.W);
    Assert.True(Program.GameOver.activeSelf);
    Assert.False(Program.Music.isPlaying);
    Assert.True(Program.Death.isPlaying);
    Frame(KeyCode.S);
    Assert.Equal("0,9", Cell(P2));
  }

  [Fact]
  public void TheCameraEasesToTheMidpointOrTheLeftPlayer()
  {
    Plain();
    Frame(KeyCode.RightArrow);
    Assert.InRange(Program.Camera.position.x, 4.6f, 4.99f);
    Put(P2, 0f, 0f);
    Put(P1, 9f, 0f);
    // With the players nine apart, the camera settles on P2 at 0 rather than on the midpoint 4.5.
    Frames(10);
    Assert.Equal(0f, Program.Camera.position.x, 2);
  }

  [Fact]
  public void SpaceRestartsTheGameAndEscapeGoesToTheMenu()
  {
    Plain();
    Frame(KeyCode.RightArrow);
    // Space reloads MainScene, and Program.Player1 then names the fresh player at 5,0 with a
    // half-full bar.
    Frame(KeyCode.Space);
    Assert.Equal("MainScene", Engine.Scene);
    Assert.Equal("5,0", Cell(P1));
    Assert.Equal(0.5f, P1.InventoryBar.fillAmount);
    Frame(KeyCode.Escape);
    Assert.Equal("MainMenu", Engine.Scene);
  }
}

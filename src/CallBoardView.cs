/*
 * Shows every ball number of the current mode in a grid with one VerticalLayoutGroup per column,
 * styling each number as normal, called or highlighted. UpdateLayout rebuilds the grid from
 * scratch. It runs from Start, on every NewGame event, and on the first CurrentBall change if it
 * has not run yet. When the current ball advances, every ball between the last and new index is
 * marked as called and the newest is highlighted. Styling goes through virtual methods so a
 * subclass can swap the fonts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CallBoardView : MonoBehaviour
{
  public GameObject logo;
  public Image boardImage;
  Vector3 baseLogoPosition;
  Vector3 baseLogoScale;
    
  public VerticalLayoutGroup[] GridColumn;
  /// <summary>
  /// Maps each ball number to its text object. UpdateLayout replaces it on every rebuild, and
  /// CurrentBallChanged looks numbers up in it.
  /// </summary>
  private Dictionary<int, GameObject> numbers;

  /// <summary>
  /// Set to true by UpdateLayout. CurrentBallChanged checks it so that a ball change never reaches
  /// an empty dictionary.
  /// </summary>
  private bool updateLayoutCalled;

  public virtual void Start()
  {
    if (logo != null) {
        baseLogoPosition = logo.transform.localPosition;
        baseLogoScale = logo.transform.localScale;
    }
    updateLayoutCalled = false;

    GameController.KV().AddValueObserver<int>(GameData.KV.CurrentBall, new KVObserver<int>(CurrentBallChanged), false);
    GameController.KV().AddEventObserver(GameData.Event.NewGame, new EventObserver(NewGameEvent));
    UpdateLayout();
  }

  public void SetSprites(string key)
  {
    StageData stage = GameController.CurrentStage();
    Singleton<BingoPop>.Instance.userController.stages.SetSpriteOfStageImage("Assets/Bundles/Auto/Sprites/Stages/Themes/" + key + "/roundStats.png", key, stage.modeKey, boardImage, null);
    if (logo != null) {
        logo.GetComponent<BPDynamicImage> ().SetBaseSprite ("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + key + "Bubble.png");
    }
  }

  private void OnDestroy()
  {
    if (Singleton<BingoPop>.Instance != null) {
      GameController.KV().RemoveValueObserver<int>(GameData.KV.CurrentBall, new KVObserver<int>(CurrentBallChanged));
      GameController.KV().RemoveEventObserver(GameData.Event.NewGame, new EventObserver(NewGameEvent));
    }
  }

  private void UpdateLayout()
  {
    updateLayoutCalled = true;

    // Clears tracked numbers, then any other children of the columns. Unity's Destroy is deferred
    // to the end of the frame, so childCount stays stable while the index loop runs.
    if (numbers != null)
    {
      foreach (GameObject o in numbers.Values)
      {
        Destroy(o);
      }

      numbers.Clear();
    }

    for (int i = 0; i < GridColumn.Length; i ++)
    {
      for( int j = 0; j < GridColumn[i].transform.childCount; j ++ )
      {
        Destroy(GridColumn[i].transform.GetChild(j).gameObject);
      }
    }

    StageData stage = GameController.CurrentStage();
    ModeData mode = stage.Mode();

    if (logo != null) {
        logo.transform.localPosition = baseLogoPosition + stage.style.callBoard.logoOffset;
        logo.transform.localScale = Vector3.Scale(baseLogoScale, stage.style.callBoard.logoScale);
    }

    numbers = new Dictionary<int, GameObject>();
    int max_column_height = 0;
    for (int column_index = 0; column_index < mode.numberOfColumns; column_index ++)
    {
      max_column_height = Mathf.Max(max_column_height, mode.NumberOfBallsForColumn(column_index));
    }
    int label_index = 1;
    for (int column_index = 0; column_index < mode.numberOfColumns; column_index ++)
    {
      // Each column starts at column_index * columnStartBallOffset + 1. For example, with an
      // offset of 15, column 2 starts at 31, and it holds NumberOfBallsForColumn numbers from
      // there.
      label_index = column_index * mode.columnStartBallOffset + 1;
      for (int row_index = 0; row_index < mode.NumberOfBallsForColumn(column_index); row_index ++)
      {
        numbers[label_index] = CreateNumber(label_index, stage, column_index);
        ++label_index;
      }
    }
  }

  private GameObject CreateNumber(int number, StageData stage, int column)
  {
    GameObject newNumberObj = new GameObject(string.Format("_number{0}", number), typeof(RectTransform));
    
    BPText newNumber = newNumberObj.AddComponent<BPText>();
    newNumber.SetText(string.Format("{0}", number));
    newNumber.SetAlignment(TextAnchor.MiddleCenter);

    // Numbers already called keep their called style when the grid is rebuilt mid-game.
    if( Singleton<BingoPop>.Instance.gameController.data.NumberCalled(number) )
    {
      FontSpecifierCalled(stage).ApplyToObjectUgui(newNumberObj);
    }
    else
    {
      FontSpecifierNormal(stage).ApplyToObjectUgui(newNumberObj);
    }

    Text text = newNumber.GetTextComponent();
    // Overflow keeps the text from being clipped or wrapped by the layout cell.
    text.verticalOverflow = VerticalWrapMode.Overflow;
    text.horizontalOverflow = HorizontalWrapMode.Overflow;


    // Passing false keeps the new object's local values, so the layout group positions it.
    newNumberObj.transform.SetParent(GridColumn[column].transform, false);

    return newNumberObj;
  }

  protected virtual Vector3 NumberOffset(StageData stage)
  {
    return stage.style.callBoard.NumberOffset(stage.Mode().numberOfColumns);
  }

  protected virtual float ColumnSpacing(StageData stage)
  {
    return stage.style.callBoard.ColumnSpacing();
  }

  protected virtual FontSpecifier FontSpecifierNormal(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierNormal;
  }

  protected virtual FontSpecifier FontSpecifierCalled(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierCalled;
  }

  protected virtual FontSpecifier FontSpecifierHighlighted(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierHighlighted;
  }
  
  public void CurrentBallChanged(object sender, object key, int index, int lastIndex)
  {
    if( !updateLayoutCalled )
    {
      UpdateLayout();
    }

    // A negative index means no ball has been called yet. The layout has still been ensured above.
    if (index < 0) { return; }

    StageData stage = GameController.CurrentStage();

    // Starting at max(0, lastIndex) downgrades the previously highlighted ball and any skipped
    // balls to called. For example, lastIndex 4 and index 7 mark balls 4, 5 and 6 as called and
    // highlight 7. Each ball's number must be a key in numbers, or the lookup throws.
    for (int i = Mathf.Max(0, lastIndex); i < index; i ++)
    {
      BallData ball = Singleton<BingoPop>.Instance.gameController.data.GetBallData(i);
      FontSpecifierCalled(stage).ApplyToObjectUgui(numbers[ball.number]);
    }

    BallData newBall = Singleton<BingoPop>.Instance.gameController.data.GetBallData(index);
    FontSpecifierHighlighted(stage).ApplyToObjectUgui(numbers[newBall.number]);

  }

  public void NewGameEvent(object sender, object key)
  {
    UpdateLayout();
  }
}

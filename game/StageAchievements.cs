/*
 * Holds stage challenge state for three difficulty rows in static arrays indexed [difficulty,
 * stage]. Load allocates every array at difCount by GameData.stagesLength, copies the three totals
 * tables into their rows and resets counters. It marks only stage 0 as completed, then derives a
 * progress fraction, a description text and a new flag for each cell. TotalCompleted runs Load on
 * first use, and Load sets isLoaded only after every array is filled.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StageAchievements
  :
  MonoBehaviour
{
  /// <summary>
  /// Goal count per stage for difficulty row 0, indexed by stage; entries copied into totals by
  /// Load.
  /// </summary>
  [System.NonSerialized]
  public static int[] beginnerTotals = new int[]{
    0,
    1,
    10,
    1,
    6,
    1,
    3,
    1,
    1
  };
  [System.NonSerialized]
  public static int[] advanceTotals = new int[]{
    0,
    1,
    10,
    1,
    6,
    1,
    3,
    1,
    1
  };
  [System.NonSerialized]
  public static int[] godTotals = new int[]{
    0,
    1,
    1,
    1,
    1,
    1,
    1,
    1,
    1
  };
  /// <summary>
  /// For an open challenge with a positive total, the fraction counter / total; otherwise 1.
  /// </summary>
  [System.NonSerialized]
  public static float[,] values;
  [System.NonSerialized]
  public static string[,] descriptions;
  /// <summary>
  /// True where a cell's completion differs from prevCompletedTasks1.
  /// </summary>
  [System.NonSerialized]
  public static bool[,] isNews;
  [System.NonSerialized]
  public static bool[] isAllCompleted = new bool[3];
  /// <summary>
  /// Snapshot that Load compares against completedTasks; Load sets only stage 0 of each row to
  /// true.
  /// </summary>
  [System.NonSerialized]
  public static bool[,] prevCompletedTasks1;
  [System.NonSerialized]
  public static bool[,] prevCompletedTasks2;
  [System.NonSerialized]
  public static bool[,] completedTasks;
  [System.NonSerialized]
  public static int[,] counters;
  [System.NonSerialized]
  public static int[,] totals;
  [System.NonSerialized]
  public static string[,] uniqueCounters;
  /// <summary>
  /// Number of difficulty rows; sizes the first dimension of every 2D array.
  /// </summary>
  [System.NonSerialized]
  public static int difCount = 3;
  [System.NonSerialized]
  public static string[] difKeys = new string[]{
    "0",
    string.Empty,
    "2"
  };
  [System.NonSerialized]
  public static bool[] isComplete = new bool[3];
  [System.NonSerialized]
  public static bool isLoaded;

  public static void Load()
  {
    // Every call allocates fresh arrays, so references taken before a reload keep pointing at the
    // old data.
    counters = (int[,])Array.CreateInstance(typeof(int), new int[]{difCount, GameData.stagesLength});
    completedTasks = (bool[,])Array.CreateInstance(typeof(bool), new int[]{difCount, GameData.stagesLength});
    uniqueCounters = (string[,])Array.CreateInstance(typeof(string), new int[]{difCount, GameData.stagesLength});
    prevCompletedTasks1 = (bool[,])Array.CreateInstance(typeof(bool), new int[]{difCount, GameData.stagesLength});
    prevCompletedTasks2 = (bool[,])Array.CreateInstance(typeof(bool), new int[]{difCount, GameData.stagesLength});
    values = (float[,])Array.CreateInstance(typeof(float), new int[]{difCount, GameData.stagesLength});
    descriptions = (string[,])Array.CreateInstance(typeof(string), new int[]{difCount, GameData.stagesLength});
    isNews = (bool[,])Array.CreateInstance(typeof(bool), new int[]{difCount, GameData.stagesLength});
    totals = (int[,])Array.CreateInstance(typeof(int), new int[]{difCount, GameData.stagesLength});
    // The array returned by each call is stored back into totals; row 1 takes advanceTotals and
    // row 2 takes godTotals.
    totals = ToolsX.SetMultiArrayRow(totals, 0, beginnerTotals);
    totals = ToolsX.SetMultiArrayRow(totals, 1, advanceTotals);
    totals = ToolsX.SetMultiArrayRow(totals, 2, godTotals);
    for (int i = 0; i < difCount; i++){
      for (int j = 0; j < completedTasks.GetLength(1); j++){
        counters[i, j] = 0;
        // Only stage 0 starts completed, so it gets value 1 and an empty description.
        completedTasks[i, j] = j == 0;
      }
      string[] strs = new string[]{
        " ",
        " ",
        " ",
        " ",
        " ",
        " ",
        " ",
        " ",
        " "
      };
      // Each row's unique counters start as nine single-space strings.
      uniqueCounters = ToolsX.SetMultiArrayRow(uniqueCounters, i, strs);
      // Stage 0 is also true in both snapshots, so it matches completedTasks and is not flagged as
      // new.
      prevCompletedTasks1[i, 0] = true;
      prevCompletedTasks2[i, 0] = true;
      isAllCompleted[i] = false;
      for (int k = 0; k < GameData.stagesLength; k++){
        if (!completedTasks[i, k])
          isAllCompleted[i] = false;
        // The positive-total guard prevents a division by zero. For example, counter 0 and total
        // 10 give 0, while a completed stage or a total of 0 gives 1.
        if (totals[i, k] > 0 && !completedTasks[i, k])
        {
          float p = counters[i, k];
          float q = totals[i, k];
          values[i, k] = p / q;
        }
        else
          values[i, k] = 1;
        if (!completedTasks[i, k])
        {
          // Row 2 uses one text key for every stage, and the other rows use a per-stage key. In
          // both cases <N> becomes the total, so counter 0 and total 6 read "0 / 6", a blank line,
          // then the text.
          if (i == 2)
            descriptions[i, k] = counters[i, k] + " / " + totals[i, k] + "\n\n" + LanguageX.GetText("Text Stage Challenge King").Replace("<N>", totals[i, k].ToString());
          else
            descriptions[i, k] = counters[i, k] + " / " + totals[i, k] + "\n\n" + LanguageX.GetText("Text Stage Challenge " + k).Replace("<N>", totals[i, k].ToString());
          descriptions[i, k] = descriptions[i, k] + "\nDEMO";
        }
        else
          descriptions[i, k] = string.Empty;
        // After Load resets, stage 0 is true in both arrays and every other stage is false in
        // both, so no cell is flagged as new.
        if (completedTasks[i, k] != prevCompletedTasks1[i, k])
        {
          isNews[i, k] = true;
          descriptions[i, k] = LanguageX.GetText("Text New");
        }
        else
          isNews[i, k] = false;
      }
    }
    isLoaded = true;
    return;
  }

  public static int AddCounter(int inNum, Player inPlayer)
  {
    return -1;
  }

  public static void AddUniqueCounter(int inNum, string inString, Player inPlayer)
  {
    return;
  }

  public static void SaveCompletedTask(int inNum)
  {
    return;
  }

  public static void Save()
  {
    return;
  }

  public static void SavePrevious(int inNum)
  {
    return;
  }

  public static int TotalCompleted(int inRow)
  {
    if (!isLoaded)
      Load();
    return 1;
  }

  public static void Unlock()
  {
    return;
  }

  public virtual void Main()
  {
  }
}

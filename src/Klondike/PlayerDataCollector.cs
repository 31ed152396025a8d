/*
 * Records one game's outcome in GameData and folds it into the persistent PlayerData statistics.
 * The expected order is CreateGameData (or LoadGameData), then the Set calls during play, then
 * collectGameData. That last call updates the slot chosen by difficultyMode and saves through
 * SaveManager. GameData can also be kept across sessions as JSON in PlayerPrefs.
 */
using System;
using UnityEngine;

namespace Klondike
{
  public class PlayerDataCollector : CachedSingletonMonoBehaviour<PlayerDataCollector>
  {
    static readonly string gameDataJsonKey = "GameDataToJson"; 
    public GameData gameData;
    public enum DifficultyMode{
      normal = 0,
      hard = 1,
      easy = 2,
    }
    public DifficultyMode difficultyMode;

    void Start() {
      difficultyMode = DifficultyMode.normal;
    }

    public void CreateGameData(){
      gameData = new GameData();
      
    }

    public void SaveGameData(){
      var json = JsonUtility.ToJson(gameData);
      PlayerPrefs.SetString(PlayerDataCollector.gameDataJsonKey, json);  
    }
    public void LoadGameData(){
      gameData = JsonUtility.FromJson<GameData>(PlayerPrefs.GetString(PlayerDataCollector.gameDataJsonKey,string.Empty));    
    }

    public void SetWonGame(){
      gameData.win = true;
    }

    public void SetGameDuration(float time){
      gameData.gameDuration = time; 
    }

    public void SetUndoUsed(){
      gameData.undoUsed = true;
    }
    
     /// <summary>
     /// Requires gameData and SaveManager.playerData to exist. The played count and total time grow
     /// on every game; a win also updates the won count, the best and worst times, and the no-undo
     /// tally.
     /// </summary>
     public void collectGameData(){
     
      var data = SaveManager.playerData;
      data.playedGame[((int)difficultyMode)]++;
      if(gameData.win){
        data.wonGame[((int)difficultyMode)]++;
        // Zero marks an empty slot. Example: a first win at 120 sets both times to 120; a later
        // win at 90 lowers shortest to 90 and leaves longest at 120.
        if(data.shortestTime[((int)difficultyMode)] == 0 ||data.shortestTime[((int)difficultyMode)] > gameData.gameDuration){
          data.shortestTime[((int)difficultyMode)] = gameData.gameDuration;
          
        }
        if(data.longestTime[((int)difficultyMode)] == 0 ||data.longestTime[((int)difficultyMode)] < gameData.gameDuration){
          data.longestTime[((int)difficultyMode)] = gameData.gameDuration;
          
        }
        if(!gameData.undoUsed){
          data.winWithoutUndo[((int)difficultyMode)]++;
        }  
      }
      data.totalTime[((int)difficultyMode)] += gameData.gameDuration;
          
      SaveManager.SharedInstance.SavePlayerData();
    }


    /// <summary>
    /// Translates a Config.Level value, with Big mapping to hard; any value outside the three
    /// leaves the mode unchanged.
    /// </summary>
    public void SetDifficultyMode(int difficulty){
      switch(difficulty){
        case (int)Config.Level.Normal:
          difficultyMode = DifficultyMode.normal;
          break;
        case (int)Config.Level.Big:
          difficultyMode = DifficultyMode.hard;
          break;
        case (int)Config.Level.Easy:
          difficultyMode = DifficultyMode.easy;
          break;
      }
      
    }

  }

  [Serializable]
  public class GameData {
    public bool win;
    public float gameDuration;
    public bool undoUsed;

    public GameData(){
    }

  }
}

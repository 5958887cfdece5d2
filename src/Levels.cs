/*
 * Loads level definitions from two JSON text assets and returns a random level for each request.
 * Arcade levels sit under easy, medium and hard keys, and mathematical levels under a single
 * levels key. Each level holds two integer lists, read from its left and right arrays. Init must
 * run before GetLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Levels : MonoBehaviour {

    #region SINGLETON PATTERN
    public static Levels Instance;

    void Awake(){
        Instance = this;
    }
    #endregion

    public TextAsset json_arcade;
    public TextAsset json_mathematical;

    Dictionary<LevelDifficult, List<Level>> levels_arcade;
    List<Level> levels_mathematical;

    /// <summary>
    /// Index of the last level returned, shared by all level lists. It is -1 after Init, so the
    /// first draw accepts any index.
    /// </summary>
    int previous_level;

    public void Init(){
        LoadArcadeLevels();
        LoadMathematicalLevels();

        previous_level = -1;
    }

    void LoadMathematicalLevels(){
        JsonData data = JsonMapper.ToObject(json_mathematical.text);
        levels_mathematical = ParseLevelList(data["levels"]);
    }

    void LoadArcadeLevels(){
        JsonData data = JsonMapper.ToObject(json_arcade.text);

        levels_arcade = new Dictionary<LevelDifficult, List<Level>>();
        levels_arcade.Add(LevelDifficult.EASY, ParseLevelList(data["easy"]));
        levels_arcade.Add(LevelDifficult.MEDIUM, ParseLevelList(data["medium"]));
        levels_arcade.Add(LevelDifficult.HARD, ParseLevelList(data["hard"]));
    }

    List<Level> ParseLevelList(JsonData data){
        List<Level> levels = new List<Level>();

        for(int i = 0; i < data.Count; i++){
            Level level = new Level();
            level.left = new List<int>();
            level.right = new List<int>();

            // Each number is read through its string form, so the values must be JSON integers
            // that fit in an int.
            for(int j = 0; j < data[i]["left"].Count; j++){
                level.left.Add(int.Parse(data[i]["left"][j].ToString()));
            }

            for(int j = 0; j < data[i]["right"].Count; j++){
                level.right.Add(int.Parse(data[i]["right"][j].ToString()));
            }

            levels.Add(level);
        }

        return levels;
    }

    public Level GetLevel(GameMode mode, LevelDifficult difficult = LevelDifficult.EASY){
        if(mode == GameMode.ARCADE){
            return GetRandomLevel(levels_arcade[difficult]);
        }
        else{
            return GetRandomLevel(levels_mathematical);
        }
    }

    Level GetRandomLevel(List<Level> levels){
        int index = previous_level;

        // Random.Range with int arguments leaves out the upper bound, so indexes run from 0 to
        // Count-1. The draw repeats until it differs from the previous pick.
        while(index == previous_level){
            index = Random.Range(0, levels.Count);
        }

        previous_level = index;

        return levels[index];
    }
}

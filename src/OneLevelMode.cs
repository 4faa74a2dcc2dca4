/*
 * Loads every level layout once, when the class is first used, and serves it by index, with
 * progress, unlocks and stars kept through Data. The static constructor reads one JSON object per
 * line of the Level text resource. It replaces the positions from the file with fixed spots: the
 * player always at the left, a lone enemy facing it, and up to three enemies spread on the right.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 一群小怪的模式下的玩法管理
/// </summary>

public class OneLevelMode
{
    /// <summary>
    /// Filled once by the static constructor and never changed afterwards.
    /// </summary>
    private static List<LevelConfig> configs = new List<LevelConfig>();

    //玩家成人时的座位
    private static Vector3 playerPos = new Vector3(-7,0,0);
    private static Vector3 aiSinglePos = new Vector3(7,0,0);
    //敌人的玩法
    private static Vector3 ai1Pos = new Vector3(5,4,0);
    private static Vector3 ai2Pos = new Vector3(5,-4,0);
    private static Vector3 ai3Pos = new Vector3(11,0,0);

    static OneLevelMode()
    {
        //初始化所有的配置
        TextAsset asset = Resources.Load("Level") as TextAsset;
        // Splitting on both CR and LF and dropping empty entries lets one config per line work
        // with any line ending.
        string[] configStr = asset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

        // Static field initializers run before the constructor body, so these positions are
        // already set here.
        Vector3[] aiPoses = { ai1Pos, ai2Pos, ai3Pos };

        for (int i = 0; i < configStr.Length; i++)
        {
            LevelConfig config = JsonUtility.FromJson<LevelConfig>(configStr[i]);
            config.playerConfig.pos = playerPos;
            // A single enemy goes to aiSinglePos. With two or three, each takes the matching spot
            // in aiPoses, and a fourth or later enemy keeps the position from its JSON.
            if (config.aiConfig.Count == 1)
            {
                config.aiConfig[0].pos = aiSinglePos;
            }
            else
            {
                for (int aiIndex = 0; aiIndex < config.aiConfig.Count && aiIndex < 3; aiIndex++)
                {
                    config.aiConfig[aiIndex].pos = aiPoses[aiIndex];
                }
            }
            configs.Add(config);
        }
    }

    /// <summary>
    /// Clamps the index into the loaded range. With 3 configs, level 5 reads index 2 and -1 reads
    /// index 0. At least one config must be loaded, since the result is read from the list.
    /// </summary>
    public static LevelConfig getConfig(int level)
    {
        if (level >= configs.Count)
        {
            level = configs.Count - 1;
        }
        if (level < 0)
        {
            level = 0;
        }
        return configs[level];
    }

    public static int getLevelCount() {
        return configs.Count;
    }

    public static int getLevelCurrent() {
        return Data.getLevelCurrent();
    }

    public static void saveLevelCurrent(int level)
    {
        Data.saveLevelCurrent(level);
    }

    public static void unlockLevel(int level)
    {
        Data.unlockLevel(level);
    }

    public static int getUnlockedLevel() {
        return Data.getUnlockedLevel();
    }

    public static int getLevelStar(int level)
    {
        return Data.getStarNormal(level);
    }

    public static void saveLevelStar(int level, int star)
    {
        Data.saveStarNormal(level, star);
    }

	public static string getSceneName() {
		return "OneLevel_gaint";
	}
}

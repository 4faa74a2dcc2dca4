/*
 * Saves and loads the player's state as PlayerPrefs keys: coins, unlocked fighters as a
 * comma-separated id list, the chosen fighter, the last mode played, the current and highest
 * unlocked level, and stars for each level. Each getter supplies a default when its key is absent.
 * updateCoins also publishes COIN_UPDATED through EventService so listeners can refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state, kept on PlayerPrefs.
/// </summary>
public class Data
{
    public static int getCoins()
    {
        return PlayerPrefs.GetInt("coins", 0);
    }

    /// <summary>
    /// Adds delta, which may be negative, and tells the screens that show coins.
    /// </summary>
    public static void updateCoins(int delta)
    {
        // Read-modify-write: with 30 stored and delta -10, 20 is saved; nothing here keeps the
        // total from going below zero.
        PlayerPrefs.SetInt("coins", getCoins() + delta);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Publish();
    }

    /// <summary>
    /// The first fighter is unlocked from the start.
    /// </summary>
    public static List<int> getUnlockedCharacters()
    {
        // With no key saved, the default is the first fighter's id as text; "3,7" becomes [3, 7],
        // and every entry must parse as an int or int.Parse throws.
        string ids = PlayerPrefs.GetString("unlocked_characters", CharacterManager.getAllCharacter()[0].id + "");
        return new List<int>(Array.ConvertAll(ids.Split(','), int.Parse));
    }

    public static void unlockCharacter(int id)
    {
        List<int> ids = getUnlockedCharacters();
        // Skipping an id already present keeps the list free of duplicates; the whole list is
        // written back either way.
        if (!ids.Contains(id))
            ids.Add(id);
        PlayerPrefs.SetString("unlocked_characters", string.Join(",", ids));
    }

    public static int getCharacterPlayer1()
    {
        return PlayerPrefs.GetInt("character_player1", CharacterManager.getAllCharacter()[0].id);
    }

    public static void saveCharacterPlayer1(int id)
    {
        PlayerPrefs.SetInt("character_player1", id);
    }

    public static void saveCharacterSelectPath(string scene)
    {
        PlayerPrefs.SetString("character_select_path", scene);
    }

    public static bool isLastPlayEndless()
    {
        return PlayerPrefs.GetInt("last_play_endless", 0) == 1;
    }

    public static void setLastPlayEndless(bool endless)
    {
        PlayerPrefs.SetInt("last_play_endless", endless ? 1 : 0);
    }

    public static int getLevelCurrent()
    {
        return PlayerPrefs.GetInt("level_current", 0);
    }

    public static void saveLevelCurrent(int level)
    {
        PlayerPrefs.SetInt("level_current", level);
    }

    public static int getUnlockedLevel()
    {
        return PlayerPrefs.GetInt("level_unlocked", 0);
    }

    /// <summary>
    /// A level once unlocked stays so: unlocking a lower one changes nothing.
    /// </summary>
    public static void unlockLevel(int level)
    {
        // With level 4 unlocked, unlockLevel(2) stores Math.Max(2, 4) = 4.
        PlayerPrefs.SetInt("level_unlocked", Math.Max(level, getUnlockedLevel()));
    }

    public static int getStarNormal(int level)
    {
        // Each level has its own key, such as "star_normal_3", and reads 0 until a value is saved.
        return PlayerPrefs.GetInt("star_normal_" + level, 0);
    }

    public static void saveStarNormal(int level, int star)
    {
        PlayerPrefs.SetInt("star_normal_" + level, star);
    }
}

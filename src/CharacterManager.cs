/*
 * Serves one shared, fixed list of five characters: getAllCharacter hands out the list itself,
 * findCharacterById gives null for an unknown id, and the random pick can land on any index, as
 * the int Range excludes its maximum.
 */
using System.Collections.Generic;

/// <summary>
/// The five fighters; the first is free.
/// </summary>
public class CharacterManager
{
    private static List<Character> characters = new List<Character>
    {
        new Character(0, "Rookie", 0, 4, 4, 3),
        new Character(1, "Boxer", 500, 6, 4, 4),
        new Character(2, "Knight", 1000, 5, 7, 5),
        new Character(3, "Ninja", 2000, 7, 5, 7),
        new Character(4, "Giant", 5000, 9, 8, 8),
    };

    public static List<Character> getAllCharacter()
    {
        return characters;
    }

    public static Character findCharacterById(int id)
    {
        return characters.Find(c => c.id == id);
    }

    public static Character getRandomCharacter()
    {
        return characters[UnityEngine.Random.Range(0, characters.Count)];
    }
}

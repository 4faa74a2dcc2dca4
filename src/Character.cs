/// <summary>
/// A fighter: image and head are sprite paths and prefab a prefab path under Resources; the
/// ratings are out of 9.
/// </summary>
public class Character
{
    public int id;
    public string name;
    public int cost;
    public string image;
    public string head;
    public string prefab;
    public int attackValue;
    public int defendValue;
    public int complexValue;

    public Character(int id, string name, int cost, int attackValue, int defendValue, int complexValue)
    {
        this.id = id;
        this.name = name;
        this.cost = cost;
        this.image = "Character/man" + id;
        this.head = "Character/head" + id;
        this.prefab = "Prefabs/man" + id;
        this.attackValue = attackValue;
        this.defendValue = defendValue;
        this.complexValue = complexValue;
    }
}

/*
 * Runs an endless fight between one player character and a stream of AI opponents spawned from
 * random characters. Awake spawns the player before the first AI, because each AI spawn reads the
 * player's character and game object. Death events drive the loop. An AI death heals the player
 * and schedules a replacement a second later, sometimes two, each with more HP up to a cap. A
 * player death stops new AIs from getting the player as a target until the relive event. The drag
 * methods show and place an on-screen joystick image and pass the drag on to the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class OneEndlessManGenManager : MonoBehaviour
{
    //玩家血量
    public Image HPSliderPlayer;
    //ai 受到攻击时的血量
    public Image HPSliderAI;
    public GameObject HPSliderAIObj;
    public Image headPlayer;
    public Text comboTip;
    public Text namePlayer;
    public Image contoller;
    public Image contollerDot;


    private ManPlayer manPlayer;


    /// <summary>
    /// Spawned men not yet reported dead, the player included; genAIPos keeps new spawn points away
    /// from them.
    /// </summary>
    private List<GameObject> allMan = new List<GameObject>();
    /// <summary>
    /// Counts AI deaths; genAIDelay compares it with AIGenStep1 and AIGenStep2 to add an extra
    /// spawn.
    /// </summary>
    private int AIKilledCount;
    //生成玩家的step1和step2的次数都加入
    private int AIGenCount;
    //每多少个生成一个成人
    private int AIGenStep1 = 7;
    //每多少个生成一个schoolgirl
    private int AIGenStep2 = 20;

    /// <summary>
    /// AI components still alive; genPlayer adds the player to the target list of each one.
    /// </summary>
    private List<ManAI> aiList = new List<ManAI>();

    /// <summary>
    /// While true, AIs spawned by genAI start with no target.
    /// </summary>
    private bool playerDie = false;

    Material colorChangeMaterial;

    // Use this for initialization
    void Awake()
    {
        colorChangeMaterial = Resources.Load<Material>("Material/ColorChange1");
        // Must run before genAI, which reads manPlayer's character id and game object.
        genPlayer();

        genAI(new Vector3(7, 0, 0));

        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Subscribe(onGameRelive);

        // Scale 100 with zero alpha is the idle joystick state, which dragEnd restores.
        contoller.transform.localScale = Vector3.one * 100;
        setImageAlpha(contoller, 0);
        setImageAlpha(contollerDot, 0);

    }

    void OnDestroy()
    {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Unsubscribe(onGameRelive);

    }

    public void dragBegin()
    {
        manPlayer.dragBegin();

        contoller.transform.localScale = Vector3.one * 0.85f;
        setImageAlpha(contoller, 0.5f);
        setImageAlpha(contollerDot, 0.5f);

        // Moves the joystick under the pointer, then zeroes its local z so it lies flat in its
        // parent's plane.
        contoller.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 localPos = contoller.transform.localPosition;
        localPos.z = 0;
        contoller.transform.localPosition = localPos;
    }

    public void dragEnd()
    {
        manPlayer.dragEnd();
        contoller.transform.localScale = Vector3.one * 100;
        setImageAlpha(contoller, 0);
        setImageAlpha(contollerDot, 0);
    }


    public void drag(Transform dot)
    { 
        // Passes the dot's position relative to its parent, so the player gets the offset from the
        // joystick's centre.
        manPlayer.drag(dot.localPosition);
    }

    private void setImageAlpha(Image img, float alpha) { 
        Color color = img.color;
        color.a = alpha;
        img.color = color;
    }


    /// <summary>
    /// Called through the DIE_MAN event for every man; the tag tells an AI death from the player's.
    /// </summary>
    private void onManEntityDie(Man man)
    {
        allMan.Remove(man.gameObject);
        //不是玩家死
        if (man.gameObject.CompareTag("AI"))
        {
            AIKilledCount++;
            // Invoked by method name, so renaming genAIDelay breaks the replacement spawn.
            Invoke("genAIDelay", 1);
            aiList.Remove(man as ManAI);

            // Heals 5 per kill but never past HP_BASE; for example 98 of 100 becomes 103, then is
            // capped to 100.
            this.manPlayer.HP += 5;
            if (this.manPlayer.HP > this.manPlayer.HP_BASE)
            {
                this.manPlayer.HP = this.manPlayer.HP_BASE;
            }
            this.manPlayer.updateHPSlider();
        }
        else
        {
            playerDie = true;
        }
    }

    private void onGameRelive(){
        playerDie = false;
    }

    /// <summary>
    /// The kill count matches only once per threshold, so exactly the 7th and 20th kills spawn two
    /// AIs instead of one.
    /// </summary>
    private void genAIDelay() {
        genAI(genAIPos());
        if (AIKilledCount == AIGenStep1 || AIKilledCount == AIGenStep2) {
            genAI(genAIPos());
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so x is -10 or 0 and y is -5 or 0. A
    /// single man closer than 2 units restarts the whole draw with one more try.
    /// </summary>
    private Vector3 genAIPos(int tries = 0) {
        Vector3 pos = Vector3.zero;
        pos.x = Random.Range(-1, 1) * 10;
        pos.y = Random.Range(-1, 1) * 5;
        foreach (GameObject go in allMan) {
            // Retries until the point is at least 2 units from every man; as all four may be
            // taken, the point of the 20th retry is kept.
            if (Vector3.Distance(pos, go.transform.position) < 2 && tries < 20) {
                return genAIPos(tries + 1);
            }
        }
        return pos;
    }

    private GameObject genAI(Vector3 pos)
    {
        Character character = CharacterManager.getRandomCharacter();
        GameObject prefab = Resources.Load<GameObject>(character.prefab);
        GameObject aiGo = GameObject.Instantiate(prefab, pos, Quaternion.identity);
        aiGo.tag = "AI";


        // The prefab carries both ManPlayer and ManAI, so the AI copy turns off player control, as
        // genPlayer does the reverse.
        aiGo.GetComponent<ManPlayer>().enabled = false;
        ManAI manAiComponent = aiGo.GetComponent<ManAI>();
        manAiComponent.character = character;

        // HP grows with every spawn so far and is capped at Man.HPMax. The third spawn, with
        // AIGenCount 2, gets ENDLESS_HP_INIT plus twice ENDLESS_HP_INCRESE. HP_BASE takes the same
        // value, so the HP bar starts full.
        float ahp = Man.ENDLESS_HP_INIT + AIGenCount * Man.ENDLESS_HP_INCRESE;
        if (ahp > Man.HPMax)
        {
            ahp = Man.HPMax; 
        }
        manAiComponent.HP = ahp;
        manAiComponent.HP_BASE = ahp;

        // A fresh list per AI; while the player is dead it stays empty until genPlayer adds the
        // player.
        manAiComponent.players = new List<GameObject>();
        if (!playerDie)
        {
            manAiComponent.players.Add(manPlayer.gameObject);
        }
        aiList.Add(manAiComponent);

        manAiComponent.attackAvoid.Add("AI");


        //与主角相同的角色换材质区分
        if (character.id == manPlayer.character.id)
        {
            Man.changeMaterial(aiGo, colorChangeMaterial);
        }

        // Adding the AI to CameraResize's list lets the camera frame it.
        List<GameObject> cameraTargets = Camera.main.GetComponent<CameraResize>().manEntity;
        cameraTargets.Add(aiGo);

        allMan.Add(aiGo);

        // Counts the first AI from Awake and every extra spawn too, so HP growth follows spawns
        // rather than kills.
        AIGenCount++;
        return aiGo;
    }

    private void hideAttackHP()
    {
        HPSliderAIObj.SetActive(false);
    }

    /// <summary>
    /// Builds the player from the character id stored in Data, at (-7, 0, 0), and links the HUD
    /// bar, combo text, name and head picture.
    /// </summary>
    public void genPlayer()
    {
        Character playerCharacter = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        GameObject playerPrefab = Resources.Load<GameObject>(playerCharacter.prefab);
        GameObject playerGo = GameObject.Instantiate(playerPrefab, new Vector3(-7, 0, 0), Quaternion.identity);
        playerGo.tag = "Player1";
        playerGo.GetComponent<ManAI>().enabled = false;
        manPlayer = playerGo.GetComponent<ManPlayer>();
        manPlayer.character = playerCharacter;
        manPlayer.HPSlider = HPSliderPlayer;
        manPlayer.updateHPSlider();
        manPlayer.comboTip = comboTip;

        namePlayer.text = playerCharacter.name;
        headPlayer.overrideSprite = Resources.Load<Sprite>(playerCharacter.head);

        // On each hit the pending hide is cancelled and rescheduled, so the enemy HP bar stays
        // visible until 3 seconds after the last hit. For example, HP 30 of HP_BASE 60 shows a bar
        // at 0.5.
        manPlayer.setAttackListener(delegate (Man attackAI, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos)
        {
            CancelInvoke("hideAttackHP");
            HPSliderAIObj.SetActive(true);
            HPSliderAI.fillAmount = attackAI.HP / attackAI.HP_BASE;
            Invoke("hideAttackHP", 3.0f);
        }
        );

        List<GameObject> cameraTargets = Camera.main.GetComponent<CameraResize>().manEntity;
        cameraTargets.Add(playerGo);

        allMan.Add(playerGo);

        // Makes every living AI target this player, including AIs spawned while playerDie was set.
        for (int i = 0; i < aiList.Count; i++)
        {
            aiList[i].players.Add(manPlayer.gameObject);
        }
    }
}

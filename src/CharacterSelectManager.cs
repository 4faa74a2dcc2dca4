/*
 * Runs the character selection screen. Awake loads the character list and the unlocked ids, and
 * Start shows the player's saved character. The left and right buttons then cycle through the
 * list, wrapping at both ends. updateManInfo fills the portrait, name, stat bars and buttons, and
 * it resets currentCharacterIndex to match. Unlocking spends coins, and selecting saves the id and
 * loads a game scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Umeng;
using Facebook.Unity;

public class CharacterSelectManager : MonoBehaviour {

	public Image man;
	public Text manName;
	public Text coins;

	public GameObject selectBtn;
	public GameObject unlockBtn;

	public Image attackValue;
	public Image defendValue;
	public Image complexValue;


	/// <summary>
	/// Loaded once in Awake. Every button handler reads the entry at currentCharacterIndex.
	/// </summary>
	List<Character> characters;
	int currentCharacterIndex = 0;

	List<int> unlockCharacters;

	float clickCount = 0;

	void Awake () {
		characters = CharacterManager.getAllCharacter ();
		unlockCharacters = Data.getUnlockedCharacters ();

		coins.text = Data.getCoins ()+"";

		EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER> ().Subscribe (unlockAllCharacter);
		EventService.Instance.GetEvent<MessageImp.COIN_UPDATED> ().Subscribe (updateCoin);
	}

	void OnDestroy(){
		EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER> ().Unsubscribe (unlockAllCharacter);
		EventService.Instance.GetEvent<MessageImp.COIN_UPDATED> ().Unsubscribe (updateCoin);
	}

	void Start(){
		Character character = CharacterManager.findCharacterById (Data.getCharacterPlayer1 ());
		updateManInfo (character);

	}

	void updateCoin(){
		coins.text = Data.getCoins () +"";
	}

	//-- button --------
	public void leftCharacter(){
		// Setting the index to Count makes the lookup below pick the last character, so with 5
		// characters index 0 wraps to index 4.
		if (currentCharacterIndex == 0)
			currentCharacterIndex = characters.Count;
		SoundManager.instance.playClick ();
		updateManInfo (characters[currentCharacterIndex - 1]);
	}
	public void rightCharacter(){
		// Setting the index to -1 makes the lookup below pick index 0, so the last character wraps
		// to the first.
		if (currentCharacterIndex == characters.Count - 1)
			currentCharacterIndex = -1;
		SoundManager.instance.playClick ();
		updateManInfo (characters[currentCharacterIndex + 1]);
	}
	public void unlockCharacter(){
		SoundManager.instance.playClick ();
		int cost = characters [currentCharacterIndex].cost;
		// With too few coins, only the click sound plays. After a purchase the unlocked list is
		// re-read so that later calls to updateManInfo show Select.
		if (Data.getCoins () >= cost) {
			Data.updateCoins (-cost);
			unlockBtn.SetActive (false);
			selectBtn.SetActive (true);
			Data.unlockCharacter (characters [currentCharacterIndex].id);
			unlockCharacters = Data.getUnlockedCharacters ();

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("manId", characters[currentCharacterIndex].id+"");
			Umeng.Analytics.Event("27", dict);

			var parameters = new Dictionary<string, object>();
			parameters ["character"] = characters [currentCharacterIndex].name;

			FB.LogAppEvent (
				"character_unlock",
				parameters: parameters
			);
		} 
	}
	public void select(){
		SoundManager.instance.playClick ();
		int id = characters [currentCharacterIndex].id;
		Data.saveCharacterPlayer1 (id);
		continueGame ();

		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("manId", id+"");
		Umeng.Analytics.Event("26", dict);

		var parameters = new Dictionary<string, object>();
		parameters ["character"] = characters [currentCharacterIndex].name;

		FB.LogAppEvent (
			"character_select",
			parameters: parameters
		);
	}
	public void back(){
		SoundManager.instance.playClick ();
		SceneManager.LoadScene ("Start");
	}

	void updateManInfo(Character character){
		man.overrideSprite = Resources.Load<Sprite> (character.image);
		manName.text = character.name;

		// Stats are shown as fractions of 9, so a value of 6 fills two thirds of the bar.
		attackValue.fillAmount = character.attackValue / 9f;
		defendValue.fillAmount = character.defendValue / 9f;
		complexValue.fillAmount = character.complexValue / 9f;

		// Finds the index by id, so a character passed in from Start still leaves the arrows
		// stepping from its place in the list.
		for(int i=0;i<characters.Count;i++){
			if (character.id == characters [i].id) {
				currentCharacterIndex = i;
				break;
			}
		}

		bool unlock = false;
		foreach(int item in unlockCharacters){
			if (item == character.id) {
				unlock = true;
				break;
			}
		}

		unlockBtn.SetActive (!unlock);
		unlockBtn.transform.Find("Text").GetComponent<Text>().text = "UNLOCK\n"+character.cost+" COINS";
		selectBtn.SetActive (unlock);
	}

	void unlockAllCharacter(){
		unlockBtn.SetActive (false);
		selectBtn.SetActive (true);
		unlockCharacters = Data.getUnlockedCharacters ();
	}

	public void addCoin(){
		// The counter is never reset, so the tenth call and every later call each add 1000 coins.
		clickCount++;
		if (clickCount >= 10) {
			Data.updateCoins (1000);
		}
	}

	void continueGame(){	
		// Endless mode goes back to its scene. Otherwise the current level is set to the highest
		// unlocked level before that scene loads.
		if (Data.isLastPlayEndless ()) {
			SceneManager.LoadScene("OneEndless");
		} else {
			OneLevelMode.saveLevelCurrent (OneLevelMode.getUnlockedLevel());
			SceneManager.LoadScene(OneLevelMode.getSceneName());
		}
	}

}

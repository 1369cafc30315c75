/*
 * Handles menu buttons: Info, Option and Notation load their scenes additively over the current
 * one, while Present, Help and Inquiry first record the current scene name in
 * ButtonCs.historySecenName and then call ButtonCs.Load. BackButton destroys the menu's object.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void InfoButton()
	{
		Application.LoadLevelAdditive("Info");
	}
	
	void OptionButton()
	{
		Application.LoadLevelAdditive ("Option");
	}
	
	void PresentBoxButton ()
	{
		ButtonCs.historySecenName = Application.loadedLevelName;
		ButtonCs.Load ("Present");
	}
	
	void HelpButton ()
	{
		ButtonCs.historySecenName = Application.loadedLevelName;
		ButtonCs.Load ("Help");
	}
	
	void InquiryButton()
	{
		ButtonCs.historySecenName = Application.loadedLevelName;
		ButtonCs.Load ("Inquiry");
	}
	
	void NotationButton()
	{
		Application.LoadLevelAdditive ("Notation");
	}

	void BackButton()
	{
		Destroy (this.gameObject);
	}
}

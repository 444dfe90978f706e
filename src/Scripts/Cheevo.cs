using UnityEngine;

//each cheevo needs INDEX, NAME, DESCRIPTION, VALUE in that order

public class Cheevo{

	public int index;	//numerical index that should be unique and never change for each cheevo
	public int group;   //for grouping together time based cheevos

	public string name; //name and description to be displayed to the player in-game
	public string description;
	public int value; //amount of coins that are rewarded for the acquisition of this cheevo

	public int requirement; //amount of work that needs to be done to complete this achievement (kill 100 grunts), etc
	public int progress; //amount of progress made on this cheevo's completion

	public Cheevo(int index, string name, string description, int value, int requirement){
		this.index = index;
		this.group = 0;
		this.name = name;
		this.description = description;
		this.value = value;
		this.requirement = requirement;
	}

	public Cheevo(int index, int group, string name, string description, int value, int requirement){
		this.index = index;
		this.group = group;
		this.name = name;
		this.description = description;
		this.value = value;
		this.requirement = requirement;
	}
}

/*
 * Serializable record of an ad-removal flag, level, coins and three floats, with a static field
 * for one shared instance.
 */
using UnityEngine;

[System.Serializable]
public class SaveData {
	public static SaveData Instance;

	public bool RemoveAds;
	
	public int Level = 1;
	public int Coins;
	public float f1 = 1f;
	public float f2 = 1f;
	public float f3 = 1f;

	public string hashOfSaveData;

	public SaveData(){

	}

	/// <summary>
	/// Sets every field except hashOfSaveData, which stays null.
	/// </summary>
	public SaveData(bool ads, int levels, int coins, float fuel1, float fuel2, float fuel3){
		RemoveAds = ads;
		Level  = levels;
		Coins = coins;
		f1 = fuel1;
		f2 = fuel2;
		f3 = fuel3;
	}
}

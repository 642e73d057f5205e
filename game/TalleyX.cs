/*
 * Stores per-player win counts as an int array in PlayerPrefs under "PlayerWins", creating five
 * zeroed slots when the key is missing; the add and reset methods read the array, change one
 * bounds-checked index and write the whole array back.
 */
using UnityEngine;
using System;

[Serializable]
public class TalleyX : MonoBehaviour
{
	public static void  ResetWinsTalley (){
	int[] wins = new int[5] ; 
	PlayerPrefsX.SetIntArray("PlayerWins",wins);
	}

	public static int[] GetWinsTalley (){
	if(!PlayerPrefs.HasKey ("PlayerWins")){
	ResetWinsTalley();
	}
	return PlayerPrefsX.GetIntArray("PlayerWins");
	}

	public static int[] AddToWinsTalley (int inPlayer){
	    int[] intList = GetWinsTalley();
		// An out-of-range index leaves every count unchanged, yet the array is still saved and
		// returned.
		if(CheckPlayer(inPlayer,intList)){
	    intList[inPlayer] = intList[inPlayer]+1;
		}
		PlayerPrefsX.SetIntArray("PlayerWins",intList);
		return intList;
	}

	public static int[] ResetPlayersTalley (int inPlayer){
	    int[] intList = GetWinsTalley();
		if(CheckPlayer(inPlayer,intList)){
	    intList[inPlayer] = 0;
		}
		PlayerPrefsX.SetIntArray("PlayerWins",intList);
		return intList;
	}

	public static bool CheckPlayer (int inPlayer, int[] inArray){
	   if((inPlayer >=0)&&(inPlayer<inArray.Length)){
	   return true;
	}else{
	   return false;
	}
	}
}

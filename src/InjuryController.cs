/*
 * Turns a simulated fall into an injury rating and a randomly chosen description. Other code
 * records what happened during the fall through SetFeetHit, SetBodyHit and SetFallDistance, which
 * write shared static state. GetInjury reads that state and picks a severity label and a category,
 * and GetInjuryString draws a random line from that category's list. LoadInjuryStrings must run
 * before any draw to fill the lists from a CSV resource, and Reset clears the fall state between
 * attempts.
 */
using UnityEngine;
using System.Collections.Generic;

public static class InjuryController {

	public static string currentInjuryString;

	/// <summary>
	/// Fall state is shared by every caller and stays set until Reset, so a hit from an earlier
	/// attempt carries over if Reset is not called.
	/// </summary>
	public static bool feetHit = false;
	public static bool bodyHit = false;
	public static int fallDistance = 0;

	/// <summary>
	/// There is one list per category name used in the CSV and in GetInjuryString; the lists only
	/// grow, so calling LoadInjuryStrings twice adds each line again.
	/// </summary>
	public static List<string> impactMinorInjuryStrings = new List<string>();
	public static List<string> impactMediumInjuryStrings = new List<string>();
	public static List<string> impactMajorInjuryStrings = new List<string>();
	public static List<string> suspendedMinorInjuryStrings = new List<string>();
	public static List<string> suspendedMajorInjuryStrings = new List<string>();
	public static List<string> fatalInjuryStrings = new List<string>();
	public static List<string> chestStrapInjuryStrings = new List<string>();

	public static void SetFeetHit(){
		feetHit = true;
	}
	
	public static void SetBodyHit(){
		bodyHit = true;
	}
	
	public static void SetFallDistance(int input){
		fallDistance = input;
	}
	
	public static void Reset(){
		feetHit = false;
		bodyHit = false;
		fallDistance = 0;
	}
	
	/// <summary>
	/// Chooses the result from the fall distance and the two hit flags; chestStrapIssue only
	/// matters when neither feet nor body was hit. A body hit without a feet hit matches no branch
	/// and returns the default Safe pair. Example: fallDistance 3 with only feetHit set gives
	/// Medium Injury with an impactMedium line.
	/// </summary>
	public static Pair<string, string> GetInjury(bool chestStrapIssue){

		Pair<string,string> injury = new Pair<string, string>("Safe","no injury");
		
		// Any other value, including a negative one, counts as a significant fall.
		if (fallDistance == 0 || fallDistance == 1) { //no significant fall

			if (!feetHit && !bodyHit){
				if (chestStrapIssue){
					injury = new Pair<string, string>("Minor Injury", GetInjuryString("chestStrap"));
				} else {
					injury = new Pair<string, string>("Minor Injury", GetInjuryString("suspendedMinor"));
				}
			} else if (feetHit && !bodyHit){
				injury = new Pair<string, string>("Minor Injury", GetInjuryString("impactMinor"));
			} else if (feetHit && bodyHit){
				injury = new Pair<string, string>("Major Injury", GetInjuryString("impactMajor"));
			}
			
		} else { // significant fall (2+ feet)
			
			if (!feetHit && !bodyHit){
				if (chestStrapIssue){
					injury = new Pair<string, string>("Major Injury", GetInjuryString("chestStrap"));
				} else {
					injury = new Pair<string, string>("Major Injury", GetInjuryString("suspendedMajor"));
				}
			} else if (feetHit && !bodyHit){
				injury = new Pair<string, string>("Medium Injury", GetInjuryString("impactMedium"));
			} else if (feetHit && bodyHit){
				injury = new Pair<string, string>("Fatal Injury", GetInjuryString("fatal"));
			}

		}
		
		return injury;
		
	}
	
	/// <summary>
	/// Reads the injuryStrings text asset and splits it with CSVReader into a grid indexed [column,
	/// row]. Rows start at 2, so the first two rows are skipped; column 0 holds the category and
	/// column 1 the text. A row with an unknown category is ignored, and a line listed twice is
	/// added twice, so it is twice as likely to be drawn.
	/// </summary>
	public static void LoadInjuryStrings(){
		
		string file = (Resources.Load("injuryStrings") as TextAsset).text;
		string[,] grid = CSVReader.SplitCsvGrid(file);

		for (int i = 2; i < grid.GetUpperBound(1); i++) {

			// The first row without a category ends the read.
			if (grid[0,i] == null){
				break;
			}
			
			if (grid[0,i] == "impactMinor"){
				impactMinorInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "impactMedium"){
				impactMediumInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "impactMajor"){
				impactMajorInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "suspendedMinor"){
				suspendedMinorInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "suspendedMajor"){
				suspendedMajorInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "fatal"){
				fatalInjuryStrings.Add(grid[1,i]);
			} else if (grid[0,i] == "chestStrap"){
				chestStrapInjuryStrings.Add(grid[1,i]);
			}
			
		}
		
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so the index falls in 0..Count-1. The
	/// chosen list must already hold at least one line from LoadInjuryStrings. An unknown severity
	/// returns the fallback text instead.
	/// </summary>
	public static string GetInjuryString(string severity){
		
		if (severity == "impactMinor"){
			return impactMinorInjuryStrings[Random.Range(0, impactMinorInjuryStrings.Count)];
		} else if (severity == "impactMedium"){
			return impactMediumInjuryStrings[Random.Range(0, impactMediumInjuryStrings.Count)];
		} else if (severity == "impactMajor"){
			return impactMajorInjuryStrings[Random.Range(0, impactMajorInjuryStrings.Count)];
		} else if (severity == "suspendedMinor"){
			return suspendedMinorInjuryStrings[Random.Range(0, suspendedMinorInjuryStrings.Count)];
		} else if (severity == "suspendedMajor"){
			return suspendedMajorInjuryStrings[Random.Range(0, suspendedMajorInjuryStrings.Count)];
		} else if (severity == "fatal"){
			return fatalInjuryStrings[Random.Range(0, fatalInjuryStrings.Count)];
		} else if (severity == "chestStrap"){
			return chestStrapInjuryStrings[Random.Range(0, chestStrapInjuryStrings.Count)];
		}
		
		return "no injury.";
		
	}
	
}

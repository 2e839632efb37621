/*
 * Wraps Unity PlayerPrefs behind a lazily created shared instance. A key must be created with an
 * add method before a set method will change it, because add writes only when the key is absent
 * and set writes only when it is present. Getters return an empty string, 0, 0f or false for
 * absent keys. Bools are stored as ints 1 or 0.
 */
using UnityEngine;


public class SaveData
{
		public SaveData ()
		{
		}

		/// <summary>
		/// Created on the first read of getInstance and reused after that; the public constructor
		/// still allows other instances, and they all use the same PlayerPrefs store.
		/// </summary>
		static SaveData _instance = null;
		public static SaveData getInstance {
				
				get {
						
						if (_instance == null) {
								_instance = new SaveData ();
						}
						
						return _instance;
				}
		}

		//this method adds data only if the key isnt registered
		
	//adding data
		public void addStringData (string key, string value)
		{
				if (!PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetString (key, value);
				}
		}
		
		public void addIntData (string key, int value)
		{
				if (!PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetInt (key, value);
				}
		}

		public void addFloatData (string key, float value)
		{
				if (!PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetFloat (key, value);
				}
		}

		public void addBoolData (string key, bool value)
		{
				if (!PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetInt (key, boolToInt (value));
				}
		}
		
		
		//get the existing data
		public string getStringData (string key)
		{

				// An absent key and a stored empty string both read as empty here; call HasKey to
				// tell them apart.
				if (PlayerPrefs.HasKey (key)) {
						return PlayerPrefs.GetString (key);
				} else {
						return string.Empty;	
				}
		}
		
		public int getIntData (string key)
		{
				if (PlayerPrefs.HasKey (key)) {
						return PlayerPrefs.GetInt (key);
				} else {
						return 0;
				}
		}

		public float getFloatData (string key)
		{
				if (PlayerPrefs.HasKey (key)) {
						return PlayerPrefs.GetFloat (key);
				} else {
						return 0f;
				}

		}

		public bool getBoolData (string key)
		{
				if (PlayerPrefs.HasKey (key)) {
						// Any nonzero stored int reads as true, so a key given 5 through
						// setIntData returns true here.
						return intToBool (PlayerPrefs.GetInt (key));
				} else {
						return false;
				}

		}
		
		//this method sets data only if the key already exists else it wont register
		
		//set the data if it exists
		public void setStringData (string key, string value)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetString (key, value);
				}
		}
		
		public void setIntData (string key, int value)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetInt (key, value);
				}
		}

		public void setFloatData (string key, float value)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetFloat (key, value);

				}
		}

		public void setBoolData (string key, bool value)
		{
				if (PlayerPrefs.HasKey (key)) {
						PlayerPrefs.SetInt (key, boolToInt (value));		
				}
		}

		public void saveData ()
		{
				// Writes pending PlayerPrefs changes to disk; without this call Unity saves them
				// only on a normal quit.
				PlayerPrefs.Save ();
		}
		
		
		
//deleting data
		public void deleteData (string key)
		{
				PlayerPrefs.DeleteKey (key);
		}
		
		public void deleteAllData ()
		{
				// Removes every key in the app's PlayerPrefs, not only keys added through this
				// class.
				PlayerPrefs.DeleteAll ();
		}
		

		
		public bool HasKey (string key)
		{
				return (PlayerPrefs.HasKey (key));
		}
		
		private int boolToInt (bool val)
		{

				if (val) {
						return 1;
				} else {
						return 0;
				}

		}	
		private bool intToBool (int val)
		{
				if (val != 0) {
						return true;
				} else {
						return false;
				}

		}
		


}

/*
 * Holds a block's dots, by default its children in order, and recolors one dot's UISprite by
 * index; each Awake makes that Block the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
		public List<GameObject> dotList = new List<GameObject> ();
		public static Block instance;

		void Awake ()
		{
				instance = this;

		}



		void Start ()
		{
				AddDotToList ();


		}

	
		void AddDotToList ()
		{
				// The list is filled only when it is empty, so entries assigned in the inspector
				// are kept instead of the children.
				if (dotList.Count == 0) {
						for (int i=0; i < transform.childCount; i++) {
								dotList.Add (transform.GetChild (i).gameObject);
						}
				}
		}
	
		public void ChangeColor (Color color, int dotIndex)
		{
				dotList [dotIndex].GetComponent<UISprite> ().color = color;
		}



}

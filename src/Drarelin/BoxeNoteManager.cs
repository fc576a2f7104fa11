/*
 * Moves a note down each physics step unless the game is frozen. It can also swap the note's
 * sprite to the unclicked one if the note has not been clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin
{
	public class BoxeNoteManager : MonoBehaviour 
	{
		public float speed = 10f;
		public float initTime;
		protected Vector3 initPos;
		public GameObject go;

		public bool hasBeenClicked;

		public Sprite unclicked;

		// Use this for initialization
		void Start () 
		{
			if (go == null)
			{
				go=this.gameObject;
			}

			initTime =Time.time;
			initPos = this.gameObject.transform.localPosition;

		}

		void FixedUpdate()
		{
			if (GameController.instance.freezGame)
			{
				return;
			}
			
			this.gameObject.transform.localPosition = new Vector3(initPos.x, this.gameObject.transform.localPosition.y-speed, initPos.z);
		}

		public void setUnclicked()
		{
			// Clicked notes keep their current sprite.
			if (!hasBeenClicked)
			{
				// Notes whose name contains "double" change every child Image, which includes the
				// note's own Image. Other notes change only their own Image.
				if (this.name.Contains("double"))
				{

					Image[] children = this.gameObject.GetComponentsInChildren<Image>();
					foreach (Image i in children)
					{
						i.sprite = unclicked;	
					}
				}
				else
				{
					this.gameObject.GetComponent<Image>().sprite = unclicked;
				}
			}
		}
	}
}

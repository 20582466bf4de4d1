/*
 * Sets this object's x position from a table of stadium indexes, then deactivates the object, so
 * the placement runs once each time the object is activated. Only x changes; y and z keep their
 * values. Indexes that are not listed fall to the default, which uses -24.13, the same as 54 to
 * 56.
 */
using UnityEngine;

public class Top20Object : MonoBehaviour {

	public void LateUpdate() {		
		// Read on every run, so a stadium change between activations is picked up.
		int stadiumIndex = GameManager.instance.currentStadiumIndex;
		
		switch (stadiumIndex) {
			case 0:
			case 1:
			case 6:
			case 8:
			case 9:
			case 14:
			case 18:
			case 21:
			case 29:
			case 33:
			case 40:
				// stadium
				Vector3 v2 = gameObject.transform.position;
				// Transform.position returns a copy, so the value is read, edited and assigned
				// back.
				v2.x = -8.6f;
				gameObject.transform.position = v2;
			break;
			
			case 2:
			case 3:
			case 7:
			case 10:
			case 11:
			case 15:
			case 16:
			case 19:
			case 26:
			case 27:
			case 28:
			case 30:
			case 34:
			case 38:
			case 39:
			case 41:
			case 44:
			case 45:
			case 53:
			case 57:
			case 58:
			case 60:
			case 65:
			case 66:
				// stadium
				Vector3 v3 = gameObject.transform.position;
				v3.x = -12.4f;
				gameObject.transform.position = v3;
			break;
			
		
			case 4:
			case 12:
			case 20:
			case 31:
			case 42:
			case 50:
			case 51:
			case 52:
				// stadium
				Vector3 v4 = gameObject.transform.position;
				v4.x = -17.63f;
				gameObject.transform.position = v4;
			break;
			
			case 5:
			case 13:
			case 32:
			case 35:
			case 36:
			case 43:
				// stadium
				Vector3 v5 = gameObject.transform.position;
				v5.x = -22.6f;
				gameObject.transform.position = v5;
			break;
			
			case 22:
			case 23:
				// stadium
				Vector3 v6 = gameObject.transform.position;
				v6.x = -16.2f;
				gameObject.transform.position = v6;
			break;
			
			case 24:
			case 25:
				Vector3 v7 = gameObject.transform.position;
				v7.x = -4.57f;
				gameObject.transform.position = v7;
			break;
			
			case 37:
				Vector3 v8 = gameObject.transform.position;
				v8.x = -15.11f;
				gameObject.transform.position = v8;
			break;
			
			case 54:
			case 55:
			case 56:
				Vector3 v9 = gameObject.transform.position;
				v9.x = -24.13f;
				gameObject.transform.position = v9;
			break;
				
			// These indexes leave the position untouched and only deactivate the object, which the
			// final SetActive call would also do.
			case 46:
			case 47:
			case 48:
			case 49:
			case 17:
			case 67:
			case 68:
				gameObject.SetActive(false);
			break;
				
			default:
				Vector3 v10 = gameObject.transform.position;
				v10.x = -24.13f;
				gameObject.transform.position = v10;
			break;
		}

		// turn off, will be turned on by MenuGeneral
		gameObject.SetActive(false);
	}
}

/*
 * Drags the rabbit. Pointer positions are multiplied by fixrate, and each drag step adds the
 * change since the last step to the local X and Z position.
 */
using UnityEngine;

public class RabbitClick : MonoBehaviour
{
	public float fixrate=0.005f;
	float fixtouch = 0.05f;

	Touch oldtouch1;
	Touch oldtouch2;
	Touch touch1;
	Touch touch2;
	float last_x;
	float last_y;
	float offset_x;
	float offset_y;

	void OnMouseDown(){
		last_x = Input.mousePosition.x * fixrate;
		last_y = Input.mousePosition.y * fixrate;
	}
	void OnMouseDrag(){
		// The rabbit moves only while exactly two fingers touch the screen.
		if (Input.touchCount == 2)
		{
			Vector3 v = Input.mousePosition* fixrate;
			offset_x = v.x - last_x;
			offset_y = v.y - last_y;
			this.transform.localPosition += new Vector3 (offset_x, 0, offset_y);
			last_x = v.x;
			last_y = v.y;
		}

	}



}

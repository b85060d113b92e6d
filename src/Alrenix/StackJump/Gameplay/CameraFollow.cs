/*
 * Places the camera from a pose name, a focus point and a distance multiplier, and can glide out
 * to frame a bounding box.
 */
using System.Collections;
using UnityEngine;

namespace Alrenix.StackJump.Gameplay
{
	// Camera at focus + pose offset * distance; moveOut widens it to see the stack.
	public class CameraFollow : MonoBehaviour
	{
		public static CameraFollow instance;
		public bool movingOut;
		public string currentPose = "toMainMenu";
		public Vector3 gameplayOffset = new Vector3(0f, 6f, -10f);
		public Vector3 gameplayAngles = new Vector3(25f, 0f, 0f);
		public Vector3 menuOffset = new Vector3(4f, 4f, -8f);
		public Vector3 menuAngles = new Vector3(20f, -25f, 0f);
		public float startDistance = 1f;
		public float distance = 1f;
		public float moveOutTime = 0.5f;
		public float viewSize = 8f;
		public Vector3 focus;

		void Awake()
		{
			instance = this;
		}

		public void StartAnimationFromCurrentPosition(string pose)
		{
			// Only "toGameplay" selects the gameplay offset and angles; any other name uses the
			// menu ones.
			currentPose = pose;
			Apply();
		}

		public void resetDistance()
		{
			// Back to the start distance, focused on the world origin.
			distance = startDistance;
			focus = Vector3.zero;
			Apply();
		}

		void Apply()
		{
			bool gameplay = currentPose == "toGameplay";
			// With focus at the origin in gameplay, distance 1 gives (0, 6, -10) and distance 2
			// gives (0, 12, -20).
			transform.position = focus + (gameplay ? gameplayOffset : menuOffset) * distance;
			Vector3 angles = gameplay ? gameplayAngles : menuAngles;
			transform.rotation = Quaternion.Euler(angles.x, angles.y, angles.z);
		}

		public void moveOut(Bounds bounds, float delay)
		{
			StartCoroutine(MoveOut(bounds, delay));
		}

		IEnumerator MoveOut(Bounds bounds, float delay)
		{
			yield return new WaitForSeconds(delay);
			movingOut = true;
			Vector3 fromFocus = focus;
			float fromDistance = distance;
			// The larger of the box's width and height over viewSize scales the start distance,
			// never below 1: a box 3 wide and 16 tall with viewSize 8 gives twice startDistance.
			float goal = startDistance * Mathf.Max(1f, Mathf.Max(bounds.size.x, bounds.size.y) / viewSize);
			// t advances by frame time over moveOutTime, so the glide takes about 0.5 seconds by
			// default.
			for (float t = 0f; t < 1f; t += Time.deltaTime / moveOutTime)
			{
				focus = fromFocus + (bounds.center - fromFocus) * t;
				distance = Mathf.Lerp(fromDistance, goal, t);
				Apply();
				yield return null;
			}
			// The loop stops before t reaches 1, so the end pose is set exactly here.
			focus = bounds.center;
			distance = goal;
			Apply();
			movingOut = false;
			// The game manager's button comes back only once the glide has finished.
			GameManager.instance.unhideButton();
		}
	}
}

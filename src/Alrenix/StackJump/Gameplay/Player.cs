/*
 * Models the jump by time alone: the player is airborne for jumpTime seconds after jumpStartTime.
 * A tap that comes while a jump cannot start is held for bufferTime and becomes a jump on the
 * first Update in which the player is enabled and grounded.
 */
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.StackJump.Gameplay
{
	public class Player : Singleton<Player>
	{
		/// <summary>
		/// Far enough in the past that the player counts as grounded and no tap is pending.
		/// </summary>
		const float Never = -1000f;
		public float jumpTime = 0.6f;
		public float bufferTime = 0.2f;
		public int jumpCount, perfectJumpCount, currencyCount;
		public float jumpStartTime = Never;
		float tapTime = Never;

		public bool grounded
		{
			// A jump started at 5 with jumpTime 0.6 keeps the player airborne until 5.6.
			get { return Time.time >= jumpStartTime + jumpTime; }
		}

		void Update()
		{
			// A tap at 5.5 while airborne until 5.6 still jumps at 5.6, since the gap of 0.1 is
			// within the 0.2 buffer.
			if (Time.time - tapTime <= bufferTime && canJump())
			{
				Jump();
			}
		}

		public void StartGame()
		{
			jumpCount = perfectJumpCount = currencyCount = 0;
			jumpStartTime = tapTime = Never;
			gameObject.SetActive(true);
			enabled = true;
		}

		public bool canJump()
		{
			return enabled && grounded;
		}

		public void Jump()
		{
			jumpStartTime = Time.time;
			// Clearing the tap makes one tap give at most one jump.
			tapTime = Never;
			jumpCount++;
		}

		// A tap that can't jump yet: kept for bufferTime.
		public void runTimer()
		{
			tapTime = Time.time;
		}

		public void Land(float height)
		{
			jumpStartTime = Never;
			transform.position = transform.position + Vector3.up * height;
		}

		public void DisablePlayer()
		{
			enabled = false;
			tapTime = Never;
		}

		public void RunFinished()
		{
			jumpStartTime = Never;
			DisablePlayer();
		}
	}
}

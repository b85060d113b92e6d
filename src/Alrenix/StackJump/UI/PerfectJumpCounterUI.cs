/*
 * Registers itself as the static instance in Awake; Hide deactivates its GameObject.
 */
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class PerfectJumpCounterUI : MonoBehaviour
    {
        public static PerfectJumpCounterUI instance;

        void Awake()
        {
            instance = this;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Shows or hides a loading indicator object through SetShown, which records the state in IsShown
 * even when no indicator is assigned.
 */
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class LoadingIndicatorController : Singleton<LoadingIndicatorController>
    {
        public GameObject indicator;
        public bool IsShown;

        public void ShowIndicator()
        {
            SetShown(true);
        }

        public void HideIndicator()
        {
            SetShown(false);
        }

        void SetShown(bool shown)
        {
            IsShown = shown;
            if (indicator)
            {
                indicator.SetActive(shown);
            }
        }
    }
}

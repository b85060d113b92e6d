using Alrenix.Framework.Utility;

namespace Alrenix.StackJump.UI
{
    public class ScoreIndicatorManager : Singleton<ScoreIndicatorManager>
    {
        // Hides the score indicators left from the run.
        public void OnEnd()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
